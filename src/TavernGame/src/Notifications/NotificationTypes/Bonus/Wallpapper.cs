/*
 * Lets the player preview one of six wallpaper images, pick a resolution and apply the chosen
 * texture as the desktop wallpaper. Tag events "btn1" to "btn6" switch the preview sprite, and the
 * size tags pick which texture array is used. The setup button passes the matching texture to
 * DestopWallpaper.Set with centered style. It starts blocked and is unblocked by the first size
 * tag.
 */
using System;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using ThreeStatesButton = Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using UnityEngine;
using eSavca.Observer;
using eSavca.Observer.Unity;
using UnityEngine.UI;
using eSavca;
using Color = UnityEngine.Color;
using Component = UnityEngine.Component;
using Image = UnityEngine.UI.Image;
using Rect = UnityEngine.Rect;
using Texture2D = UnityEngine.Texture2D;

namespace TavernGame.src.Notifications.NotificationTypes.Bonus
{
    class Wallpapper : EMonoObject
    {
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btn1;
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btn2;
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btn3;
        [SerializeField] private ThreeStatesButton.ThreeStates_Button _btnSetup;

        [SerializeField] private SpriteRenderer _spriteContainer;
        /// <summary>
        /// Wallpaper choice buttons; Start presses the first one so a choice is active from the
        /// beginning.
        /// </summary>
        [SerializeField] private ThreeStatesButton.ThreeStates_Button[] _btnWp;

        /// <summary>
        /// _sprites and the three texture arrays share one order, so wallpaper n is at index n - 1
        /// in each.
        /// </summary>
        [SerializeField] private Sprite[] _sprites;
        [SerializeField] private Texture2D[] _wallpappers1024;
        [SerializeField] private Texture2D[] _wallpappers1200;
        [SerializeField] private Texture2D[] _wallpappers1920;
        /// <summary>
        /// 1-based wallpaper number; it stays 0 until a "btnN" tag arrives.
        /// </summary>
        private int _currentSprite;
        /// <summary>
        /// Defaults to Big, which selects the 1920 textures.
        /// </summary>
        private Size _size = Size.Big;
        enum Size
        {
            Big,Middle,Small
        }
        private void Start()
        {
            _btn1.AddEventListener(OnEventHandler);
            _btn2.AddEventListener(OnEventHandler);
            _btn3.AddEventListener(OnEventHandler);
            _btnSetup.AddEventListener(OnEventHandler);
            foreach (var btn in _btnWp)
            {
                btn.AddEventListener(OnEventHandler);
            }
            _btnWp[0].OnMouseButtonDown();
            _btnSetup.BlockBtn(true);
            // The setup button's title comes from localization string 140.
            _btnSetup.SetTitle = Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(140);
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    if (sender == _btnSetup)
                    {
                        SetWp();
                    }
                    break;
                case "ActivateTag":
                        // e.Data holds the button's tag: wallpaper tags set the image, and size
                        // tags set _size and unblock the setup button.
                        switch (e.Data.ToString())
                        {
                            case "btn1":
                                SetWallpapper(1);
                                break;
                            case "btn2":
                                SetWallpapper(2);
                                break;
                            case "btn3":
                                SetWallpapper(3);
                                break;
                            case "btn4":
                                SetWallpapper(4);
                                break;
                            case "btn5":
                                SetWallpapper(5);
                                break;
                            case "btn6":
                                SetWallpapper(6);
                                break;
                            case "1024":
                                _size = Size.Small;
                            _btnSetup.BlockBtn(false);
                                break;
                        // "1600" selects Middle, which SetWp maps to _wallpappers1200.
                        case "1600":
                            _size = Size.Middle;
                            _btnSetup.BlockBtn(false);
                            break;
                        case "1920":
                                _size = Size.Big;
                            _btnSetup.BlockBtn(false);
                            break;
                        }
                        
                    break;
            }
        }

        
        void SetWallpapper(int value)
        {
            _currentSprite = value;
            // Wallpaper 3, for example, shows _sprites[2].
            _spriteContainer.sprite = _sprites[value - 1];
        }

        void SetWp()
        {
            Texture2D wp = null;
            // The texture is chosen by the size picked last and the current wallpaper number;
            // Small with wallpaper 2 gives _wallpappers1024[1].
            switch (_size)
            {
                case Size.Small:
                    wp = _wallpappers1024[_currentSprite-1];
                    break;
                case Size.Middle:
                    wp = _wallpappers1200[_currentSprite - 1];
                    break;
                case Size.Big:
                    wp = _wallpappers1920[_currentSprite - 1];
                    break;
            }
            DestopWallpaper.Set(wp, DestopWallpaper.Style.Centered);

        }
    }
}
