/*
 * Fills two UI Text labels on the main-menu logo with localized strings, looked up by numeric id
 * from LocalizatorManager when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using Tavern.Core.Localizator;


namespace Assets.Scripts.Tavern.Scenes.MainMenu
{
    //Текст в  на лого

    internal class LogoManager : MonoBehaviour {

        [SerializeField] private Text _logo;
        [SerializeField] private Text _collectors;

        private void Awake() {
            _logo.text = LocalizatorManager.Instance.GetString(156);
            _collectors.text = LocalizatorManager.Instance.GetString(143);
        }

        
    }
}
