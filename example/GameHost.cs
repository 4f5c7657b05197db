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

    // Taps the game's own button with that action (and ARG: its IntVariable, Upgrade or CastleSkin), as if it lay above
    // the others over the whole screen. Where the game has buttons with that action but none with that argument, nothing
    // is pressed. Where it has none (their prefab is blank here), a button with that action is laid over the screen for
    // one tap; then it is put out of reach and kept until the next press, so that what the tap started on it goes on
    public static void Press(GuiSprite.ButtonActions action, string argument = null)
    {
        var previous = _laidButton;
        if (previous != null)
        {
            Object.Destroy(previous.gameObject);
            _laidButton = null;
        }

        int number = 0;
        var upgrade = Upgrades.UpgradeType.None;
        var skin = default(Castle.CastleSkins);
        if (argument != null && !int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) &&
            !Enum.TryParse(argument, out upgrade) && !Enum.TryParse(argument, out skin))
        {
            throw new ArgumentException("not a number, an upgrade or a castle skin: " + argument);
        }

        var buttons = Object.FindObjectsOfType<GuiSprite>().Where(sprite => sprite != previous && sprite.ButtonAction == action && Main.GuiButtons.Contains(sprite.gameObject)).ToList();
        var button = buttons.Where(sprite => argument == null || (sprite.IntVariable == number && sprite.Upgrade == upgrade && sprite.CastleSkin == skin))
            .OrderBy(sprite => !sprite.ButtonEnabled()).FirstOrDefault();
        if (button == null && buttons.Count > 0)
        {
            throw new ArgumentException("no " + action + " " + argument + " button on the screen: nothing pressed");
        }
        if (button == null)
        {
            button = new GameObject("Button_" + action).AddComponent<GuiSprite>();
            button.ButtonAction = action;
            button.IntVariable = number;
            button.Upgrade = upgrade;
            button.CastleSkin = skin;
            _laidButton = button;
            Frames(1);
        }

        // for the tap, the button goes first among the game's buttons, its collider over the whole screen
        float width = button.ColliderXSizeByWidth, height = button.ColliderYSizeByHeight;
        int place = Main.GuiButtons.IndexOf(button.gameObject);
        Main.GuiButtons.RemoveAt(place);
        Main.GuiButtons.Insert(0, button.gameObject);
        button.ColliderXSizeByWidth = button.ColliderYSizeByHeight = 1000f;
        Tap(0.5f, 0.5f);
        button.ColliderXSizeByWidth = width;
        button.ColliderYSizeByHeight = height;
        if (Main.GuiButtons.IndexOf(button.gameObject) == 0)
        {
            Main.GuiButtons.RemoveAt(0);
            Main.GuiButtons.Insert(Math.Min(place, Main.GuiButtons.Count), button.gameObject);
        }
        if (button == _laidButton)
        {
            button.ColliderXByWidth = -1000f;
        }
    }

    // What a player sees: the game's state (with the main menu's tab), the texts, and each monster with its health and
    // where it stands, in the fractions of the screen that Tap and Swipe take
    public static List<string> ScreenLines()
    {
        var lines = new List<string> {Main.GameState == Main.GameStates.MainMenu ? Main.GameState + " " + Main.MainMenuTab : Main.GameState.ToString()};
        lines.AddRange(ScreenText());
        foreach (var monsterObject in Main.Monsters.OrderByDescending(monsterObject => monsterObject.transform.position.y))
        {
            var monster = monsterObject.GetComponent<Monster>();
            Vector3 position = Camera.main.WorldToScreenPoint(monsterObject.transform.position);
            lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1}/{2} at {3:0.00} {4:0.00}", monster.MonsterType,
                Mathf.CeilToInt(monster.Health), Mathf.RoundToInt(monster.MaxHealth), position.x / ScreenWidth, position.y / ScreenHeight));
        }
        return lines;
    }

    // The texts of every active TextMesh that is not faded out, from the top of the screen down
    public static List<string> ScreenText()
    {
        return Object.FindObjectsOfType<TextMesh>()
            .Where(textMesh => textMesh.color.a > 0f && !string.IsNullOrWhiteSpace(textMesh.text))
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
