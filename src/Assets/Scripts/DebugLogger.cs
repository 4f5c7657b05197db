/*
 * Runs an on-screen debug console for a Unity scene, with all state held in static fields so any
 * code can log without a reference. CreateConsole switches UseConsole on and instantiates the
 * console prefab, whose Start stores its transform and shows the window. Log and LogError put each
 * new message at the top of one shared string, trim it, and redraw the window's TextMesh.
 * CatchCap, Update and ReleaseCap drag the window by its cap, and HideWindow toggles the window
 * and recolours the hide button.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Scripts
{
    public class DebugLogger : MonoBehaviour
    {
        public static bool UseConsole = false;                     //включать и выключать консоль
        private const int LogLinesNumber = 30;                  //позволяет настроить размер окна лога в строчках
        private const int LogMaxLength = 1800;                  //максимальная размер(количество символов в строке), при котором будет удаляться старая информация
        private static string LogText = string.Empty;           //сохранённый текст лога
        /// <summary>
        /// Set only in Start, so the last console instance to start is the one that every static
        /// method writes to.
        /// </summary>
        private static Transform _transform;                    //ссылка на объект

        public static bool CapCatched = false;                  //переменная для движения консоли
        /// <summary>
        /// Tap position minus the window position, both in screen-width units, recorded by CatchCap
        /// so the window keeps its offset under the finger while dragged.
        /// </summary>
        public static Vector2 ShiftFromTap = new Vector2();     //смещение при захвате окна с логом

        private void Start ()
        {
            // Because UseConsole is already true when CreateConsole instantiates the prefab, this
            // Start also shows any text logged before the window existed.
            _transform = transform;        //получить ссылку на консоль из префаба
            RefreshLogWindow();                       //обновить информацию в окне лога
            if (UseConsole)
            {
                _transform.Find("Window").gameObject.SetActive(true);
                _transform.Find("Button_Hide").gameObject.SetActive(true);
            }
        }

        private void Update()
        {
            MovingConsole();
        }

        /// <summary>
        /// вывести собщение в блок отладочной консоли
        /// </summary>
        /// <param name="text">текст сообщения</param>
        public static void ShowText(object text)
        {
            if (UseConsole)
            {
                if (_transform != null)
                {
                    // When the console is off, the text is not shown on this call: the console is
                    // only created, and a later call is needed.
                    _transform.Find("Window").Find("Text").Find("Log").GetComponent<TextMesh>().text = text.ToString();
                }
            }
            else
                CreateConsole();
        }

        /// <summary>
        /// вывести информацию нескольких переменных через пробел в блок отладочной консоли
        /// </summary>
        /// <param name="variables">набор переменных через запятую</param>
        public static void ShowVariables(params object[] variables)
        {
            if (UseConsole)
            {
                if (_transform != null)
                {
                    // Each value is followed by ";  ", so (1, "a") gives "1;  a;  ", and a null
                    // value adds just the separator.
                    string output = variables.Aggregate(string.Empty, (current, variable) => current + (variable + ";  "));
                    _transform.Find("Window").Find("Text").Find("Log").GetComponent<TextMesh>().text = output;
                }
            }
            else
                CreateConsole();
        }

        /// <summary>
        /// двигать консоль
        /// </summary>
        private void MovingConsole()
        {
            if (UseConsole && CapCatched)
            {
                //получить локальные координаты
                float x = Main.MainTapPosition().x / GameScreen.Width() - ShiftFromTap.x;
                // Y is also divided by the screen width, because XByWidth and YByWidth both use
                // width-based units. With a width of 800, a tap at (480,300) and a shift of
                // (0.1,0.075), the window goes to (0.5,0.3).
                float y = Main.MainTapPosition().y / GameScreen.Width() - ShiftFromTap.y;

                //установить текущие координаты
                GetComponent<GuiSpriteParent>().XByWidth = x;
                // The collider is moved with the sprite so the cap can still be grabbed at its new
                // place.
                GetComponent<GuiSpriteParent>().ColliderXByWidth = x;
                GetComponent<GuiSpriteParent>().YByWidth = y;
                GetComponent<GuiSpriteParent>().ColliderYByWidth = y;
            }
        }

        /// <summary>
        /// захватить окно
        /// </summary>
        public static void CatchCap()
        {
            if (UseConsole)
            {
                CapCatched = true;
                // Sets Main.ScrollingNow to false when the drag starts.
                Main.ScrollingNow = false;
                // Reads _transform, so this needs a console that has already started. With a width
                // of 800, a tap at (400,300) and the window at (0.4,0.3), the shift is
                // (0.1,0.075).
                ShiftFromTap = (Main.MainTapPosition() / (float)GameScreen.Width()) - new Vector2(_transform.GetComponent<GuiSpriteParent>().XByWidth, _transform.GetComponent<GuiSpriteParent>().YByWidth);
            }            
        }

        /// <summary>
        /// отпустить окно
        /// </summary>
        public static void ReleaseCap()
        {
            if (UseConsole)
            {
                CapCatched = false;
            }
        }

        /// <summary>
        /// Starts as false, so the first HideWindow call hides the window, and each call after that
        /// flips it again.
        /// </summary>
        private static bool windowHidden = false;

        /// <summary>
        /// спрятать окно
        /// </summary>
        public static void HideWindow()
        {
            if (UseConsole)
            {
                Color colorWhiteBright = new Color(1, 1, 1, 1);
                Color colorWhiteDark = new Color(0.75f, 0.75f, 0.75f, 1);
                Color colorCapLight = new Color(1, 1, 1, 0.5f);
                // The cap colours are the same whites at half alpha, so the hide button fades
                // while the window is hidden.
                Color colorCapDark = new Color(0.75f, 0.75f, 0.75f, 0.5f);


                windowHidden = !windowHidden;

                if (windowHidden)
                {
                    _transform.Find("Window").gameObject.SetActive(false);
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<tk2dSlicedSprite>().color = colorCapDark;
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<GuiSprite>().ButtonColorFocused = colorCapLight;
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = colorCapDark;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<tk2dTiledSprite>().color = colorCapDark;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<GuiSprite>().ButtonColorFocused = colorCapLight;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = colorCapDark;
                    // While the window is hidden, its cap is taken out of Main.GuiButtons. The
                    // else branch registers it again.
                    Main.GuiButtons.Remove(_transform.Find("Window").Find("Cap").gameObject);
                }
                else
                {
                    _transform.Find("Window").gameObject.SetActive(true);
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<tk2dSlicedSprite>().color = colorWhiteDark;
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<GuiSprite>().ButtonColorFocused = colorWhiteBright;
                    _transform.Find("Button_Hide").Find("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = colorWhiteDark;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<tk2dTiledSprite>().color = colorWhiteDark;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<GuiSprite>().ButtonColorFocused = colorWhiteBright;
                    _transform.Find("Button_Hide").Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = colorWhiteDark;
                    GuiSprite.RememberAsButton(_transform.Find("Window").Find("Cap").gameObject);
                }
            }
        }

        /// <summary>
        /// This class only toggles the flag and never reads it.
        /// </summary>
        public static bool LogMode = true;          //включает экран лога

        /// <summary>
        /// сменить режим отображения отладочных сообщений
        /// </summary>
        public static void SwitchMode()
        {
            LogMode = !LogMode;
        }

        /// <summary>
        /// вывести текст в лог
        /// </summary>
        /// <param name="text">текст сообщения</param>
        public static void Log(object text)
        {
            if (UseConsole)
            {
                // "сверху вниз"
                LogText = "> " + text + "\n\n" + LogText;

                // удалить старый текст, если он слишком длинный
                if (LogText.Length > LogMaxLength) LogText = LogText.Remove(LogMaxLength);

                RefreshLogWindow();
            }

            // Messages go to the Unity console in the editor whether or not the on-screen console
            // is on.
            if (Main.InEditor()) Debug.Log(text);
        }

        /// <summary>
        /// вывести ошибку в лог
        /// </summary>
        /// <param name="text">текст сообщения</param>
        public static void LogError(object text)
        {
            if (UseConsole)
            {
                // "сверху вниз"
                LogText = "> ERROR: " + text + "\n\n" + LogText;

                // удалить старый текст, если он слишком длинный
                if (LogText.Length > LogMaxLength) LogText = LogText.Remove(LogMaxLength);

                RefreshLogWindow();
            }

            if (Main.InEditor()) Debug.LogError(text);
        }

        /// <summary>
        /// обновить строчки в логе
        /// </summary>
        private static void RefreshLogWindow()
        {
            if (UseConsole)
            {
                if (_transform != null)
                {
                    // The text is split on '\n' after Localization.AddLineBreaks has processed it
                    // with 55.
                    string LogTextTemp = Localization.AddLineBreaks(LogText, 55);

                    string[] logSplit = LogTextTemp.Split('\n');

                    LogTextTemp = string.Empty;

                    for (int i = 0; i < logSplit.Length; i++)
                    {
                        LogTextTemp += logSplit[i];

                        // A newline is added after each of the first 30 pieces and the loop stops
                        // after piece 30. With 40 pieces, pieces 0 to 30 are kept (31 lines), and
                        // the last one has no newline.
                        if (i < LogLinesNumber)
                        {
                            LogTextTemp += "\n";
                        }
                        else
                        {
                            break;
                        }
                    }

                    _transform.Find("Window").Find("Text").Find("Log").GetComponent<TextMesh>().text = LogTextTemp;
                }
            }
        }

        /// <summary>
        /// создать отладочную консоль
        /// </summary>
        public static void CreateConsole()
        {
            UseConsole = true;
            // The first call loads and spawns the prefab, and its Start sets _transform. Later
            // calls only reactivate the stored object.
            if (_transform == null) Instantiate(Resources.Load("GUI/Debug_Console"));
            else _transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// удалить консоль
        /// </summary>
        public static void RemoveConsole()
        {
            UseConsole = false;
            // The object is only deactivated, so _transform stays set and CreateConsole can show
            // it again. Update does not run while the object is inactive, so dragging stops too.
            if (_transform != null) _transform.gameObject.SetActive(false);
        }
    }
}
