/*
 * A help popup that inherits all paging behaviour from _AInfoHelp.
 */
namespace TavernGame.Notifications.NotificationTypes.InfoHelp
{
	public class HelpMap : _AInfoHelp
	{
		#region CONSTRUCTORS

		#endregion 
	}
}
