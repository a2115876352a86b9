using eSavca.Observer;
using Tavern.Common.Notifications;
using Tavern.Core.HighlightingSystem.Cursors;
using Tavern.Core.HighlightingSystem.View2D.ThreeStatesButton;
using Tavern.Core.Profiler;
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
        static void BuildMenu()
        {
            var go = new GameObject("MainMenu");
            go.SetActive(false);
            var bonus = new GameObject("Bonus").AddComponent<TavernGame.src.Scenes.MainMenu.BonusButton>();
            bonus.gameObject.SetActive(false);
            Ui.Fill(bonus);
            Player.SetField(go.AddComponent<MainMenu>(), "_bonusButton", bonus.gameObject);
            Ui.Fill(go.GetComponent<MainMenu>());
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            bonus.gameObject.SetActive(true);
            go.SetActive(true);
        }

        static void Press(string button)
        {
            Game.Get<MenuButton3D>(Object.FindObjectOfType<MainMenu>(), button).OnMouseButtonClick();
            Player.Run(120);
        }

        [Fact]
        public void TheFirstStartMakesAProfileAndTheMenuLeadsToTheIntroTheMapTheCreditsAndTheOptions()
        {
            Game.Start(0);
            Player.SceneLoading = name => { if (name == "MainMenu") BuildMenu(); };
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(NotificationType.ProfileCreateWindow);
            Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(NotificationType.OptionsWindow);
            Player.Run(300);

            Assert.IsType<TavernGame.Notifications.NotificationTypes.Profiler.CreateWindow>(Ui.Head);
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
            Assert.Equal("Video/Intro", GlobalParameters.Instance.VideoSceneParams[0]);
            ((System.Action)GlobalParameters.Instance.VideoSceneParams[2])();
            Player.Run(180);
            Assert.Equal("Map", Application.loadedLevelName);
            Assert.Equal(1, ProfileManager.Instance.CurrentProfile.Ach2_TicketParts);

            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_developersBtn");
            Assert.Equal("Titres", Application.loadedLevelName);

            Main.ScenesManager.LoadScene("MainMenu");
            Player.Run(120);
            Press("_playBtn");
            Assert.Equal("Map", Application.loadedLevelName);
        }

        [Fact]
        public void TheCursorShowsLoadingWhileASceneLoadsTheHoveredLabelAndTheOptionsSwitchToTheSystemOne()
        {
            Ui.Start();
            var cursors = Object.FindObjectOfType<CursorManager>();
            bool Shown(CursorType type) => cursors.transform.Find(type.ToString()).gameObject.activeSelf;
            var tip = Ui.Fill(new GameObject("GoldTip").AddComponent<TavernGame.Scenes.GuiElements.ResourcePanel.ToolTip2D>());
            tip.LocalizatorID = 131;
            tip.transform.parent = Main.GuiElements.transform;
            Assert.True(Shown(CursorType.Default));

            Main.ScenesManager.LoadScene("Ach");
            Player.Step();
            tip.EnterObject();
            Assert.True(Shown(CursorType.Loading));
            Assert.False(Shown(CursorType.Over));

            Player.Run(120);
            tip.EnterObject();
            Assert.False(Shown(CursorType.Loading));
            Assert.True(Shown(CursorType.Over));
            Assert.Equal(Tavern.Core.Localizator.LocalizatorManager.Instance.GetString(131), Game.Get<string>(cursors.GetComponent<LabelManager>(), "_labelText"));
            tip.ExitObject();

            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var options = Ui.Prefab<TavernGame.Notifications.NotificationTypes.Options.OptionsWindow>(NotificationType.OptionsWindow);
            Ui.Asset<TavernGame.Notifications.NotificationTypes.Options.CursorCheckBox>(options.transform);
            Main.Notifications.Show(NotificationType.OptionsWindow, default(Pack), () => { }, true);
            Ui.Settle();
            Ui.Click(Game.Get<ThreeStates_Button>(Ui.Head.GetComponentInChildren<TavernGame.Notifications.NotificationTypes.Options.CursorCheckBox>(), "_checkBoxBtnCursor"));
            tip.EnterObject();
            Assert.True(ProfileManager.Instance.GameConfig.SystemCursor);
            Assert.False(Shown(CursorType.Over));
        }
    }
}
