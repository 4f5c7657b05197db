/*
 * Shows the price of one in-app purchase in a TextMesh, optionally inside a localized sentence,
 * and keeps retrying each frame until a price is found. OnUpdate builds the text and GetCost picks
 * the price. GetCost tries, in order: a dash on the web build, fixed prices in the editor, and the
 * store's localized price. If none of those gives a price, it uses the price cached in
 * Save.CacheIapPrices, then an approximate dollar price, then a localized no-internet message.
 * Successful prices are written back to that cache.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class IapTextRefresh : MonoBehaviour
    {
        /// <summary>
        /// While this is null, OnUpdate does nothing and the text is left as it was.
        /// </summary>
        public IapPurchaser.IapPurchaseType? Iap;
        public string LocalizationKeyTextPrefix = string.Empty;
        /// <summary>
        /// GetCost sets this to true before its lookups and clears it only on its fallback path, so
        /// OnUpdate keeps calling GetCost every frame until a real price turns up.
        /// </summary>
        private bool _priceFound;
        private string _localizedTextPrefix = string.Empty;

        private void Start()
        {
            // Fills the text on the first frame instead of waiting for the first Update.
            _localizedTextPrefix = string.Empty;
            OnUpdate();
        }

        private void Update()
        {
            // Polls every frame; the work stops as soon as _priceFound becomes true.
            OnUpdate();
        }

        private void OnUpdate()
        {
            if (Iap != null && !_priceFound)
            {
                // An empty key leaves the prefix empty, so the text becomes the bare price.
                if (LocalizationKeyTextPrefix != string.Empty)
                {
                    _localizedTextPrefix = Localization.GetLocalizedText(LocalizationKeyTextPrefix);
                }

                // With no prefix the cost is shown alone. Otherwise the placeholder [0] in the
                // localized string is replaced by the cost, so a prefix without [0] shows no price
                // at all.
                if (_localizedTextPrefix == string.Empty)
                {
                    GetComponent<TextMesh>().text = _localizedTextPrefix + GetCost();
                }
                else
                {
                    GetComponent<TextMesh>().text = _localizedTextPrefix.Replace("[0]", GetCost());
                }
            }
        }

        private string GetCost()
        {
            // Set before any lookup, so every successful return below leaves it true; the fallback
            // path further down sets it back to false.
            _priceFound = true;
            var error = false;
            // The web build shows a dash, and because _priceFound stays true it never asks again.
            if (Main.WebBuild())
            {
                return "—";
            }
            // In the editor with a connection, each product listed below returns a fixed price and
            // writes it to the save cache the same way a store price would. A product missing from
            // this list falls through to the store lookup, and without a connection error skips
            // that lookup.
            if (Main.InEditor())
            {
                if (Main.InternetConnectionExists())
                {
                    if (Iap == IapPurchaser.IapPurchaseType.gold100)
                    {
                        var cost = "$99.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold50)
                    {
                        var cost = "$49.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold25)
                    {
                        var cost = "$24.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold10)
                    {
                        var cost = "$9.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold5)
                    {
                        var cost = "$4.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold2)
                    {
                        var cost = "$1.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.gold1)
                    {
                        var cost = "$0.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.spellbook2)
                    {
                        var cost = "$1.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.castleskin_inferno10)
                    {
                        var cost = "$9.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.castleskin_necropolis10)
                    {
                        var cost = "$9.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.castleskin_inferno2)
                    {
                        var cost = "$1.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.castleskin_necropolis2)
                    {
                        var cost = "$1.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                    if (Iap == IapPurchaser.IapPurchaseType.castleskin_twilight2)
                    {
                        var cost = "$1.99";
                        if (Iap != null) Save.CacheIapPrices[(int)Iap.Value] = cost;
                        return cost;
                    }
                }
                else
                {
                    error = true;
                }
            }
            if (!error)
            {
                if (IapPurchaser.IsInitialized())
                {
                    // Products are matched by comparing the store id with the enum member's name,
                    // e.g. gold10 matches a product whose id is "gold10".
                    foreach (var item in IapPurchaser.StoreController.products.all)
                    {
                        if (item.definition.id == Iap.ToString())
                        {
                            var price = item.metadata.localizedPriceString;
                            if (Iap != null) Save.CacheIapPrices[(int) Iap.Value] = price;
                            return price;
                        }
                    }
                }
            }
            // No price was found, so the flag is cleared and the next frame tries again. Meanwhile
            // the last cached price is shown, if one was saved.
            _priceFound = false;
            if (Iap != null)
            {
                if (Save.CacheIapPrices[(int) Iap.Value] != string.Empty)
                {
                    return Save.CacheIapPrices[(int) Iap.Value];
                }
            }
            // With nothing cached, shows an approximate US-dollar price prefixed by ≈ and a thin
            // space (U+2009). Any product not listed gets the localized no-internet message.
            if (Iap == IapPurchaser.IapPurchaseType.gold100) return "≈" + '\u2009' + "$99.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold50) return "≈" + '\u2009' + "$49.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold25) return "≈" + '\u2009' + "$24.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold10) return "≈" + '\u2009' + "$9.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold5) return "≈" + '\u2009' + "$4.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold2) return "≈" + '\u2009' + "$1.99";
            if (Iap == IapPurchaser.IapPurchaseType.gold1) return "≈" + '\u2009' + "$0.99";
            if (Iap == IapPurchaser.IapPurchaseType.spellbook2) return "≈" + '\u2009' + "$1.99";
            if (Iap == IapPurchaser.IapPurchaseType.castleskin_inferno10) return "≈" + '\u2009' + "$9.99";
            if (Iap == IapPurchaser.IapPurchaseType.castleskin_necropolis10) return "≈" + '\u2009' + "$9.99";
            if (Iap == IapPurchaser.IapPurchaseType.castleskin_inferno2) return "≈" + '\u2009' + "$1.99";
            if (Iap == IapPurchaser.IapPurchaseType.castleskin_necropolis2) return "≈" + '\u2009' + "$1.99";
            if (Iap == IapPurchaser.IapPurchaseType.castleskin_twilight2) return "≈" + '\u2009' + "$1.99";
            return Localization.GetLocalizedText("#bank_bank_iap_price_no_internet");
        }
    }
}
