/*
 * Sets up the text of a help page when Unity starts it. Each configured text mesh goes onto the
 * notification sorting layer at order 5 and gets its localized string, passed through
 * ResolveTextSize with that entry's own width.
 */
using System.Collections.Generic;
using Tavern.Common.Unity.Utils;
using Tavern.Core.Localizator;
using UnityEngine;

namespace TavernGame.Notifications.NotificationTypes.InfoHelp
{
	public class InfoHelpPage : MonoBehaviour
	{
		#region FIELDS
		#endregion 
		#region UNITY METHODS

		void Start()
		{
			foreach (var txtMeshPack in _textMeshes)
			{
				txtMeshPack.TxtMesh.GetComponent<MeshRenderer>().sortingLayerName = "Notification";
				txtMeshPack.TxtMesh.GetComponent<MeshRenderer>().sortingOrder = 5;
				txtMeshPack.TxtMesh.text = StringUtil.ResolveTextSize(LocalizatorManager.Instance.GetString(txtMeshPack.LocalizatorID), txtMeshPack.TxtWidth);
			}
		}
		#endregion 
		
		#region FIELDS
		[SerializeField] private List<TextMeshPack> _textMeshes;
		#endregion

		#region NESTED
		[System.Serializable]
		private class TextMeshPack
		{
			public TextMesh TxtMesh;
			public int LocalizatorID;
			/// <summary>
			/// Width passed to ResolveTextSize unless it is set per entry.
			/// </summary>
			public int TxtWidth = 40;
		}
		#endregion
	}
}
