/*
 * Holds every look-dependent value of the castle: it maps each skin to tint colours, a
 * wall-animation name, a lower-case name, an unlock resource, a price and an in-app purchase.
 * Every lookup first swaps Random for CurrentRandomCastleSkin, so all callers see the same
 * concrete skin until RandomizeCastleSkin picks a new one. The Current* wrappers read the chosen
 * skin from Save.CastleSkin as an int and cast it to the enum. The unlock checks combine those
 * tables with Save unlock flags, Save.Gold and Main.ProgressStars to decide whether a skin can be
 * bought or claimed.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class Castle : MonoBehaviour {
        /// <summary>
        /// The integer value of each member indexes Save.CastleSkinsUnlocks and
        /// Save.CastleSkinsRandomBans and is what Save.CastleSkin stores, so reordering members
        /// changes saved data. Random is a selector rather than a look of its own.
        /// </summary>
        public enum CastleSkins {
            Standard,
            Random,
            Swamp,
            Sand,
            Wasteland,
            Inferno,
            Necropolis,
            Twilight,
        }
        
        public const float CastleSkinPreviewRandomizeButtonShiftY = -0.25f;
        
        public static Castle.CastleSkins CastleSkinBeforePreview;
        /// <summary>
        /// The concrete skin used whenever Random is asked for. It stays Standard until
        /// RandomizeCastleSkin assigns another value.
        /// </summary>
        public static Castle.CastleSkins CurrentRandomCastleSkin = Castle.CastleSkins.Standard;
        
        /// <summary>
        /// Resolves Random first and then picks a fixed colour per skin. Necropolis returns the
        /// same light as Standard.
        /// </summary>
        public static UnityEngine.Color LightColor(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            switch (skin) {
                case Castle.CastleSkins.Standard:
                    return new UnityEngine.Color(1f, 0.95f, 0.9f, 1f);
                case Castle.CastleSkins.Swamp:
                    return new UnityEngine.Color(0.95f, 1f, 0.8f, 1f);
                case Castle.CastleSkins.Sand:
                    return new UnityEngine.Color(1f, 0.95f, 0.8f, 1f);
                case Castle.CastleSkins.Wasteland:
                    return new UnityEngine.Color(0.97f, 0.915f, 0.915f, 1f);
                case Castle.CastleSkins.Inferno:
                    return new UnityEngine.Color(1f, 0.72f, 0.55f, 1f);
                case Castle.CastleSkins.Necropolis:
                    return new UnityEngine.Color(1f, 0.95f, 0.9f, 1f);
                case Castle.CastleSkins.Twilight:
                    return new UnityEngine.Color(0.78f, 0.83f, 1f, 1f);
                // Reached for any value without a case, such as an out-of-range int cast in from
                // Save.CastleSkin, and gives opaque black.
                default:
                    return new UnityEngine.Color(0f, 0f, 0f, 1f);
            }
        }
        
        /// <summary>
        /// Same resolve-then-switch pattern as LightColor, for the spell buttons. Necropolis again
        /// shares the Standard values.
        /// </summary>
        public static UnityEngine.Color SpellButtonsColor(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            switch (skin) {
                case Castle.CastleSkins.Standard:
                    return new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1f);
                case Castle.CastleSkins.Swamp:
                    return new UnityEngine.Color(0.825f, 0.85f, 0.65f, 1f);
                case Castle.CastleSkins.Sand:
                    return new UnityEngine.Color(1f, 0.88f, 0.6f, 1f);
                case Castle.CastleSkins.Wasteland:
                    return new UnityEngine.Color(0.91f, 0.74f, 0.74f, 1f);
                case Castle.CastleSkins.Inferno:
                    return new UnityEngine.Color(1f, 0.78f, 0.78f, 1f);
                case Castle.CastleSkins.Necropolis:
                    return new UnityEngine.Color(0.8f, 0.8f, 0.8f, 1f);
                case Castle.CastleSkins.Twilight:
                    return new UnityEngine.Color(0.86f, 0.78f, 1f, 1f);
                default:
                    return new UnityEngine.Color(0f, 0f, 0f, 1f);
            }
        }
        
        /// <summary>
        /// Every skin uses alpha 0.37 here, so locked buttons draw as a see-through dark tint. Only
        /// the default case is opaque.
        /// </summary>
        public static UnityEngine.Color LockedSpellButtonsColor(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            switch (skin) {
                case Castle.CastleSkins.Standard:
                    return new UnityEngine.Color(0.15f, 0.15f, 0.15f, 0.37f);
                case Castle.CastleSkins.Swamp:
                    return new UnityEngine.Color(0.1f, 0.12f, 0.04f, 0.37f);
                case Castle.CastleSkins.Sand:
                    return new UnityEngine.Color(0.3f, 0.25f, 0f, 0.37f);
                case Castle.CastleSkins.Wasteland:
                    return new UnityEngine.Color(0.07f, 0.03f, 0.01f, 0.37f);
                case Castle.CastleSkins.Inferno:
                    return new UnityEngine.Color(0.2f, 0.15f, 0.15f, 0.37f);
                case Castle.CastleSkins.Necropolis:
                    return new UnityEngine.Color(0.15f, 0.15f, 0.15f, 0.37f);
                case Castle.CastleSkins.Twilight:
                    return new UnityEngine.Color(0.25f, 0.2f, 0.3f, 0.37f);
                default:
                    return new UnityEngine.Color(0f, 0f, 0f, 1f);
            }
        }
        
        /// <summary>
        /// The skin cases use the three-argument Color constructor, which sets alpha to 1, so crack
        /// colours are always opaque.
        /// </summary>
        public static UnityEngine.Color WallCracks(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            switch (skin) {
                case Castle.CastleSkins.Standard:
                    return new UnityEngine.Color(0.15f, 0.15f, 0.15f);
                case Castle.CastleSkins.Swamp:
                    return new UnityEngine.Color(0.2f, 0.21f, 0.19f);
                case Castle.CastleSkins.Sand:
                    return new UnityEngine.Color(0.3f, 0.25f, 0f);
                case Castle.CastleSkins.Wasteland:
                    return new UnityEngine.Color(0.18f, 0.14f, 0.14f);
                case Castle.CastleSkins.Inferno:
                    return new UnityEngine.Color(0.225f, 0.21f, 0.2f);
                case Castle.CastleSkins.Necropolis:
                    return new UnityEngine.Color(0.15f, 0.15f, 0.15f);
                case Castle.CastleSkins.Twilight:
                    return new UnityEngine.Color(0.175f, 0.2f, 0.25f);
                default:
                    return new UnityEngine.Color(0f, 0f, 0f, 1f);
            }
        }
        
        /// <summary>
        /// Does nothing unless the saved choice is Random. It looks for an unlocked (flag 1),
        /// unbanned (flag 0) skin other than Random, trying random picks first and then a
        /// deterministic scan.
        /// </summary>
        public static void RandomizeCastleSkin() {
            if ((Save.CastleSkin == (int)Castle.CastleSkins.Random)) {
                Castle.CastleSkins castleSkin = Castle.CastleSkins.Random;
                Castle.CastleSkins currentCastleskin = Castle.CurrentRandomCastleSkin;
                // Caps the random tries: every pass below maxTryings draws one enum value, and the
                // final pass falls back to the scan.
                int maxTryings = (Main.CountEnum<Castle.CastleSkins>() * 3);
                for (int i = 1; (i <= maxTryings); i++) {
                    // A random pick is accepted only if it differs from the current random skin,
                    // so back-to-back sessions change look whenever another open skin is drawn.
                    if ((i < maxTryings)) {
                        castleSkin = Main.RandomEnum<Castle.CastleSkins>();
                        if (((castleSkin != Castle.CastleSkins.Random) 
                                    && ((Save.CastleSkinsUnlocks[((int)(castleSkin))] == 1) 
                                    && ((Save.CastleSkinsRandomBans[((int)(castleSkin))] == 0) 
                                    && (castleSkin != currentCastleskin))))) {
                            break;
                        }
                        continue;
                    }
                    // Final pass: takes the first open skin in enum order. Unlike the random phase
                    // it does not exclude the current skin, so a player with a single open skin
                    // keeps it.
                    bool atLeastoOneOpenSkinFoundExceptRandomTypes = false;
                    for (int j = 0; (j < Main.CountEnum<Castle.CastleSkins>()); j++) {
                        castleSkin = ((Castle.CastleSkins)(j));
                        if (((castleSkin != Castle.CastleSkins.Random) 
                                    && ((Save.CastleSkinsUnlocks[((int)(castleSkin))] == 1) 
                                    && (Save.CastleSkinsRandomBans[((int)(castleSkin))] == 0)))) {
                            atLeastoOneOpenSkinFoundExceptRandomTypes = true;
                            break;
                        }
                    }
                    // When every skin is locked or banned, Standard is used even though its own
                    // flags were not met.
                    if ((atLeastoOneOpenSkinFoundExceptRandomTypes == false)) {
                        castleSkin = Castle.CastleSkins.Standard;
                    }
                    break;
                }
                Castle.CurrentRandomCastleSkin = castleSkin;
            }
        }
        
        /// <summary>
        /// Maps each buyable skin to its currency. Standard and Random give None, meaning nothing
        /// has to be paid.
        /// </summary>
        public static Balance.GameResource ResourceForCastleSkinUnlock(Castle.CastleSkins castleSkin) {
            if ((castleSkin == Castle.CastleSkins.Swamp)) {
                return Balance.GameResource.Stars;
            }
            if ((castleSkin == Castle.CastleSkins.Sand)) {
                return Balance.GameResource.Gold;
            }
            if ((castleSkin == Castle.CastleSkins.Wasteland)) {
                return Balance.GameResource.Gold;
            }
            if ((castleSkin == Castle.CastleSkins.Inferno)) {
                return Balance.GameResource.RealMoney;
            }
            if ((castleSkin == Castle.CastleSkins.Necropolis)) {
                return Balance.GameResource.RealMoney;
            }
            if ((castleSkin == Castle.CastleSkins.Twilight)) {
                return Balance.GameResource.RealMoney;
            }
            return Balance.GameResource.None;
        }
        
        /// <summary>
        /// Only the three RealMoney skins have a store product. Every other skin gets null, so
        /// callers must check HasValue.
        /// </summary>
        public static IapPurchaser.IapPurchaseType? IapForCastleSkin(Castle.CastleSkins skinType) {
            if ((skinType == Castle.CastleSkins.Inferno)) {
                return IapPurchaser.IapPurchaseType.castleskin_inferno2;
            }
            if ((skinType == Castle.CastleSkins.Necropolis)) {
                return IapPurchaser.IapPurchaseType.castleskin_necropolis2;
            }
            if ((skinType == Castle.CastleSkins.Twilight)) {
                return IapPurchaser.IapPurchaseType.castleskin_twilight2;
            }
            return null;
        }
        
        /// <summary>
        /// Amounts are in the unit of ResourceForCastleSkinUnlock: Swamp's 150 is stars, the other
        /// two are gold. Every skin not listed, including the RealMoney ones, costs 0.
        /// </summary>
        public static long PriceForCastleSkinUnlock(Castle.CastleSkins castleSkin) {
            if ((castleSkin == Castle.CastleSkins.Swamp)) {
                return 150;
            }
            if ((castleSkin == Castle.CastleSkins.Wasteland)) {
                return 100000;
            }
            if ((castleSkin == Castle.CastleSkins.Sand)) {
                return 500000;
            }
            return 0;
        }
        
        public static string CurrentCastleName() {
            return Castle.CastleName(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        /// <summary>
        /// Gives the lower-cased enum name of the resolved skin; for example, Random while
        /// CurrentRandomCastleSkin is Twilight gives "twilight".
        /// </summary>
        public static string CastleName(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            return skin.ToString().ToLower();
        }
        
        public static string CurrentCastleWallAnimation() {
            return Castle.CastleWallAnimation(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        /// <summary>
        /// Only Inferno, Necropolis and Twilight have an animation name. Every other resolved skin
        /// yields null, so callers must handle a missing animation.
        /// </summary>
        public static string CastleWallAnimation(Castle.CastleSkins castleSkin) {
            Castle.CastleSkins skin = castleSkin;
            if (skin == Castle.CastleSkins.Random) {
                skin = Castle.CurrentRandomCastleSkin;
            }
            string wallAnimation = null;
            if ((skin == Castle.CastleSkins.Inferno)) {
                wallAnimation = "wall_animation_inferno";
            }
            else {
                if ((skin == Castle.CastleSkins.Necropolis)) {
                    wallAnimation = "wall_animation_necropolis";
                }
                else {
                    if ((skin == Castle.CastleSkins.Twilight)) {
                        wallAnimation = "wall_animation_twilight";
                    }
                }
            }
            return wallAnimation;
        }
        
        /// <summary>
        /// The Current* colour helpers all resolve the skin stored in Save.CastleSkin, so they
        /// change as soon as that int or CurrentRandomCastleSkin changes.
        /// </summary>
        public static UnityEngine.Color CurrentLightColor() {
            return Castle.LightColor(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        public static UnityEngine.Color CurrentSpellButtonsColor() {
            return Castle.SpellButtonsColor(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        public static UnityEngine.Color CurrentLockedSpellButtonsColor() {
            return Castle.LockedSpellButtonsColor(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        public static UnityEngine.Color CurrentWallCracksColor() {
            return Castle.WallCracks(((Castle.CastleSkins)(Save.CastleSkin)));
        }
        
        /// <summary>
        /// Compares Save.Gold with the price whatever the skin's currency. Skins priced 0 pass for
        /// any gold of 0 or more.
        /// </summary>
        public static bool CastleSkinBuyable(Castle.CastleSkins castleSkin) {
            bool skinBuyable = false;
            if ((Save.Gold >= Castle.PriceForCastleSkinUnlock(castleSkin))) {
                skinBuyable = true;
            }
            return skinBuyable;
        }
        
        /// <summary>
        /// Walks every enum index including Random and stops at the first skin SkinAvailableForFree
        /// accepts.
        /// </summary>
        public static bool AtLeastOneSkinAvailableForFree() {
            bool skinFound = false;
            for (int i = 0; (i < Main.CountEnum<Castle.CastleSkins>()); i++) {
                if (Castle.SkinAvailableForFree(((Castle.CastleSkins)(i)))) {
                    skinFound = true;
                    break;
                }
            }
            return skinFound;
        }
        
        /// <summary>
        /// True only for a still-locked skin paid in stars whose price the earned stars already
        /// cover; for example, Swamp with ProgressStars 150 or more and unlock flag 0.
        /// </summary>
        public static bool SkinAvailableForFree(Castle.CastleSkins skinType) {
            if ((((Castle.ResourceForCastleSkinUnlock(skinType) == Balance.GameResource.Stars) 
                        && ((Save.CastleSkinsUnlocks[((int)(skinType))] == 0) 
                        && (Main.ProgressStars >= Castle.PriceForCastleSkinUnlock(skinType)))))) {
                return true;
            }
            return false;
        }
    }
}
