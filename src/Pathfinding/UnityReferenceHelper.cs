using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding {
	/// <summary>
	/// Attached to objects created by the editor.
	/// Simple component which holds a reference to the GUID for this object.
	/// This component will be added to any object the A* editor creates in the scene.
	/// <ul>
	/// <li>It will be used to identify it as the same object over time, even between scene saves.</li>
	/// <li>This component will also the A* system to know if an object has been deleted.</li>
	/// <li>It is also used by the object movement tools in the editor to make sure it handles showing Unity's handles correctly.</li>
	/// </ul>
	/// </summary>
	[ExecuteInEditMode]
	[HelpURL("http://arongranberg.com/astar/docs/class_pathfinding_1_1_unity_reference_helper.php")]
	public class UnityReferenceHelper : MonoBehaviour {
		[SerializeField]
		[HideInInspector]
		string guid;

		public string GetGUID () {
			return guid;
		}

		public void Awake () {
			Reset();
		}

		public void Reset () {
			// An empty guid means the component is new. The field is serialized, so the GUID made
			// here survives scene saves.
			if (string.IsNullOrEmpty(guid)) {
				guid = Pathfinding.Util.Guid.NewGuid().ToString();
				Debug.Log("Created new GUID - " + guid);
			} else {
				// A duplicated object carries the same serialized guid. The first match with any
				// other helper gives this one a fresh GUID, so each stays unique.
				foreach (UnityReferenceHelper otherHelper in FindObjectsOfType(typeof(UnityReferenceHelper)) as UnityReferenceHelper[]) {
					if (otherHelper != this && this.guid == otherHelper.guid) {
						guid = Pathfinding.Util.Guid.NewGuid().ToString();
						Debug.Log("Created new GUID - " + guid);
						return;
					}
				}
			}
		}
	}
}
