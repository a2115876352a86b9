/*
 * Extends the info popup with two extra text lines and puts both on the notification sorting layer
 * at order 5, the same as the title and description. It then runs the base initialization.
 */
using Tavern.Common.Unity.Utils;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.Info
{
	public abstract class _AInfoCustomer : _AInfoBase
	{
		#region FIELDS
		[SerializeField] protected TextMesh Line1Mess;
		[SerializeField] protected TextMesh Line2Mess;
		#endregion 

		#region CONSTRUCTORS

		#endregion 

		#region METHODS
		public override void Initialize(eSavca.Observer.Pack dataPack, System.Action callOnOk)
		{
			const string SortingLayer = "Notification";

			Line2Mess.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;
			Line1Mess.GetComponent<MeshRenderer>().sortingLayerName = SortingLayer;

			Line1Mess.GetComponent<MeshRenderer>().sortingOrder = Line2Mess.GetComponent<MeshRenderer>().sortingOrder = 5;

			base.Initialize(dataPack, callOnOk);
		}
		#endregion 
	}
}
