// Starts Wizard Swipe on the engine stand-in and plays it from standard input, one command a line:
//   wait SECONDS | tap X Y | swipe X1 Y1 X2 Y2 [HOLD] | key NAME | press ACTION [ARG] | screen
// X and Y are fractions (0..1) of the screen from its bottom left corner. End of input or quitting ends it.
using System;
using System.Globalization;
using Assets.Scripts;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        GameHost.Start();

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;

            Console.WriteLine("> " + line.Trim());
            try
            {
                Run(words);
            }
            catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is IndexOutOfRangeException)
            {
                Console.WriteLine("? " + exception.Message);
            }
        }

        return 0;
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "wait":
                GameHost.Wait(Number(words[1]));
                break;
            case "tap":
                GameHost.Tap(Number(words[1]), Number(words[2]));
                break;
            case "swipe":
                GameHost.Swipe(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), words.Length > 5 ? Number(words[5]) : 0f);
                break;
            case "key":
                GameHost.Key((KeyCode) Enum.Parse(typeof(KeyCode), words[1], true));
                break;
            case "press":
                GameHost.Press((GuiSprite.ButtonActions) Enum.Parse(typeof(GuiSprite.ButtonActions), words[1], true), words.Length > 2 ? words[2] : null);
                break;
            case "screen":
                foreach (var line in GameHost.ScreenLines())
                {
                    Console.WriteLine("  " + line);
                }
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
