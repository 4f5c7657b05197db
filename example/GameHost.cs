// The device and Unity's part for Wizard Swipe: the screen, the scene objects that the game's code
// expects, frames at 60 per second, and taps, swipes, keys and button presses turned into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameHost
{
    public const int ScreenWidth = 720;
    public const int ScreenHeight = 1280;
    public const float ScreenDpi = 320f;
    public const float FrameTime = 1f / 60f;
    private const int SwipeFrames = 12;

    // Unity's scene: the main camera, Main with its sound source, the music channels, the store and the ads
    public static void Start()
    {
        EngineHost.SetScreen(ScreenWidth, ScreenHeight, ScreenDpi);

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = ScreenHeight / 200f;
        camera.transform.position = new Vector3(0f, 0f, -10f);

        var main = new GameObject("Main");
        main.AddComponent<AudioSource>();
        main.AddComponent<Main>();

        var music = new GameObject("Music");
        for (int i = 0; i < 2; i++)
        {
            var channel = new GameObject(i.ToString());
            channel.AddComponent<AudioSource>();
            channel.transform.SetParent(music.transform);
        }
        music.AddComponent<Music>();

        new GameObject("IAP").AddComponent<IapPurchaser>();
        new GameObject("Unity_Ads").AddComponent<UnityAdsInitializer>();

        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
        {
            EngineHost.RunFrame(FrameTime);
        }
    }

    public static void Wait(float seconds)
    {
        Frames(Mathf.RoundToInt(seconds / FrameTime));
    }

    // x and y are fractions of the screen from its bottom left corner, as Unity's screen coordinates
    public static void Tap(float x, float y)
    {
        Touch(x, y, true);
        Touch(x, y, false);
    }

    // hold: seconds the touch stays at the start before the drag (a held fireball becomes a pyroblast)
    public static void Swipe(float x1, float y1, float x2, float y2, float hold = 0f)
    {
        Touch(x1, y1, true);
        Wait(hold);
        for (int i = 1; i <= SwipeFrames; i++)
        {
            float part = (float) i / SwipeFrames;
            Touch(x1 + (x2 - x1) * part, y1 + (y2 - y1) * part, true);
        }
        Touch(x2, y2, false);
    }

    public static void Key(KeyCode key)
    {
        EngineHost.PressKey(key);
        Frames(1);
    }

    private static GuiSprite _laidButton;

    // The prefab's button is blank here: a button with that action is laid over the whole screen for one tap; then it is
    // put out of reach and kept until the next press, so that what the tap started on it (a coroutine) goes on
    public static void Press(GuiSprite.ButtonActions action, string argument = null)
    {
        if (_laidButton != null)
        {
            Object.Destroy(_laidButton.gameObject);
        }

        var button = new GameObject("Button_" + action).AddComponent<GuiSprite>();
        button.ButtonAction = action;
        button.ColliderXByWidth = 0.5f;
        button.ColliderXSizeByWidth = 1f;
        button.ColliderYByHeight = 0.5f;
        button.ColliderYSizeByHeight = 1f;
        if (argument != null)
        {
            int number;
            Upgrades.UpgradeType upgrade;
            Castle.CastleSkins skin;
            if (int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                button.IntVariable = number;
            else if (Enum.TryParse(argument, out upgrade))
                button.Upgrade = upgrade;
            else if (Enum.TryParse(argument, out skin))
                button.CastleSkin = skin;
            else
                throw new ArgumentException("not a number, an upgrade or a castle skin: " + argument);
        }
        // where prefabs.txt gives the prefab's buttons that action and argument, they lend the laid one what it lacks:
        // the upgrade a tree cell requires, and their blocked state (a tap on blocked buttons does nothing)
        var prefabButtons = Object.FindObjectsOfType<GuiSprite>().Where(sprite => sprite != button && sprite != _laidButton && sprite.ButtonAction == action &&
            sprite.IntVariable == button.IntVariable && sprite.Upgrade == button.Upgrade && sprite.CastleSkin == button.CastleSkin).ToList();
        if (prefabButtons.Count > 0)
        {
            button.UpgradeRequired = prefabButtons[0].UpgradeRequired;
            button.ButtonBlocked = prefabButtons.All(sprite => sprite.ButtonBlocked);
        }

        Frames(1);
        Tap(0.5f, 0.5f);
        button.ColliderXByWidth = -1f;
        _laidButton = button;
    }

    // The texts of every active TextMesh, from the top of the screen down
    public static List<string> ScreenText()
    {
        return Object.FindObjectsOfType<TextMesh>()
            .Where(textMesh => !string.IsNullOrWhiteSpace(textMesh.text))
            .OrderByDescending(textMesh => Math.Round(textMesh.transform.position.y, 2))
            .ThenBy(textMesh => textMesh.transform.position.x)
            .Select(textMesh => textMesh.text.Replace('\n', ' '))
            .ToList();
    }

    private static void Touch(float x, float y, bool pressed)
    {
        EngineHost.SetMouse(new Vector2(x * ScreenWidth, y * ScreenHeight), pressed);
        Frames(1);
    }
}
