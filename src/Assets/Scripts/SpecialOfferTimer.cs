/*
 * Drives a TextMesh that counts down the spellbook special offer held in Save. Each frame,
 * OnUpdate shows the remaining time, either bare or inside a localized template, until
 * Save.SpellbookOfferEndDate passes. It then flags Bank for a refresh, shows the expiry text and
 * stops updating for good. With TabHighlighting on, ChangeTabTransparency also pulses the alpha of
 * this text and of the sibling objects Spellbook_Pic, Borders and Button on a ten-second cycle.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class SpecialOfferTimer : MonoBehaviour
    {
        /// <summary>
        /// Only IapSpellbook2 is handled; any other value leaves the text as it is.
        /// </summary>
        public Bank.BankElement SpecialOfferType;
        /// <summary>
        /// When empty, the bare timer is shown; otherwise the localized text is shown with [0]
        /// replaced by the timer.
        /// </summary>
        public string TimerTextKey = string.Empty;
        public string TimerExpiresMessageTextKey = string.Empty;
        public bool TabHighlighting;

        private Transform _transform;
        private TextMesh _textMesh;
        /// <summary>
        /// Cleared once the offer expires, so the expiry text is written only once.
        /// </summary>
        private bool _updateText = true;

        private void Start()
        {
            _updateText = true;
            _transform = transform;
            _textMesh = transform.GetComponent<TextMesh>();

            // Runs here once so the text is already set before the first Update.
            OnUpdate();
        }

        private void Update()
        {
            OnUpdate();
        }

        private void OnUpdate()
        {
            if (_updateText)
            {
                switch (SpecialOfferType)
                {
                    case Bank.BankElement.IapSpellbook2:
                        // States other than Offered leave the text untouched and keep the updates
                        // running.
                        if (Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered)
                        {
                            if (Save.SpellbookOfferEndDate > Main.GetCurrentUnixTimeMilliseconds())
                            {
                                if (TabHighlighting)
                                {
                                    ChangeTabTransparency(Save.SpellbookOfferEndDate - Main.GetCurrentUnixTimeMilliseconds());
                                }

                                string time = Main.UnixTimeToTimer(Save.SpellbookOfferEndDate - Main.GetCurrentUnixTimeMilliseconds());
                                if (TimerTextKey == string.Empty)
                                {
                                    _textMesh.text = time;
                                }
                                else
                                {
                                    _textMesh.text = Localization.GetLocalizedText(TimerTextKey).Replace("[0]", time);
                                }
                            }
                            else
                            {
                                if (TabHighlighting)
                                {
                                    // Zero time left makes every pulsed element fully transparent.
                                    ChangeTabTransparency(0);
                                }

                                // Need refresh bank state
                                Bank.RefreshIsNeeded = true;

                                // No update after expired once
                                _updateText = false;
                                // An empty key clears the text instead of showing a message.
                                if (TimerExpiresMessageTextKey == string.Empty)
                                {
                                    _textMesh.text = string.Empty;
                                }
                                else
                                {
                                    _textMesh.text = Localization.GetLocalizedText(TimerExpiresMessageTextKey);
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the time left within a 10000 ms cycle to an alpha: from 0 to 1000 ms it rises from
        /// 0 to 1, from 1000 to 4000 it stays 1, from 4000 to 5000 it falls to 0, and from 5000 to
        /// 10000 it stays 0. Because the time left shrinks, on screen the elements stay hidden for
        /// 5 s, fade in over 1 s, stay visible for 3 s and fade out over 1 s.
        /// </summary>
        private void ChangeTabTransparency(long timeLeft)
        {
            long[] timeTable = {1, 4, 5, 10};
            for (int i = 0; i < timeTable.Length; i++)
            {
                timeTable[i] *= 1000; // Milliseconds
            }

            float transparency = 0f;

            // Example: 123450 ms left gives 3450, which is fully opaque; 4500 gives 1 - 500/1000 =
            // 0.5.
            long timeInCircle = timeLeft%timeTable[3];
            if (timeInCircle < timeTable[0])
            {
                transparency = (float)timeInCircle / timeTable[0];
            }
            else if (timeInCircle < timeTable[1])
            {
                transparency = 1f;
            }
            else if (timeInCircle < timeTable[2])
            {
                transparency = 1f - (float)(timeInCircle-timeTable[1])/(timeTable[2]-timeTable[1]);
            }
            else
            {
                transparency = 0f;
            }

            Color color;
            //--------------------------------------
            // Text color
            color = _transform.GetComponent<GuiSprite>().ButtonColorTabSelected;
            // The text keeps its tab-selected color, but its alpha is scaled rather than replaced.
            _textMesh.color = new Color(color.r, color.g, color.b, color.a * transparency);

            //--------------------------------------
            // Elements color
            // Spellbook_Pic
            _transform.parent.Find("Spellbook_Pic").GetComponent<GuiSprite>().ButtonColorUnfocused.a = transparency;
            // All three GuiSprite state colors get the same alpha, so every state color carries
            // the pulse.
            _transform.parent.Find("Spellbook_Pic").GetComponent<GuiSprite>().ButtonColorFocused.a = transparency;
            _transform.parent.Find("Spellbook_Pic").GetComponent<GuiSprite>().ButtonColorTabSelected.a = transparency;
            // The sprite color is read and then reassigned whole, because a Color returned by a
            // property is a copy whose fields cannot be set in place.
            color = _transform.parent.Find("Spellbook_Pic").GetComponent<tk2dSprite>().color;
            _transform.parent.Find("Spellbook_Pic").GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, transparency);

            // Borders
            _transform.parent.Find("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused.a = transparency;
            _transform.parent.Find("Borders").GetComponent<GuiSprite>().ButtonColorFocused.a = transparency;
            _transform.parent.Find("Borders").GetComponent<GuiSprite>().ButtonColorTabSelected.a = transparency;
            color = _transform.parent.Find("Borders").GetComponent<tk2dSlicedSprite>().color;
            _transform.parent.Find("Borders").GetComponent<tk2dSlicedSprite>().color = new Color(color.r, color.g, color.b, transparency);

            // Button
            _transform.parent.Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused.a = transparency;
            _transform.parent.Find("Button").GetComponent<GuiSprite>().ButtonColorFocused.a = transparency;
            _transform.parent.Find("Button").GetComponent<GuiSprite>().ButtonColorTabSelected.a = transparency;
            color = _transform.parent.Find("Button").GetComponent<tk2dTiledSprite>().color;
            _transform.parent.Find("Button").GetComponent<tk2dTiledSprite>().color = new Color(color.r, color.g, color.b, transparency);
        }
    }
}
