/*
 * Fills the base info popup with a localized title wrapped at 13 and a description wrapped at 28,
 * then runs the shared initialization that stores the callback and hides the popup.
 */
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;

namespace TavernGame.Notifications.NotificationTypes.Info
{
	public class InfoRoyalParty : _AInfoBase
	{
		#region CONSTRUCTORS

		#endregion 

		#region METHODS
		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			TitleMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(183),13);
			DescriptionMess.text = StringUtil.WordWrap(LocalizatorManager.Instance.GetString(194), 28);
        
			base.Initialize(dataPack, callOnOk);
		}
		#endregion 
	}
}
