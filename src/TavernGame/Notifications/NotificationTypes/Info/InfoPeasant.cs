/*
 * Fills a customer info popup with four localized strings, wrapping the description at 47 and both
 * extra lines at 23, then runs the shared initialization, which stores the callback and hides the
 * popup.
 */
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;

namespace TavernGame.Notifications.NotificationTypes.Info
{
	public class InfoPeasant : _AInfoCustomer
	{
		#region CONSTRUCTORS

		#endregion 

		#region METHODS
		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			TitleMess.text = LocalizatorManager.Instance.GetString(173);
			DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(184), 47);
			Line1Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(195), 23);
			Line2Mess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(196), 23);

			base.Initialize(dataPack, callOnOk);
		}
		#endregion 
	}
}
