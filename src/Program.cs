// The start: does the engine's part for the first scene ("Init") and no more. It creates the scene's
// persistent objects (Main with the managers it serializes, GameTick, the splash), sets the serialized
// references their Awake/Start/Update read, registers the scene names and runs the frame loop until
// Application.Quit or the frame count given with --frames.
using System;
using System.Reflection;
using Assets.Scripts.Common.Unity.Utils;
using Assets.Scripts.Tavern;
using Tavern.Core.HighlightingSystem.View2D;
using TavernGame;
using TavernGame.Notifications;
using TavernGame.Scenes;
using TavernGame.Scenes.GuiElements;
using TavernGame.SystemManagers.Ach;
using TavernGame.SystemManagers.CollectionPiece;
using TavernGame.SystemManagers.Sounds;
using UnityEngine;

public static class Program
{
    public static readonly string[] Scenes =
    {
        "Init", "MainMenu", "Map", "Room", "Carnival", "Shop", "Ach", "Titres", "VideoPlayer",
        "Farm", "Klondike", "Kitchen", "Paddock", "Dragons"
    };

    public static void Main(string[] args)
    {
        int frames = int.MaxValue;
        int at = Array.IndexOf(args, "--frames");
        if (at >= 0 && at + 1 < args.Length) frames = int.Parse(args[at + 1]);

        Player.RegisterScenes(Scenes);
        BuildInitScene();
        Player.Run(frames);
    }

    /// <summary>
    /// The Init scene's objects, built inactive and activated once every reference is set, as a
    /// scene load does.
    /// </summary>
    public static void BuildInitScene()
    {
        var root = new GameObject("Main");
        root.SetActive(false);
        var main = root.AddComponent<Main>();
        Player.SetField(main, "_scenesManager", Filled(root.AddComponent<ScenesManager>()));
        var guiElements = Filled(root.AddComponent<GuiElements>());
        Player.SetField(main, "_guiElements", guiElements);
        ((Component)Field(guiElements, "_vegetables")).gameObject.AddComponent<Animation>();
        // The windows' manager sits on its own child: its iTween.Stop(gameObject) must not stop Main's scene fades.
        var notifications = new GameObject("NotificationManager");
        notifications.transform.parent = root.transform;
        Player.SetField(main, "_notificationManager", Filled(notifications.AddComponent<NotificationManager>()));
        Player.SetField(main, "_soundManager", Filled(root.AddComponent<SoundManager>()));
        Player.SetField(main, "_achManager", Filled(root.AddComponent<AchManager>()));
        var cPieceManager = Filled(root.AddComponent<CollectionPieceManager>());
        Player.SetField(main, "_cPieceManager", cPieceManager);
        ((TextMesh)Field(cPieceManager, "_descriptionMess")).gameObject.AddComponent<TextBounds>();
        root.AddComponent<GameTick>();

        var splash = new GameObject("Splash");
        splash.SetActive(false);
        splash.AddComponent<SpriteRenderer>();
        splash.AddComponent<Animation>().clip = new AnimationClip { name = "Splash", length = 1f };
        splash.AddComponent<SplashManager>().splashes = new[] { new Sprite() };

        root.SetActive(true);
        splash.SetActive(true);
    }

    private static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Gives every empty serialized component field of the component a child object holding that
    /// component, as the scene's hierarchy would, and fills those children the same way.
    /// </summary>
    private static T Filled<T>(T component) where T : Component
    {
        if (component is _AButton2D) component.gameObject.AddComponent<CircleCollider2D>();
        for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                if (!serialized || !typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsAbstract || field.GetValue(component) != null) continue;
                var child = new GameObject(field.Name.TrimStart('_'));
                child.transform.parent = component.transform;
                field.SetValue(component, field.FieldType == typeof(Transform) ? child.transform : Filled(child.AddComponent(field.FieldType)));
            }
        }
        return component;
    }
}
