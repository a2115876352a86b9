/*
 * Sets the attached TextMesh to the localized string for _locId once, in Start. If the table is
 * not loaded yet, the text shows error and is not updated later.
 */
using UnityEngine;

namespace Tavern.Core.src.Localizator
{
    [RequireComponent(typeof(TextMesh))]
    sealed class TextMeshValue : MonoBehaviour
    {
        [SerializeField]
        private int _locId;

        // Use this for initialization
        void Start()
        {
            GetComponent<TextMesh>().text = Core.Localizator.LocalizatorManager.Instance.GetString(_locId);
        }
    }
}
