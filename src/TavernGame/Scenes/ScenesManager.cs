/*
 * Fades a full-screen black sprite in, loads a named Unity scene, and later fades the sprite out
 * again, coordinating cursor and raycast state through GameStream events. LoadScene locks the
 * cursor into its loading state, pauses raycasts and tweens the sprite's alpha from 0 to 1. Only
 * then does it record which kind of scene is coming and call Application.LoadLevel. Unwrap runs
 * the reverse tween, restores the cursor, resumes raycasts and, for Room, Map and Shop scenes,
 * decides whether to advance the tutorial. OnLevelWasLoaded calls Unwrap itself only for scenes
 * outside those categories, so for them the public Unwrap has to be called by someone else.
 */
using System;
using Tavern.Common.EventSystem;
using Tavern.Common.EventSystem.Streams;
using Tavern.Common.Unity;
using Tavern.Common.Unity.Threading;
using Tavern.Core.HighlightingSystem.Cursors;
using eSavca.Observer;
using Tavern.Common.Links;
using Tavern.Core.Localizator;
using Tavern.Core.Profiler;
using TavernGame.SystemManagers.Tutorial;
using UnityEngine;
using eSavca.Observer.Unity;

namespace TavernGame.Scenes
{
    public class ScenesManager : EMonoObject
    {
         [SerializeField]
        private SpriteRenderer _blackScreen;

        /// <summary>
        /// Scene-category flags are written only in LoadScene's tween completion callback, so while
        /// the fade-in runs they still describe the previous scene.
        /// </summary>
        private bool _roomScene;
        private bool _mapScene;
        private bool _shopScene;

        public bool RoomScene { get { return _roomScene; } }
        public bool MapScene { get { return _mapScene; } }
        public bool ShopScene { get { return _shopScene; } }

        /// <summary>
        /// Name passed to the last LoadScene; Unwrap sends it in its ERespond and compares it with
        /// "Carnival", which shares _roomScene with "Room".
        /// </summary>
        private string _sceneNameToLoad = string.Empty;

        private void Awake()
        {
        }

        public void LoadScene(string sceneName, bool directLoad = false)
        {
            // This is stored before the tween starts, so a second LoadScene during a fade
            // overwrites it, while each tween's completion callback still uses its own captured
            // sceneName.
            _sceneNameToLoad = sceneName;

            // Активация лоадинга
            GameStream.DispatchEvent(GameStreamEvent.CursorStateChanged,
            new CursorData()
            {
                CursorType = CursorType.Loading,
                LabelText = null,
                Lock = CursorLock.LVL_LOADING_ACTIV
            });

            // Запрет на нажатие боковых кнопочек и тд и тп
            GameStream.DispatchEvent(GameStreamEvent.PauseRayCast);

            // The sprite must be active before the alpha tween so the fade is visible; Unwrap
            // deactivates it again once alpha reaches 0.
            _blackScreen.gameObject.SetActive(true);

            // Color is a struct, so the callback edits this copy's alpha and assigns the whole
            // value back to the renderer; changing c alone would not affect the sprite.
            var c = _blackScreen.color;
            // directLoad gives a zero-length tween, so the screen goes black and the load starts
            // without a visible fade; otherwise the fade lasts half a second.
            var lightupTime = directLoad ? 0 : 0.5f;
            // The tween is hosted on UnityThread's main MonoBehaviour object rather than on this
            // component's own game object.
            iTween.ValueTo(UnityThread.GetInstance.MainMono.gameObject, iTween.Hash(
                                                                       "from", 0,
                                                                       "to", 1,
                                                                       "time", lightupTime,
                                                                       "onupdate", (Action<object>)(newVal =>
                                                                       {
                                                                           c.a = (float)newVal;
                                                                           _blackScreen.color = c;
                                                                       }),
                                                                       "oncomplete", (Action<object>)(x =>
                                                                       {
                                                                           // The flags are set right before LoadLevel;
                                                                           // "Carnival" counts as a room scene, so
                                                                           // LoadScene("Carnival") leaves RoomScene true and
                                                                           // MapScene and ShopScene false.
                                                                           _roomScene = sceneName == "Room" || sceneName == "Carnival";
                                                                           _mapScene = sceneName == "Map";
                                                                           _shopScene = sceneName == "Shop";
                                                                           Application.LoadLevel(sceneName);
                                                                       })
                                                                               ));
        }

        public void Unwrap()
        {
            // Tells this object's listeners which scene is being revealed before the fade-out
            // begins.
            DispatchEvent(new ERespond("ScenesManager:Unwrap", _sceneNameToLoad));

            var c = _blackScreen.color;
            // Reverse fade from opaque to clear in 0.25 s; every cleanup step below waits for the
            // tween to finish, so raycasts stay paused until then.
            iTween.ValueTo(UnityThread.GetInstance.MainMono.gameObject, iTween.Hash(
                                                                       "from", 1,
                                                                       "to", 0,
                                                                       "time", 0.25f,
                                                                       "onupdate", (Action<object>)(newVal =>
                                                                       {
                                                                           c.a = (float)newVal;
                                                                           _blackScreen.color = c;
                                                                       }),
                                                                       "oncomplete", (Action<object>)(x =>
                                                                       {
                                                                           // Открывает рэйкаст
                                                                           GameStream.DispatchEvent(GameStreamEvent.CursorStateChanged,
                                                                           new CursorData()
                                                                           {
                                                                               CursorType = CursorType.Default,
                                                                               LabelText = null,
                                                                               Lock = CursorLock.LVL_LOADING_DEACTIVATION,
                                                                           });

                                                                           // Counterpart to the PauseRayCast sent by LoadScene
                                                                           // and OnLevelWasLoaded.
                                                                           GameStream.DispatchEvent(GameStreamEvent.ResumeRayCase);
                                                                           _blackScreen.gameObject.SetActive(false);
                                                                           GameStream.DispatchEvent(GameStreamEvent.LevelLoadingUnwrapDone);

                                                                           // Запуск обучения
                                                                           if (_roomScene || _mapScene || _shopScene)
                                                                           {
                                                                               // Carnival sets _roomScene but is excluded here, so
                                                                               // tutorial steps only run for Room, Map and Shop.
                                                                               if (_sceneNameToLoad != "Carnival")
                                                                               {
                                                                                   var localIndex = Links.Instance.TutorialManager.GetRealIndex;
                                                                                   // Worked cases: Room shows tutorials for indices
                                                                                   // below 13, Map for any index except 19, and Shop
                                                                                   // for 14–18 and 20. At index 13 only the Map branch
                                                                                   // can be true, so the _tutorShopFlag check below
                                                                                   // matters only there.
                                                                                   var paintTutors = (_roomScene && (localIndex < 13)) ||
                                                                                                    (_mapScene && localIndex != 19) ||
                                                                                                    (_shopScene && ((localIndex > 13 && localIndex < 19) || localIndex == 20));

                                                                                   // Temporary tutorial state is reset on every
                                                                                   // qualifying unwrap, whether or not a tutorial is
                                                                                   // then shown.
                                                                                   TutorialManager.Instance.ResetTemp();
                                                                                   if (paintTutors)
                                                                                   {
                                                                                       // Room and Shop force the temporary state before
                                                                                       // ShowNext; Map does not.
                                                                                       if (_roomScene || _shopScene)
                                                                                       {
                                                                                           TutorialManager.Instance.ForceToOneTemp();
                                                                                       }

                                                                                       // его надо запускать после запуска изменения данных о локал тутор
                                                                                       if (localIndex != 13 || ProfileManager.Instance.CurrentProfile._tutorShopFlag)
                                                                                       {
                                                                                           TutorialManager.Instance.ShowNext();
                                                                                       }
                                                                                   }
                                                                                   // GetRealIndex is read again here, after ShowNext
                                                                                   // may have moved it, instead of reusing localIndex.
                                                                                   if (Links.Instance.TutorialManager.GetRealIndex == 19 && ProfileManager.Instance.CurrentProfile.CurrentUnlockedLevel == 2)
                                                                                   {
                                                                                       ProfileManager.Instance.CurrentProfile._tutorUpgradeFlag = true;
                                                                                   }
                                                                               }
                                                                           }
                                                                       })));
        }

        // MonoBehaviour_Dependence
        private void OnLevelWasLoaded(int levelCount)
        {
            // Пауза рэйкаста
            GameStream.DispatchEvent(GameStreamEvent.PauseRayCast);

            // Level index 0 returns here with raycasts still paused and no Unwrap.
            if (levelCount < 1) return;

            // Unwrap runs automatically only when no category flag is set; Room, Carnival, Map and
            // Shop scenes stay behind the black screen until something calls Unwrap.
            if (!_roomScene)
            {
                if (!_mapScene)
                {
                    if (!_shopScene)
                    {
                        Unwrap();
                    }
                }
            }
        }

        protected override void OnEventHandler(object sender, ERespond e)
        {
        }
    }
}
