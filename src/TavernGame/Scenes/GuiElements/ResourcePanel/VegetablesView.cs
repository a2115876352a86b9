/*
 * Shows and hides six ingredient views on the resource panel with a single Animation clip. The
 * clip plays forward to hide and backward to show. SetActiveAll switches all six objects together
 * and keeps _hided as the inverse of their active state, and Show and Hide use that flag to skip
 * repeated calls. Start caches the Animation component, so it must run before Show or Hide is
 * called.
 */
using UnityEngine;
using TavernGame.Scenes.GuiElements.ResourcePanel.Vegetables;

namespace TavernGame.Scenes.GuiElements.ResourcePanel
{
    internal class VegetablesView : MonoBehaviour
    {
        [SerializeField]
        private TomatoView _tomato;
        [SerializeField]
        private CornView _corn;
        [SerializeField]
        private CarrotsView _carrots;
        [SerializeField]
        private CheeseView _cheese;
        [SerializeField]
        private EggView _egg;
        [SerializeField]
        private MeatView _meat;

        private Animation _anim;
        /// <summary>
        /// Starts false, so the panel counts as shown until it is first hidden.
        /// </summary>
        private bool _hided;

        // Use this for initialization
        private void Start()
        {
            _anim = GetComponent<Animation>();
            // WrapMode.Once stops the clip at its end instead of looping, which both directions
            // depend on.
            _anim["Vegetables(RsPanel)"].wrapMode = WrapMode.Once;
        }

        public void Show()
        {
            // Since _hided starts false, Show does nothing until the panel has been hidden at
            // least once.
            if (!this._hided)
            {
                return;
            }
            // The objects are switched on first so they are visible while the clip plays in
            // reverse.
            SetActiveAll(true);
            _anim["Vegetables(RsPanel)"].speed = -1;
            // Playing at speed -1 from just before the end runs the clip back toward 0; for a 1.0
            // s clip, playback starts at 0.9 s.
            _anim["Vegetables(RsPanel)"].time = _anim["Vegetables(RsPanel)"].length - 0.1f;
            _anim.Play("Vegetables(RsPanel)");
            Main.SoundManager.PlaySound(Tavern.Collections.SystemSoundsCollection.GuiElementAppear, false);
        }

        public void Hide(bool noAnimation = false)
        {
            if (this._hided)
            {
                return;
            }
            // Skips the clip, switches everything off at once and sets _hided to true straight
            // away.
            if (noAnimation)
            {
                this.SetActiveAll(false);
                return;
            }
            // An animated hide leaves the objects active and _hided false until LastFrameRiched
            // runs.
            this._anim["Vegetables(RsPanel)"].speed = 1;
            this._anim["Vegetables(RsPanel)"].time = 0;
            this._anim.Play("Vegetables(RsPanel)");
        }

        /// <summary>
        /// Finishes an animated hide by switching all six views off and marking the panel hidden.
        /// </summary>
        public void LastFrameRiched()
        {
            this.SetActiveAll(false);
        }

        public void FirstFrameRiched()
        {
        }

        private void SetActiveAll(bool val)
        {
            _tomato.gameObject.SetActive(val);
            _corn.gameObject.SetActive(val);
            _carrots.gameObject.SetActive(val);
            _cheese.gameObject.SetActive(val);
            _egg.gameObject.SetActive(val);
            _meat.gameObject.SetActive(val);
            _hided = !val;
        }
    }
}
