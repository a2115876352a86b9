namespace Tavern.Core.Bots.Garcon
{
    /// <summary>
    /// Names the cook as the secondary object the cook's button highlights (the bar twister).
    /// </summary>
    public interface IGCook
    {
    }
}
