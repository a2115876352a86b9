/*
 * Shows one cost entry. It reads a resource object, a count string and an affordable flag from the
 * pack, and parents the resource above its count text. It moves both onto the notification layer
 * at order 3 and tints its own sprite red when the flag is false.
 */
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.LevelEnterCost
{
	internal class LevelCostItem : MonoBehaviour
	{
		#region FIELDS
		[SerializeField]
		private TextMesh _countTextMesh;
		#endregion

		#region METHODS
		public void Initialize(eSavca.Observer.Pack pack)
		{
			var gameObj = (GameObject)((object[])pack.Parameters)[0];
			var countString = (string)((object[])pack.Parameters)[1];
			var hasCount = (bool)((object[])pack.Parameters)[2];

			_countTextMesh.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
			_countTextMesh.GetComponent<MeshRenderer>().sortingOrder = 3;

			_countTextMesh.text = countString;

			gameObj.transform.parent = transform;
			gameObj.transform.localPosition = new Vector3(0, 0.35f, 0);

			gameObj.GetComponent<Renderer>().sortingLayerName = "Notification";
			gameObj.GetComponent<Renderer>().sortingOrder = 3;

			gameObj.layer = LayerMask.NameToLayer("Notifications");

			if (!hasCount)
				GetComponent<SpriteRenderer>().color = Color.red;
		}
		#endregion
	}
}
