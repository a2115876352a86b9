/*
 * Drives the main menu and the scenes it leads to: profile creation on the first start, options,
 * the intro video, the map, credits, achievements, a mini-game's help, the exit window, and the
 * cursor's states. Player.SceneLoading is set to a callback that builds a scene's root (BuildMenu,
 * BuildAch, the credits or a help button) when that scene's name loads. Roots are built inactive
 * and activated only after their serialized fields are filled, so their start-up code finds every
 * reference set. Press clicks a menu button found by its field name and then runs 120 steps.
 */
using eSavca.Observer;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.Cursors;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
using Tavern.Core.Profiler.Data;
using TavernGame.Scenes.Ach;
using Tavern.Core.Resources;
using TavernGame;
using TavernGame.Scenes.MainMenu;
using UnityEngine;
using Xunit;

namespace Tavern.Tests
{
    public class MenuTests
    {
        /// <summary>The MainMenu scene's root with its buttons and the bonus button.</summary>
        internal static void BuildMenu()
        {
            var go = new GameObject("MainMenu");
            // Kept inactive while components are added and fields filled. The bonus object is
            // woken first and the menu last, so MainMenu starts with its _bonusButton already in
            // place.
            go.SetActive(false);
            var bonus = new GameObject("Bonus").AddComponent<TavernGame.src.Scenes.MainMenu.BonusButton>();
            bonus.gameObject.SetActive(false);
            Ui.Fill(bonus);
            Player.SetField(go.AddComponent<MainMenu>(), "_bonusButton", bonus.gameObject);
            Ui.Fill(go.GetComponent<MainMenu>());
            // A camera tagged MainCamera gives Camera.main something to return in the menu scene.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            bonus.gameObject.SetActive(true);
            go.SetActive(true);
        }

        internal static void Press(string button)
        {
            // The button is called directly rather than through a ray, so no collider or camera
            // placement is needed.
            Game.Get<MenuButton3D>(Object.FindObjectOfType<MainMenu>(), button).OnMouseButtonClick();
            Player.Run(120);
        }

        [Fact]
        public void TheFirstStartMakesAProfileAndTheMenuLeadsToTheIntroTheMapTheCreditsAndTheOptions()
        {
            Game.Start(0);
            // From here on every load of MainMenu rebuilds the menu, including the two returns
            // later in this test.
            Player.SceneLoading = name => { if (name == "MainMenu") BuildMenu(); };
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(NotificationType.ProfileCreateWindow);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(NotificationType.OptionsWindow);
            // On a first start with no profile, the create-profile window must come up within
            // these steps.
            Player.Run(300);

            Assert.IsType<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(Ui.Head);
            // Typed text ending in a newline submits the name. That must close the window and put
            // the name at the end of the profile button's label.
            Input.inputString = "Anna\n";
            Player.Step();
            Ui.Settle();
            Assert.Null(Ui.Head);
            Assert.EndsWith("Anna", Game.Get<TextMesh>(Game.Get<MenuButton3D>(Object.FindObjectOfType<MainMenu>(), "_profileBtn"), "_textMesh").text);

            Press("_optionsBtn");
            Assert.IsType<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(Ui.Head);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Ui.Settle();

            Press("_playBtn");
            Assert.Equal("VideoPlayer", Application.loadedLevelName);
            // The video scene receives its clip path in slot 0 and a completion callback in slot
            // 2. The next line calls that callback by hand, after which the game moves on to the
            // map.
            Assert.Equal("Video/Intro", GlobalParameters.Instance.VideoSceneParams[0]);
            ((System.Action)GlobalParameters.Instance.VideoSceneParams[2])();
            Player.Run(180);
            Assert.Equal("Map", Application.loadedLevelName);
            // Reaching the map through the intro sets the Ach2 ticket-part counter to 1.
            Assert.Equal(1, ProfileManager.Instance.CurrentProfile.Ach2_TicketParts);

            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_developersBtn");
            Assert.Equal("Titres", Application.loadedLevelName);

            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            // A second Play goes straight to the map, without the video scene.
            Press("_playBtn");
            Assert.Equal("Map", Application.loadedLevelName);
        }

        [Fact]
        public void TheCursorShowsLoadingWhileASceneLoadsTheHoveredLabelAndTheOptionsSwitchToTheSystemOne()
        {
            Ui.Start();
            var cursors = Object.FindObjectOfType<CursorManager>();
            // Each cursor state is a child of the CursorManager named after its CursorType, and it
            // counts as shown when that child is active.
            bool Shown(CursorType type) => cursors.transform.Find(type.ToString()).gameObject.activeSelf;
            var tip = Ui.Fill(new GameObject("GoldTip").AddComponent<TavernGame.Scenes.GuiElements.ResourcePanel.ToolTip2D>());
            tip.LocalizatorID = 131;
            tip.transform.parent = Main.GuiElements.transform;
            Assert.True(Shown(CursorType.Default));

            // While Ach is still loading, hovering the tooltip must keep the Loading cursor and
            // show neither Over nor Default.
            Main.ScenesManager.LoadScene("Ach");
            Player.Step();
            tip.EnterObject();
            Assert.True(Shown(CursorType.Loading));
            Assert.False(Shown(CursorType.Over));
            Assert.False(Shown(CursorType.Default));

            Player.Run(120);
            tip.EnterObject();
            Assert.False(Shown(CursorType.Loading));
            Assert.True(Shown(CursorType.Over));
            // Once the load is done, the hover shows Over and hands the label manager the
            // localised string for the tooltip's id.
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(131), Game.Get<string>(cursors.GetComponent<LabelManager>(), "_labelText"));
            tip.ExitObject();

            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var options = Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(NotificationType.OptionsWindow);
            // The check box is placed under the options prefab, so the window opened next contains
            // one.
            Ui.Asset<TavernGame.Notifications.NotificationTypes.Options.CursorCheckBox>(options.transform);
            Main.Notifications.Show(NotificationType.OptionsWindow, default(Pack), () => { }, true);
            Ui.Settle();
            // Toggling it sets SystemCursor in the game config, after which a hover no longer
            // shows the game's Over cursor.
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head.GetComponentInChildren<TavernGame.Notifications.NotificationTypes.Options.CursorCheckBox>(), "_checkBoxBtnCursor"));
            tip.EnterObject();
            Assert.True(ProfileManager.Instance.GameConfig.SystemCursor);
            Assert.False(Shown(CursorType.Over));
        }
        /// <summary>The Ach scene's root with one award button per type given.</summary>
        static System.Collections.Generic.Dictionary<AchTypes, AchObjButton> BuildAch(params AchTypes[] types)
        {
            var go = new GameObject("Ach");
            go.SetActive(false);
            var ach = Ui.Fill(go.AddComponent<Achiv>());
            // AchObj is a non-public nested type of Achiv, so each entry is created through
            // reflection with its Type and Ach fields set. The list is built as List<AchObj> to
            // match _achObjects.
            var objType = typeof(Achiv).GetNestedType("AchObj", System.Reflection.BindingFlags.NonPublic);
            var list = (System.Collections.IList)System.Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(objType));
            var buttons = new System.Collections.Generic.Dictionary<AchTypes, AchObjButton>();
            foreach (var type in types)
            {
                var obj = System.Activator.CreateInstance(objType);
                objType.GetField("Type").SetValue(obj, type);
                // The button is stored in the dictionary and assigned to the entry in one
                // expression. A type given twice makes two entries, but the dictionary keeps only
                // the later button.
                objType.GetField("Ach").SetValue(obj, buttons[type] = Ui.Fill(new GameObject(type.ToString()).AddComponent<AchObjButton>()));
                buttons[type].transform.parent = go.transform;
                list.Add(obj);
            }
            Player.SetField(ach, "_achObjects", list);
            go.SetActive(true);
            return buttons;
        }

        [Fact]
        public void TheAchievementsDimThoseNotReachedShowTheHoveredOneAndEscapeGoesBack()
        {
            Ui.Start();
            var profile = ProfileManager.Instance.CurrentProfile;
            // One short of the win value leaves Ach1 unreached. Spending 6000 passes the 5000 that
            // Ach5's description asks for.
            profile.Ach1_Bosses = Main.AchManager.GetWinValue(AchTypes.Ach1) - 1;
            profile.Ach5_MoneySpent = 6000;
            System.Collections.Generic.Dictionary<AchTypes, AchObjButton> awards = null;
            Player.SceneLoading = name => { if (name == "MainMenu") BuildMenu(); if (name == "Ach") awards = BuildAch(AchTypes.Ach1, AchTypes.Ach5); };
            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_achBtn");

            // Unreached awards are dimmed to alpha 0.35 and reached ones stay at 1, compared to
            // three decimal places.
            Assert.Equal(0.35f, Game.Get<SpriteRenderer>(awards[AchTypes.Ach1], "_bg").color.a, 3);
            Assert.Equal(1f, Game.Get<SpriteRenderer>(awards[AchTypes.Ach5], "_bg").color.a, 3);
            // The hover is sent as Unity's OnMouseEnter message. The description bar then shows
            // the award's title, its target and the amount spent so far.
            awards[AchTypes.Ach5].SendMessage("OnMouseEnter");
            Player.Run(120);
            var bar = Object.FindObjectOfType<AchDescBarStatic>();
            Assert.Equal("Big Spender", Game.Get<TextMesh>(bar, "_title").text);
            Assert.Contains("Spend 5000 gold in the shop.", Game.Get<TextMesh>(bar, "_description").text);
            Assert.Contains("spent: 6000", Game.Get<TextMesh>(bar, "_description").text);

            // Escape leaves the achievements for the main menu.
            Input.SetKeyDown(KeyCode.Escape);
            Player.Run(60);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void TheCreditsScrollUpAndThenGoBackToTheMenu()
        {
            Ui.Start();
            Player.SceneLoading = name =>
            {
                if (name == "MainMenu") BuildMenu();
                if (name == "Titres") Ui.Fill(new GameObject("Titres").AddComponent<TavernGame.Scenes.Titres.Titres>());
            };
            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_developersBtn");
            var text = Game.Get<TextMesh>(Object.FindObjectOfType<TavernGame.Scenes.Titres.Titres>(), "_titres");
            // After 300 steps the credits text has been set from localised string 294 and has
            // moved to a y between -8 and 10. A further 360 steps bring the game back to the main
            // menu by itself.
            Player.Run(300);

            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(294), text.text);
            Assert.InRange(text.transform.position.y, -8f, 10f);
            Assert.Equal("Titres", Application.loadedLevelName);
            Player.Run(360);
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void AMiniGamesHelpShowsOnItsFirstEntryAndFromThePauseMenusHelp()
        {
            Ui.Start();
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.InfoHelp.InfoHelpMinigames>(NotificationType.InfoHelpMinigames);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.MenuLinks>(NotificationType.MenuLinks);
            // This callback runs for every scene load. It adds a help button of type 1 with its
            // title and description ids, and a main camera.
            Player.SceneLoading = name =>
            {
                var help = Ui.Fill(new GameObject("Help").AddComponent<TavernGame.Scenes.GuiElements.Buttons.MgHelpBtn>());
                help.TitleLocalizatorID = 360;
                help.DescriptionLocalizatorID = 365;
                help.Type = 1;
                new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            };
            string Title() => Game.Get<TextMesh>(Ui.Head, "_pageTitle").text;
            void Close() { Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnClose")); Ui.Settle(); }
            Main.ScenesManager.LoadScene("Farm");
            Player.Run(180);

            // The first entry opens the help by itself with the Farm title. After it is closed, a
            // second entry into the same scene opens nothing.
            Assert.IsType<TavernGame.Notifications.NotificationTypes.InfoHelp.InfoHelpMinigames>(Ui.Head);
            Assert.Equal("Farm", Title());
            Close();
            Assert.Null(Ui.Head);
            Main.ScenesManager.LoadScene("Farm");
            Player.Run(180);
            Assert.Null(Ui.Head);

            Ui.Click(Game.Get<ThreeStates_Button>(Main.GuiElements, "_pauseBtn"));
            Ui.Settle();
            // The pause menu's help button must open the same mini-game help, with Ui.Pool holding
            // a single entry afterwards.
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnHelp"));
            Ui.Settle();
            Assert.IsType<TavernGame.Notifications.NotificationTypes.InfoHelp.InfoHelpMinigames>(Ui.Head);
            Assert.Equal("Farm", Title());
            Assert.Single(Ui.Pool);
        }

        [Fact]
        public void QuittingAsksFirstAndCancelKeepsTheGameAndLosingFocusOnTheMapOffersTheSaveWindow()
        {
            Ui.Start();
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.ExitWindow>(NotificationType.ExitWindow);
            Player.SceneLoading = name => { if (name == "MainMenu") BuildMenu(); };
            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_exitBtn");

            Assert.IsType<TavernGame.Notifications.NotificationTypes.ExitWindow>(Ui.Head);
            // While the exit window is up the time scale is 0. Cancel closes it, and after 60
            // steps the time scale is back at 1.
            Assert.Equal(0f, Time.timeScale);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnCancel"));
            Ui.Settle();
            Assert.Null(Ui.Head);
            Assert.Equal(60, Player.Run(60));
            Assert.Equal(1f, Time.timeScale);

            ProfileManager.Instance.CurrentProfile.TutorialCurrentIndex = -1;
            MapTests.OpenMap();
            var exit = Object.FindObjectOfType<TavernGame.SystemManagers.ExitManager>();
            // Losing focus is sent as Unity's OnApplicationFocus message with false to the exit
            // manager. On the map this must bring up the exit window, and its OK closes it.
            exit.SendMessage("OnApplicationFocus", false);
            Ui.Settle();
            Assert.IsType<TavernGame.Notifications.NotificationTypes.ExitWindow>(Ui.Head);
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head, "_btnOk"));
            Ui.Settle();
            Assert.Null(Ui.Head);
            Assert.Equal(60, Player.Run(60));
        }
    }
}
