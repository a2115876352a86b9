/*
 * Runs a numbered tutorial of steps 1 to 21. Progress is the current profile's
 * TutorialCurrentIndex plus an unsaved in-memory offset, _tempCounter. ShowNext is the entry
 * point: it ends the tutorial on a skip request or after the last step, shows an intro window at
 * index 0, and otherwise hands off to the map, room or shop handler for the active scene, each
 * acting only on its own indices. Those handlers open a standard or non-standard notification
 * window built by GetDataTutor, which often attaches TutorialPointer components to scene objects.
 * Each close callback advances the offset, optionally saves it into the profile, and optionally
 * chains into ShowNext; otherwise the next step waits for another ShowNext call. A stored index of
 * -1 means the tutorial is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eSavca.Observer;
using eSavca.Observer.Unity;
using Tavern.Common.Links;
using Tavern.Common.Notifications;
using Tavern.Common.Unity.Utils.Tutorial;
using Tavern.Core.Profiler;
using UnityEngine;

namespace TavernGame.SystemManagers.Tutorial
{
    class TutorialManager : ITutorialLink
    {
        /// <summary>
        /// Setting this true makes the next ShowNext end the tutorial by storing -1 and saving.
        /// Only this class can read it, and a ProfileLoaded event clears it.
        /// </summary>
        public bool CheckedSkip { private get; set; }

         #region Singleton

        /// <summary>
        /// Created once when the type is first used; Instance always returns this same object.
        /// </summary>
        private static readonly TutorialManager _instance = new TutorialManager();

        public static TutorialManager Instance
        {
            get { return _instance;}
        }

        #endregion
        public TutorialManager()
        {
        }

        /// <summary>
        /// Counts windows closed since the stored index was last saved, so several steps can
        /// advance without writing the profile each time. The close callbacks add it into the
        /// stored index only for windows marked to save.
        /// </summary>
        private int _tempCounter=0;

        /// <summary>
        /// Current step as the handlers see it: stored index plus unsaved offset. Example: stored 2
        /// with three windows closed since the last save gives 5.
        /// </summary>
        public int GetRealIndex { get { return ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex + _tempCounter; } }

        /// <summary>
        /// Every close callback sets this false; nothing in this class sets it true.
        /// </summary>
        public bool TutorialWindowOn { set; get; }

        /// <summary>
        /// Host GameObject and listened object for steps 3, 4, 5, 7, 9 and 10, supplied by the
        /// ShowNext overload. They keep their last values, so those steps use whatever was passed
        /// most recently.
        /// </summary>
        private GameObject _placeToAddComponent;
        private EMonoObject _objectToListen;

        /// <summary>
        /// Registers this object as the tutorial link and hooks profile events so the offset and
        /// skip flag reset whenever a profile loads.
        /// </summary>
        public void Initialize()
        {
            ProfileManager.Instance.AddEventListener(OnEventHandler);
            Links.Instance.TutorialManager = this;
        }

        public void ResetTemp()
        {
            _tempCounter=0;
        }

        /// <summary>
        /// Checks run in a fixed order: running past the last step, already finished, skip request,
        /// intro window, then the handler for the active scene.
        /// </summary>
        public void ShowNext()
        {

            // A real index of 22 or more means step 21 has been closed and saved. Flagging skip
            // here makes the branch below store -1, since GetDataTutor has no data beyond 21.
            if (GetRealIndex>21)
            {
                CheckedSkip = true;
            }

            // A stored -1 marks a finished tutorial. This return comes before the skip branch, so
            // a finished profile is not saved again here.
            if (ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex == -1)
            {
                return;
            }

            if (CheckedSkip)
            {
                // Writing -1 and saving at once keeps the tutorial finished across sessions.
                ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
                ProfileManager.Instance.SaveProfile();
                return;
            }

            if (ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex == 0)
            {
                // Stored index 0 shows the intro window instead of a step. Its close callback
                // re-enters ShowNext, which reads the stored index afresh.
                Main.Notifications.Show(NotificationType.TutorialInitWindow, default(Pack), () => ShowNext());
                return;
            }
            // Only one handler runs: map is checked first, then room, then shop. With none of
            // these flags set, nothing is shown.
            if (Main.ScenesManager.MapScene)
            {
                ShowNextMap();
            }
            else if (Main.ScenesManager.RoomScene)
            {
                ShowNextRoom();
            }
            else if (Main.ScenesManager.ShopScene)
            {
                ShowNextShop();
            }
        }

        /// <summary>
        /// Records the object to attach a pointer to and the object that pointer listens to, before
        /// showing the step; GetDataTutor reads both for the room steps.
        /// </summary>
        public void ShowNext(GameObject placeToAddComponent, EMonoObject toListen)
        {
            _placeToAddComponent = placeToAddComponent;
            _objectToListen = toListen;
            ShowNext();   
            
        }

        /// <summary>
        /// The map scene owns steps 1, 13, 19 and 21; any other index returns without a window.
        /// </summary>
        private void ShowNextMap()
        {
            int currentIndex = ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex + _tempCounter;
            if (currentIndex!=1 && currentIndex != 13 && currentIndex != 19 && currentIndex !=21)
            {
                return;
            }

            // If the profile already holds Tomato above 0 at step 13, the tutorial ends:
            // CheckedSkip plus this ShowNext call store -1 and save.
            if (currentIndex==13 && ProfileManager.Instance.CurrentProfile.Tomato>0)
            {
                CheckedSkip = true;
                ShowNext();
                return;
            }

            // Steps 1, 13 and 19 get non-standard windows that neither save nor chain. On this
            // branch the index==21 argument is always false.
            if (currentIndex == 1 || currentIndex==13 || currentIndex == 19)
            {
                NonStandardWindow(currentIndex, currentIndex == 21, false);
            }
            else
            {
                // Only step 21 reaches here; closing it saves and chains. Trace: stored 21 with
                // offset 0 becomes offset 1, then stored 22 is saved, and ShowNext sees 22 > 21
                // and stores -1.
                StandardWindow(currentIndex, true, true);
            }
        }

        private void ShowNextRoom()
        {
            int currentIndex = ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex + _tempCounter;
            // The room scene owns steps 2 to 12.
            if (currentIndex < 2 || currentIndex > 12)
            {
                return;
            }
            // These non-standard steps neither save nor chain, so each waits for the next external
            // ShowNext call.
            if (currentIndex==2 || currentIndex == 3 || currentIndex == 4 || currentIndex == 5 || currentIndex == 7 || currentIndex == 9 ||currentIndex==10)
            {
                NonStandardWindow(currentIndex, false, false);
            }
            else if (currentIndex == 11)
            {
                // Step 11 chains straight into step 12 when closed.
                NonStandardWindow(currentIndex, false, true);
            }
            else
            {
                // Steps 6, 8 and 12 use standard windows without chaining; only 12 saves. Trace
                // from stored 2: closing steps 2 to 11 raises the offset to 10, closing 12 makes
                // it 11, and the saved index becomes 13.
                StandardWindow(currentIndex, currentIndex == 12, false);
            }
        }

        /// <summary>
        /// The shop scene owns steps 14 to 18 and 20; steps 19 and 21 belong to the map.
        /// </summary>
        private void ShowNextShop()
        {
            int currentIndex = ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex + _tempCounter;
            // The outer test drops indices outside 14..18, and the inner test lets 20 through as
            // the one exception.
            if (currentIndex < 14 || currentIndex > 18 )
            {
                if (currentIndex != 20)
                {
                    return;
                }
            }

            
            if (currentIndex==15 || currentIndex ==16 || currentIndex==17 || currentIndex==18 || currentIndex==20)
            {
                // Steps 18 and 20 save, and all except 18 chain into ShowNext. After 20 saves, the
                // chained call reaches 21, which this handler ignores, so step 21 waits for the
                // map scene.
                NonStandardWindow(currentIndex, currentIndex == 18 || currentIndex==20, !(currentIndex == 18));
            }
            else
            {
                // Only step 14 lands here: a standard window that chains into step 15 without
                // saving.
                StandardWindow(currentIndex, false, true);
            }
        }

        /// <summary>
        /// Shows a window with its text id, close-tip id and position. save moves the offset into
        /// the stored index and writes the profile; autoShowNext shows the next step at once.
        /// </summary>
        private void StandardWindow(int currentIndex, bool save, bool autoShowNext)  
        {
            DataTutorWindow dtw = GetDataTutor(currentIndex);
            Main.Notifications.Show(NotificationType.TutorialStandardWindow, new Pack()
                {Parameters = new object[] {dtw.DescrID, dtw.CloseTipID, dtw.WindowPos}}, () =>
                {
                    TutorialWindowOn = false;
                    // The closed window is counted before the save, so the saved index already
                    // points past it.
                    _tempCounter++;
                    if (save)
                    {
                        // Adding the offset and then resetting it leaves GetRealIndex unchanged
                        // while moving the progress into the profile.
                        ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex += _tempCounter;
                        ResetTemp();
                        ProfileManager.Instance.SaveProfile();
                    }
                    if (autoShowNext)
                    {
                        ShowNext();
                    }
                });
        }

        /// <summary>
        /// Close handling matches StandardWindow. The window also receives pointers, simple arrow
        /// positions, CloseOnClick and rotations, in that parameter order.
        /// </summary>
        private void NonStandardWindow(int currentIndex, bool save, bool autoShowNext)
        {
            DataTutorWindow dtw = GetDataTutor(currentIndex);

            Main.Notifications.Show(NotificationType.TutorialNonStandardWindow, new Pack()
                {
                    Parameters = new object[]
                        {dtw.DescrID, dtw.CloseTipID, dtw.WindowPos, dtw.ArrowPointers, dtw.ArrowPointersSimple, dtw.CloseOnClick, dtw.ZRots}
                }, () =>
                {
                    TutorialWindowOn = false;
                    _tempCounter++;
                    if (save)
                    {
                        ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex += _tempCounter;
                        ResetTemp();
                        ProfileManager.Instance.SaveProfile();
                    }
                    if (autoShowNext)
                    {
                        ShowNext();
                    }
                });
        }

        /// <summary>
        /// A newly loaded profile starts with no unsaved offset and no pending skip, so progress
        /// from the previous profile does not carry over.
        /// </summary>
        private void OnEventHandler(object sender, ERespond e)
        {
            switch (e.Type)
            {
                case "ProfileLoaded":
                {
                    ResetTemp();
                    CheckedSkip = false;
                    break;
                }
            }

        }

        /// <summary>
        /// Window data for one step. ZRots holds one rotation per entry of ArrowPointersSimple:
        /// each step here that sets simple arrows gives both lists one entry, and leaves ZRots null
        /// otherwise.
        /// </summary>
        private struct DataTutorWindow
        {
            public int DescrID;
            public int CloseTipID;
            public Vector3 WindowPos;
            /// <summary>
            /// TutorialPointer components attached to scene objects for this step.
            /// </summary>
            public List<TutorialPointer> ArrowPointers;
            public List<Vector3> ArrowPointersSimple;
            public bool CloseOnClick;
            public List<float> ZRots;
        }

        /// <summary>
        /// Builds the window data for an index. For most steps with ArrowPointers it also attaches
        /// a new TutorialPointer component, so each call for such a step adds another one. Scene
        /// objects are looked up by name, and those steps expect them to exist.
        /// </summary>
        private DataTutorWindow GetDataTutor(int currentIndex)
        {
            #region TutorialMap
            if (currentIndex == 1) //1
            {
                // Points at the first LevelItem that has a Btn3d. If none has one, tPoint stays
                // null and the pointer list holds a single null entry.
                TavernGame.Scenes.GameMap.LevelItem[] items = UnityEngine.Object.FindObjectsOfType(typeof(TavernGame.Scenes.GameMap.LevelItem)) as TavernGame.Scenes.GameMap.LevelItem[];
                TutorialPointer tPoint=null;
                foreach (var item in items.Where(item => item.Btn3d!=null))
                {
                    tPoint = item.Btn3d.gameObject.AddComponent<TutorialPointer>();
                    tPoint.SetHostToListen(item.Btn3d);
                    break;
                }

                return new DataTutorWindow
                {
                    DescrID=137,
                    CloseTipID = 163,
                    WindowPos = Vector3.zero ,
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 2)//2
            {
                return new DataTutorWindow
                {
                    DescrID = 138,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero,
                    ArrowPointers = null,
                    ArrowPointersSimple = new List<Vector3>()
                    {
                        new Vector3(-7.5f,1f,1f)
                    },
                    ZRots = new List<float>(){0f},
                    CloseOnClick = true
                };
            }

            
            if (currentIndex == 3)
            {
                // Steps 3, 4, 5, 7, 9 and 10 attach their pointer to the host set by the ShowNext
                // overload and listen to the object passed with it.
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                tPoint.AdjustArrowTo(new Vector3(0f,0f,4.5f));
                return new DataTutorWindow
                {
                    DescrID = 139,
                    CloseTipID = 164,
                    WindowPos = new Vector3(4.7f, 2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = new List<Vector3>(){ new Vector3(3.4f,-4.32f,1f)},
                    ZRots = new List<float>(){0f},
                    CloseOnClick = false
                };
            }
            if (currentIndex == 4)
            {
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                tPoint.AdjustArrowTo(new Vector3(1f, 0f, 5f));
                return new DataTutorWindow
                {
                    DescrID = 141,
                    CloseTipID = 165,
                    WindowPos = new Vector3(-4.59f, -2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 5)//5
            {
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                tPoint.AdjustArrowTo(new Vector3(0f, 0f, 3f));
                tPoint.SetArrowRotation(new Vector3(0f, 0f, 324f));
                return new DataTutorWindow()
                {
                    DescrID = 142,
                    CloseTipID = 166,
                    WindowPos = new Vector3(-4.5f, -2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }
            // Steps 6, 8, 12, 14 and 21 show text only, with no arrows, and close on click.
            if (currentIndex == 6)
            {
                return new DataTutorWindow
                {
                    DescrID = 144,
                    CloseTipID = 134,
                    WindowPos = new Vector3(-4.5f, 1f, 0f),
                    ArrowPointers = null,
                    ArrowPointersSimple = null,
                    CloseOnClick = true
                };
            }

            if (currentIndex == 7)//7
            {
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                // Step 7 places its simple arrow by the CustomerObject's x: above 2 gives (3.4,
                // -3.66), otherwise (0.9, -1.51).
                GameObject customer = GameObject.Find("CustomerObject");
                return new DataTutorWindow
                {
                    DescrID = 145,
                    CloseTipID = 167,
                    WindowPos = new Vector3(-4.5f, -2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = new List<Vector3>{(customer.transform.position.x>2? new Vector3(3.4f,-3.66f,1f) : new Vector3(0.9f,-1.51f,1f))},
                    ZRots = new List<float>(){ 0f },
                    CloseOnClick = false
                };
            }
            if (currentIndex == 8)
            {
                return new DataTutorWindow
                {
                    DescrID = 146,
                    CloseTipID = 134,
                    WindowPos = new Vector3(-4.5f, 1f, 0f),
                    ArrowPointers = null,
                    ArrowPointersSimple = null,
                    CloseOnClick = true
                };
            }

            if (currentIndex == 9)//9
            {
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                tPoint.AdjustArrowTo(new Vector3(1f,0f,5f));
                return new DataTutorWindow
                {
                    DescrID = 147,
                    CloseTipID = 165,
                    WindowPos = new Vector3(-4.5f, -2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 10)//10
            {
                TutorialPointer tPoint = _placeToAddComponent.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(_objectToListen);
                return new DataTutorWindow
                {
                    DescrID = 148,
                    CloseTipID = 168,
                    WindowPos = new Vector3(-4.5f, -2f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }
            // Step 11's simple arrow is rotated 202.36 degrees, the only nonzero rotation in these
            // steps.
            if (currentIndex == 11)
            {
                return new DataTutorWindow
                {
                    DescrID = 149,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero,
                    ArrowPointers = null,
                    ArrowPointersSimple = new List<Vector3>()
                    {
                        new Vector3(-5.08f,7.66f,0f)
                    },
                    ZRots = new List<float>(){202.36f},
                    CloseOnClick = true
                };
            }
            if (currentIndex == 12)
            {
                return new DataTutorWindow
                {
                    DescrID = 153,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero,
                    ArrowPointers = null,
                    ArrowPointersSimple = null,
                    CloseOnClick = true
                };
            }
            if (currentIndex == 13)
            {
                // The arrow's x is the shop button's x plus the camera's x, minus 0.3, at a fixed
                // height of -6. Example: button at 5 and camera at 10 give 14.7.
                GameObject btn = GameObject.Find("ShopBtn");
                GameObject cam = GameObject.Find("Camera");
                TutorialPointer tPoint = btn.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(btn.GetComponent<TavernGame.Scenes.GuiElements.Buttons.ShopBtn>());
                tPoint.SetArrowRotation(new Vector3(0f,0f,100f));
                tPoint.SetArrowPosition(new Vector3(btn.transform.position.x+cam.transform.position.x-0.3f,-6f,0f));
                return new DataTutorWindow
                {
                    DescrID = 157,
                    CloseTipID = 169,
                    WindowPos = Vector3.zero,
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }
            #endregion
            #region TutorialShop
            if (currentIndex == 14)//14
            {
                return new DataTutorWindow
                {
                    DescrID = 158,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero,
                    ArrowPointers = null,
                    ArrowPointersSimple = null,
                    CloseOnClick = true
                };
            }

            if (currentIndex == 15)//15
            {
                // Steps 15 to 18 attach pointers to shop controls found by name and listen to
                // their button components.
                var itemTomato = GameObject.Find("Item_Tomato").GetComponent<TavernGame.Scenes.Shop.Shelf.ShelfItem>();
                var itemBtn = itemTomato.ItemBtn;
                TutorialPointer tPoint = itemBtn.gameObject.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(itemBtn);
                return new DataTutorWindow
                {
                    DescrID = 159,
                    CloseTipID = 170,
                    WindowPos = Vector3.zero,
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }
            
            if (currentIndex == 16)//16
            {
                GameObject plus = GameObject.Find("Btn+");
                TutorialPointer tPoint = plus.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(plus.GetComponent<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>());

                return new DataTutorWindow
                {
                    DescrID = 204,
                    CloseTipID = 203,
                    WindowPos = new Vector3(0f,3f,0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 17)//17
            {
                GameObject plus = GameObject.Find("Btn_buy");
                TutorialPointer tPoint = plus.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(plus.GetComponent<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>());

                return new DataTutorWindow
                {
                    DescrID = 160,
                    CloseTipID = 171,
                    WindowPos = new Vector3(0f, 2.66f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 18)//18
            {
                GameObject plus = GameObject.Find("Btn_back");
                TutorialPointer tPoint = plus.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(plus.GetComponent<Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton.ThreeStates_Button>());

                return new DataTutorWindow
                {
                    DescrID = 161,
                    CloseTipID = 172,
                    WindowPos = new Vector3(0f, 2.43f, 0f),
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }

            if (currentIndex == 19)//19
            {
                 
                GameObject btn = GameObject.Find("ShopBtn");
                TutorialPointer tPoint = btn.AddComponent<TutorialPointer>();
                tPoint.SetHostToListen(btn.GetComponent<TavernGame.Scenes.GuiElements.Buttons.ShopBtn>());
                tPoint.SetArrowRotation(new Vector3(0f, 0f, 100f));
                // Step 19 uses a fixed arrow position instead of the camera-relative one computed
                // at step 13.
                tPoint.SetArrowPosition(new Vector3(26.42222f, -6f, 0f));
                return new DataTutorWindow
                {
                    DescrID =133,
                    CloseTipID =169,
                    WindowPos =Vector3.zero,
                    ArrowPointers = new List<TutorialPointer>
                    {
                        tPoint
                    },
                    ArrowPointersSimple = null,
                    CloseOnClick = false
                };
            }
            if (currentIndex == 20)//20
            {
                // The simple arrow is placed at the chair item's current world position.
                GameObject btn = GameObject.Find("Item_B1Chair");
                return new DataTutorWindow
                {
                    DescrID = 135,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero ,
                    ArrowPointers = null,
                    ArrowPointersSimple =new List<Vector3>(){ new Vector3(btn.transform.position.x,btn.transform.position.y,btn.transform.position.z) },
                    ZRots =new List<float>() {0f},
                    CloseOnClick = true
                };
            }

            if (currentIndex ==21)//21
            {
                return new DataTutorWindow
                {
                    DescrID = 162,
                    CloseTipID = 134,
                    WindowPos = Vector3.zero,
                    ArrowPointers = null,
                    ArrowPointersSimple = null,
                    CloseOnClick = true
                };
            }
            #endregion
            // Indices without step data, such as 0 or anything above 21, get ids of -1 and no
            // arrows.
            return new DataTutorWindow
            {
                DescrID = -1,
                CloseTipID = -1,
                WindowPos = Vector3.zero,
                ArrowPointers = null,
                ArrowPointersSimple = null
            };
        }
        /// <summary>
        /// Removes the listener that Initialize added.
        /// </summary>
        void OnDestroy()
        {
            ProfileManager.Instance.RemoveEventListener(OnEventHandler);
        }

        /// <summary>
        /// Steps back one: it takes from the unsaved offset first and lowers the stored index only
        /// when the offset is 0. Example: stored 5 with offset 2 gives offset 1; stored 5 with
        /// offset 0 gives stored 4. The stored change is not saved here.
        /// </summary>
        internal void ForceDownIndex()
        {

            if (_tempCounter>0)
            {
                _tempCounter--;
            }
            else
            {
                ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex--;
            }
        }

        /// <summary>
        /// Sets the offset to exactly one step past the stored index, dropping any larger offset.
        /// </summary>
        internal void ForceToOneTemp()
        {
            _tempCounter = 1;
        }
    }
}
