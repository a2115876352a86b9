/*
 * Wardrobe popup that shows collected items and the lucky ticket, and swaps _merry1 for _merry2
 * once the set is complete. Initialize reads a message type from the first pack parameter (13
 * marks a win), configures the text bar and item buttons, and hides the window. Launch shows the
 * window with scale and move tweens that start from the cursor. When the scale tween completes, it
 * enables OK, plays the new-item effect and records first-time flags in the profile. Hover events
 * change the text bar's message, and OK is re-dispatched as "OnOk".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using eSavca.Observer;
using Tavern.Collections;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using TavernGame.Notifications;
using TavernGame.Notifications.NotificationTypes;
using TavernGame.Scenes.GameMap;
using UnityEngine;

namespace TavernGame.src.Notifications.NotificationTypes.Wardrobe
{
    internal class WardrobeWindow : _ANotification
    {
        [SerializeField]
        private ThreeStates_Button _btnOk;
        [SerializeField]
        private WardrobeTextBar _descBar;
        [SerializeField]
        private TicketButton _ticketButton;
        /// <summary>
        /// Each entry pairs a slot index with its button; the index serves as the
        /// WardrobeCollection index and as the text bar's message type.
        /// </summary>
        [SerializeField]
        private List<WindrobeObj> _wObjects;
        [SerializeField]
        private SpriteRenderer _merry1;
        [SerializeField]
        private SpriteRenderer _merry2;
        [SerializeField]
        private GameObject _prefabInfoWardrobe;
        [SerializeField]
        private GameObject _prefabFX;

        private Action _callOnOk;
        /// <summary>
        /// Stays Vector3.zero unless a button's Type matches the pack's message type; Launch treats
        /// zero as no new item to highlight.
        /// </summary>
        private Vector3 pos = Vector3.zero;
        private bool _win = false;

        [Serializable]
        private struct WindrobeObj
        {
            public int Type;
            public ItemObjButton button;
        }

        public override void Initialize(Pack dataPack, Action callOnOk)
        {
            _callOnOk = callOnOk;
            // Parameters must be an object[] whose element 0 is a boxed int; any other shape
            // throws here.
            _win = (int)((object[])(dataPack).Parameters)[0] == 13;
            _descBar._messageType = (int)((object[])(dataPack).Parameters)[0];
            gameObject.SetActive(false);

            _ticketButton.AddEventListener(OnEventHandler);
            
            foreach(var a in _wObjects)
            {
                a.button.AddEventListener(OnEventHandler);
                a.button.ItemType = a.Type;
                // Buttons for slots the profile does not own are switched to their closed state;
                // owned ones are left as authored.
                if (!ProfileManager.Instance.CurrentProfile.WardrobeCollection[a.Type]) a.button.Closed();

                if (a.Type == (int)((object[])(dataPack).Parameters)[0])
                    pos = a.button.transform.position;
            }

            // Reopening after the set was completed: show _merry2 at once and remove the item
            // buttons. On the first completion WardrobeCollected is still false here, so the else
            // branch shows _merry1 and Launch performs the cross-fade.
            if (ProfileManager.Instance.CurrentProfile.WardrobeCollected && _win)
            {
                _merry1.color = new Color(1f, 1f, 1f, 0f);
                _merry2.color = new Color(1f, 1f, 1f, 1f);
                DestroyItems();
            }
            else
            {
                _merry1.color = new Color(1f, 1f, 1f, 1f);
                _merry2.color = new Color(1f, 1f, 1f, 0f);
            }
        }

        public override void Launch()
        {
            gameObject.SetActive(true);
            // Colliders stay off for 2 s so hover texts cannot replace the opening message while
            // it types.
            StartCoroutine(StartDelay());

            transform.localScale = Vector3.zero;
            // The OK listener is attached only when the 0.5 s scale-in completes, so clicks on OK
            // during the animation produce no OnOk.
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack,"oncomplete",new Action<object>(x=> {
                _btnOk.AddEventListener(OnEventHandler);
                if (!pos.Equals(Vector3.zero))
                {
                    var s = Instantiate(this._prefabFX);
                    s.transform.position = pos;
                    s.transform.parent = gameObject.transform;

                    Main.SoundManager.PlaySound(MapSoundsCollection.WardrobeNewItem);
                }

                // First completion only: fade the portraits, set and save WardrobeCollected, then
                // unblock the castle. Because the flag is saved, later launches take the completed
                // branch in Initialize instead.
                if (!ProfileManager.Instance.CurrentProfile.WardrobeCollected && _win)
                {
                    AnimateMarry();
                    ProfileManager.Instance.CurrentProfile.WardrobeCollected = true;
                    ProfileManager.Instance.SaveProfile();
                    Map.Instance().UnblockCastle();
                }

                // The InfoWardrobe prefab is spawned once per profile, with the flag saved right
                // after.
                if (!ProfileManager.Instance.CurrentProfile.InfoWardrobe)
                {
                    var p = Instantiate(_prefabInfoWardrobe);

                    p.GetComponent<InfoWardrobe>().Initialize();

                    ProfileManager.Instance.CurrentProfile.InfoWardrobe = true;
                    ProfileManager.Instance.SaveProfile();
                }
            })));

            // The window starts at the cursor's world position, with z forced to 0, and moves to
            // local origin over 0.4 s while scaling up.
            var target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            target.z = 0;
            transform.position = target;

            iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "ignoretimescale", false));
        }

        public override Action OnCloseAction
        {
            get { return _callOnOk; }
        }

        protected override void OnEventHandler(System.Object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "Clicked":
                    {
                        if (sender == _btnOk)
                        {
                            DispatchEvent(new ERespond("OnOk"));
                        }
                    } break;

                case "ItemBtn:MouseOver":
                    _descBar.ShowInfo(((ItemObjButton)sender).ItemType);
                    break;

                case "ItemBtn:MouseOut":
                    // Mouse-out returns to the resting message: 13 after a win, otherwise the
                    // collected count of type 0.
                    _descBar.ShowInfo(_win?13:0);
                    break;

                case "TicketBtn:MouseOver":
                    _descBar.ShowInfo(10);
                    break;

                case "TicketBtn:MouseOut":
                    _descBar.ShowInfo(_win?13:0);
                    break;
            }
        }

        private void EnableItems(bool enable)
        {
            // Skipped once the set is complete with _win, because DestroyItems has removed the
            // buttons. This also covers the first completion: the 2 s StartDelay ends after the
            // 0.5 s tween has already destroyed them and set the flag.
            if (!(ProfileManager.Instance.CurrentProfile.WardrobeCollected && _win))
            {
                foreach (var a in _wObjects)
                {
                    a.button.GetComponent<Collider2D>().enabled = enable;
                }

                _ticketButton.GetComponent<Collider2D>().enabled = enable;
            }
        }

        private IEnumerator StartDelay()
        {
            EnableItems(false);
            yield return new WaitForSeconds(2.0f);
            EnableItems(true);
        }

        private void AnimateMarry()
        {
            var c1 = _merry1.color;
            var c2 = _merry2.color;
            DestroyItems();

            // Fades _merry1 from alpha 1 to 0 and _merry2 from 0 to 1 over 1.5 s, so the two
            // alphas always sum to 1, for example 0.3 and 0.7 at a tween value of 0.3. The colours
            // were copied first so only alpha changes.
            iTween.ValueTo(gameObject, iTween.Hash("from", 1,
                                  "to", 0,
                                  "time", 1.5f,
                                  "onupdate", new Action<object>(xxx =>
                                  {
                                      c1.a = (float)xxx;
                                      _merry1.color = c1;
                                      
                                      c2.a = 1 - (float) xxx;
                                      _merry2.color = c2;
                                  })));
        }

        /// <summary>
        /// Destroys each item button's GameObject while _wObjects still holds the entries, which is
        /// why EnableItems checks the completed state before touching them.
        /// </summary>
        private void DestroyItems()
        {
            foreach (var a in _wObjects)
            {
                Destroy(a.button.gameObject);
            }
        }
    }
}
