/*
 * Declares the (sender, ERespond) signature of event handlers.
 */
namespace eSavca.Observer
{
    public delegate void ChangedEventHandler(object sender, ERespond e);
}
