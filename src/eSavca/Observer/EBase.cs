namespace eSavca.Observer
{
    /// <summary>
    /// An event named by its Type; listeners switch on that name.
    /// </summary>
    public class EBase
    {
        public string Type { get; private set; }

        public EBase(string type)
        {
            Type = type;
        }
    }
}
