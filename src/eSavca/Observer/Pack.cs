namespace eSavca.Observer
{
    /// <summary>
    /// A bag of parameters handed to windows and events.
    /// </summary>
    public class Pack
    {
        public object[] Parameters { get; set; }
    }
}
