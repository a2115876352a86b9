/*
 * Shows one profile name as an entry in a scrolling list. Initialize takes the name from the pack,
 * stores it as Name, draws the label one sorting order above its button and subscribes to the
 * button. Selecting blocks the button in its selected state, and unselecting unblocks it.
 */
using Tavern.Components.Scroller.ItemsContainer;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Profiler
{
	class ProfileItem : _AScrollItem {

		[SerializeField]
		ThreeStates_Button _btn;
		[SerializeField]
		TextMesh _userName;

		public override void Initialize (eSavca.Observer.Pack pack)
		{
			_userName.GetComponent<Renderer>().sortingLayerName = _btn.SortingLayer;
			// The label uses the button's sorting layer at one order higher, so it draws on top of
			// the button.
			_userName.GetComponent<Renderer>().sortingOrder = _btn.SortingOrder+1;
			_userName.text = Name = (string)pack.Parameters[0];

			_btn.AddEventListener(OnEventHandler);
		}

		public override void SetItemSelected()
		{
			_btn.BlockBtnBySelect();
		}

		public override void UnSelect()
		{
			_btn.BlockBtn(false);
		}
	}
}
