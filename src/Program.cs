// The start: does the engine's part for the first scene ("Init") and no more. It creates the scene's
// persistent objects (Main with the managers it serializes, GameTick, the splash), sets the serialized
// references their Awake/Start/Update read, registers the scene names and runs the frame loop until
// Application.Quit or the frame count given with --frames.
using System;
using System.Reflection;
using Assets.Scripts.Common.Unity.Utils;
using Assets.Scripts.Tavern;
using Tavern.Core.HighlightingSystem.Cursors;
using Tavern.Core.HighlightingSystem.View2D;
using TavernGame;
using TavernGame.Notifications;
using TavernGame.Scenes;
using TavernGame.Scenes.GuiElements;
using TavernGame.SystemManagers;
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
        // The tutorial's shop step finds the shop button by its name in the scene.
        ((Component)Field(guiElements, "_shopBtn")).name = "ShopBtn";
        ((Component)Field(guiElements, "_vegetables")).gameObject.AddComponent<Animation>();
        ((TextMesh)Field(Field(guiElements, "_stars"), "_textMesh")).text = "0";
        var wardrobeCount = ((TextMesh)Field(Field(guiElements, "_wardrobeBtn"), "_textCount")).transform;
        new GameObject("shadow").AddComponent<TextMesh>().transform.parent = wardrobeCount;
        // The managers that tween or move their own object stand on children of Main.
        Player.SetField(main, "_notificationManager", Filled(Part<NotificationManager>(root)));
        Player.SetField(main, "_soundManager", Filled(Part<SoundManager>(root)));
        var achManager = Filled(Part<AchManager>(root));
        Player.SetField(main, "_achManager", achManager);
        ((TextMesh)Field(achManager, "_description")).gameObject.AddComponent<TextBounds>();
        ((TextMesh)Field(achManager, "_achTitle")).gameObject.AddComponent<TextBounds>();
        var achIcons = new System.Collections.Generic.List<GameObject>();
        for (int i = 0; i < 15; i++) achIcons.Add(new GameObject("Ach" + (i + 1)));
        achIcons.ForEach(icon => icon.transform.parent = achManager.transform);
        Player.SetField(achManager, "_achList", achIcons);
        var cPieceManager = Filled(Part<CollectionPieceManager>(root));
        Player.SetField(main, "_cPieceManager", cPieceManager);
        ((TextMesh)Field(cPieceManager, "_descriptionMess")).gameObject.AddComponent<TextBounds>();
        // The game's cursor: one pointer object per CursorType and the label beside it.
        var cursors = Part<CursorManager>(root);
        Player.SetField(cursors, "_labelManager", cursors.gameObject.AddComponent<LabelManager>());
        var entry = typeof(CursorManager).GetNestedType("CursorCollection", BindingFlags.NonPublic);
        var pointers = (System.Collections.IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(entry));
        foreach (CursorType type in Enum.GetValues(typeof(CursorType)))
        {
            object item = Activator.CreateInstance(entry);
            entry.GetField("CursorType").SetValue(item, type);
            var pointer = new GameObject(type.ToString());
            pointer.transform.parent = cursors.transform;
            pointer.AddComponent<SpriteRenderer>();
            pointer.SetActive(false);
            entry.GetField("CursorGameObject").SetValue(item, pointer);
            pointers.Add(item);
        }
        Player.SetField(cursors, "_cursorsList", pointers);
        root.AddComponent<GameTick>();
        root.AddComponent<FullScreenManager>();
        root.AddComponent<ExitManager>();

        var splash = new GameObject("Splash");
        splash.SetActive(false);
        splash.AddComponent<SpriteRenderer>();
        splash.AddComponent<Animation>().clip = new AnimationClip { name = "Splash", length = 1f };
        splash.AddComponent<SplashManager>().splashes = new[] { new Sprite() };

        root.SetActive(true);
        splash.SetActive(true);
    }

    private static T Part<T>(GameObject root) where T : Component
    {
        var part = new GameObject(typeof(T).Name);
        part.transform.parent = root.transform;
        return part.AddComponent<T>();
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
