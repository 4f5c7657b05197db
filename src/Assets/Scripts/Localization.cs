/*
 * Looks up display text in a tab-separated resource that is loaded once into a static grid. Row 0
 * of the grid holds the column titles. A "#key" is matched in the column titled "key", and the
 * text is taken from the column named after the current Save.Locale language. LoadLocalizationKeys
 * must run before any lookup, because _keys stays null until then. Components with LocalizeOnAwake
 * treat their own TextMesh text as the key and replace it with the looked-up text, wrapped to
 * MaxLength. The class also formats numbers with group separators and picks a default language
 * from the system settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts
{
    public class Localization : MonoBehaviour
    {
        /// <summary>
        /// Each name is compared with the column titles and with Android language codes.
        /// Save.Locale is cast to this enum, so the order matters: 0 is en and 5 is pt.
        /// </summary>
        public enum Languages
        {
            en,
            ru,
            de,
            fr,
            es,
            pt
        }

        private const string KeyColumnText = "key";
        private const string DebugTextEmptyKey = "NO_KEY_DEFINED";
        private const string DebugTextNotKey = "NOT_A_KEY: ";

        /// <summary>
        /// Row 0 holds the column titles and each later row holds one entry.
        /// </summary>
        private static string[,] _keys;

        public bool LocalizeOnAwake;
        public int MaxLength;

        private void Awake()
        {
            if(LocalizeOnAwake) LocalizeKey();
        }

        /// <summary>
        /// The current text is treated as the key. Calling this a second time looks up the already
        /// localized text, which gets the NOT_A_KEY prefix unless it starts with '#'.
        /// </summary>
        public void LocalizeKey()
        {
            GetComponent<TextMesh>().text = AddLineBreaks(GetLocalizedText(GetComponent<TextMesh>().text), MaxLength);
        }

        public static void LoadLocalizationKeys()
        {
            var file = (TextAsset)Resources.Load("localization_keys", typeof(TextAsset));
            string fileContent = file.text;
            // Quotes are stripped, and each row must end with a tab, a caret and a line break.
            // Rows are then split on '^' and cells on tabs.
            fileContent = fileContent.Replace("\"", string.Empty);
            fileContent = fileContent.Replace("\t^\r\n", "^").Replace("\t^\r", "^").Replace("\t^\n", "^");
            var lines = fileContent.Split(new[] {'^'});

            for (int q = 0; q < lines.Length; q++)
            {
                var columns = lines[q].Split(new[] { '\t' });
                // The grid is sized by the column count of the first row. Extra cells in later
                // rows throw an index exception that the empty catch discards, so they are
                // dropped, and shorter rows leave null cells.
                if (q == 0)
                    _keys = new string[lines.Length, columns.Length];
                for (int w = 0; w < columns.Length; w++)
                    try
                    {
                        _keys[q, w] = columns[w];
                    }
                    catch
                    {
                    }
            }
        }

        public static string GetLocalizedText(string keyName)
        {
            string localizedText = keyName;

            if (keyName != string.Empty)
            {
                // Only text starting with '#' is looked up. Other text gets the NOT_A_KEY prefix,
                // and empty text becomes NO_KEY_DEFINED.
                if (keyName.ToCharArray()[0] == '#')
                {
                    int keyColumn = 0;
                    int localeColumn = 0;
                    bool isFound = false;
                    for (int i = 0; i < _keys.GetLength(1); i++)
                    {
                        if (_keys[0, i] == KeyColumnText)
                        {
                            keyColumn = i;
                            isFound = true;
                            break;
                        }
                    }

                    // When a title is not found, the error is logged and the search goes on with
                    // column 0.
                    if (!isFound)
                    {
                        DebugLogger.Log("Localization error! Column with title \"key\" not found!");
                    }

                    isFound = false;

                    for (int i = 0; i < _keys.GetLength(1); i++)
                    {
                        if (_keys[0, i] == ((Languages)Save.Locale).ToString())
                        {
                            localeColumn = i;
                            isFound = true;
                            break;
                        }
                    }

                    if (!isFound)
                    {
                        DebugLogger.Log("Localization error! Column with title \"" + ((Languages)Save.Locale).ToString() + "\" not found!");
                    }

                    bool wasKeyFound = false;

                    for (int i = 0; i < _keys.GetLength(0); i++)
                    {
                        if ("#" + _keys[i, keyColumn] == keyName)
                        {
                            localizedText = _keys[i, localeColumn];
                            wasKeyFound = true;
                            break;

                        }
                    }

                    // When the key is missing, the result stays the key itself, including its '#'.
                    if (!wasKeyFound) DebugLogger.Log("Localization error! There is no key \"" + keyName + "\"!");
                }
                else
                {
                    localizedText = DebugTextNotKey + localizedText;
                }
            }
            else
            {
                localizedText = DebugTextEmptyKey;
            }

            // A space before ; ! ? or : becomes a narrow no-break space (U+202F), so the mark
            // cannot wrap away from its word. This applies to the debug strings too.
            localizedText = localizedText.Replace(" ;", '\u202F' + ";")
                                         .Replace(" !", '\u202F' + "!")
                                         .Replace(" ?", '\u202F' + "?")
                                         .Replace(" :", '\u202F' + ":");

            return localizedText;
        }

        /// <summary>
        /// Greedy word wrap. Each word counts its length plus one for a space, and once the running
        /// count passes maxLength a line break goes before that word and the count restarts at the
        /// word's length. Example with maxLength 10 and "hello big world": 6, then 10, then 16,
        /// giving "hello big\nworld". A first word longer than maxLength gets a line break in front
        /// of it.
        /// </summary>
        public static string AddLineBreaks(string text, int maxLength)
        {
            string result = string.Empty;

            if (maxLength <= 0)
                result = text;
            else
            {
                // A space is added after each hyphen so a line can break there; the line below
                // removes it again.
                string textParsed = text.Replace("-", "- ");
                var lines = textParsed.Split('\n');

                for (int q = 0; q < lines.Length; q++)
                {
                    var length = 0;
                    var words = lines[q].Split(' ');

                    for (int w = 0; w < words.Length; w++)
                    {
                        var letters = words[w].ToCharArray();
                        length += letters.Length + 1;

                        if (length > maxLength)
                        {
                            result = result + "\n" + words[w];
                            length = letters.Length;
                        }
                        else
                        {
                            result += words[w];
                        }

                        if (w < words.Length - 1) result += " ";
                    }

                    if (q < lines.Length - 1)
                        result += "\n";
                }

                result = result.Replace("- ", "-");
            }

            // Removes the space left before each inserted break; this also runs when wrapping is
            // off.
            result = result.Replace(" \n", "\n");

            return result;
        }

        public static string GetSeparatedNumber(int number, bool shortThousands = true)
        {
            return GetSeparatedNumberLong(number, shortThousands);
        }

        public static string GetSeparatedNumberLong(long number, bool shortThousands = true)
        {
            string result = "0";

            if (number != 0)
            {
                // Cloned because the invariant culture's format info is read-only.
                var nfi = (NumberFormatInfo)(CultureInfo.InvariantCulture.NumberFormat.Clone());

                if(Main.WebBuild() == false)
                {
                    // Thin space (U+2009) as the group separator outside web builds, a plain space
                    // in web builds.
                    nfi.NumberGroupSeparator = '\u2009'.ToString();
                } else
                {
                    nfi.NumberGroupSeparator = " ";
                }

                // Zero is handled by the "0" default above, because the "#,#" format turns 0 into
                // an empty string.
                result = number.ToString("#,#", nfi);

                // Drops the last three characters and appends "K". Example: 1234567 becomes "1 234
                // 567" and then "1 234 K", with the separator kept before K. Negative numbers are
                // never shortened.
                if (shortThousands && number >= 1000000)
                {
                    result = result.Remove(result.Length - 3) + "K";
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the name of Application.systemLanguage to a language and defaults to en. When the
        /// system reports "Unknown", the default java.util.Locale language code is read through the
        /// Android bridge and matched against the enum names. Any exception there is logged and en
        /// is kept.
        /// </summary>
        public static Languages GetCurrentLocale()
        {
            Languages result = Languages.en;
            if (Application.systemLanguage.ToString() == "Russian")
            {
                result = Languages.ru;
            }
            else if (Application.systemLanguage.ToString() == "English")
            {
                result = Languages.en;
            }
            else if (Application.systemLanguage.ToString() == "German")
            {
                result = Languages.de;
            }
            else if (Application.systemLanguage.ToString() == "French")
            {
                result = Languages.fr;
            }
            else if (Application.systemLanguage.ToString() == "Spanish")
            {
                result = Languages.es;
            }
            else if (Application.systemLanguage.ToString() == "Portuguese")
            {
                result = Languages.pt;
            }
            else if (Application.systemLanguage.ToString() == "Unknown")
            {
                try
                {
                    var javaClass = new AndroidJavaClass("java/util/Locale");
                    var localeObject = javaClass.CallStatic<AndroidJavaObject>("getDefault");
                    var deviceLocale = localeObject.Call<string>("getLanguage");
                    foreach (var language in Enum.GetValues(typeof(Languages)))
                    {
                        if (deviceLocale == language.ToString())
                        {
                            result = (Languages) language;
                            break;
                        }
                    }
                }
                catch
                {
                    DebugLogger.Log("Error reading locale.");
                }
            }
            return result;
        }
    }
}
