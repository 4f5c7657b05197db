/*
 * Drives one reusable node on the scrolling level map. Its LevelShift picks which slot of the node
 * pool it fills. GetLevelNumber converts the GuiScroll scroll position into the level this node
 * should show. SetOtherLevel then rebuilds the node for that level: its position, sprite, number
 * or wall requirements, the new-level highlight, and whether it is registered as a button. Awake
 * caches the child objects. Start shows the first level. Update only recomputes when the scroll
 * has moved, and only rebuilds when the level has actually changed.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class GuiLevel : MonoBehaviour
    {
        // VARIABLES

        // LevelShift can be from 0 to 6
        public int LevelShift;
        /// <summary>
        /// Level index counted from 0. SetOtherLevel also copies it into the GameObject name.
        /// </summary>
        public int Level;

        // temp - to make quieries faster
        private Transform _transform;
        /// <summary>
        /// The children are looked up by name in Awake, so the names "Sprite", "Requirements",
        /// "Number", "Highlight" and "New_Level_Text" must exist in the prefab.
        /// </summary>
        private Transform _sprite;
        private Transform _requirements;
        private GameObject _number;
        private GameObject _highlight;
        private GameObject _newLevelText;
        // scripts
        private GuiSpriteParent _scriptGuiSpriteParent;

        // for gui optimization
        private Vector2 _lastScrollingPosition;
        // FINISH

        // BASE METHODS

        private void Awake()
        {
            _transform = base.transform;
            _sprite = _transform.Find("Sprite");
            _requirements = _transform.Find("Requirements");
            _number = _transform.Find("Number").gameObject;
            _highlight = _transform.Find("Highlight").gameObject;
            _newLevelText = _transform.Find("New_Level_Text").gameObject;
            _scriptGuiSpriteParent = base.GetComponent<GuiSpriteParent>();
            // Starting from the current scroll position means the first Update does not count as a
            // scroll.
            _lastScrollingPosition = Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition;
        }

        private void Start()
        {
            Level = GetLevelNumber();
            SetOtherLevel();
        }

        // optimization: redraw only when the shown level changes
        private void Update()
        {
            // Recomputing the level only after the scroll moves avoids the arithmetic while the
            // map is still. Even then, SetOtherLevel runs only when the level number changes.
            Vector2 newScrollingPosition = Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition;
            if (_lastScrollingPosition != newScrollingPosition)
            {
                int newLevel = GetLevelNumber();
                if (Level != newLevel)
                {
                    Level = newLevel;
                    SetOtherLevel();
                }
            }
            _lastScrollingPosition = newScrollingPosition;
        }

        public void SetOtherLevel()
        {
            // The old action is kept so button registration below changes only when the action
            // switches between None and clickable.
            GuiSprite.ButtonActions oldButtonAction = _sprite.GetComponent<GuiSprite>().ButtonAction;
            GuiSprite.ButtonActions newButtonAction = oldButtonAction;

            _transform.name = Level.ToString();

            // The sprite and its collider get the same coordinates, so the clickable area moves
            // with the node.
            _scriptGuiSpriteParent.YByWidth = GetY();
            _scriptGuiSpriteParent.ColliderYByWidth = GetY();
            _scriptGuiSpriteParent.XByWidth = GetX();
            _scriptGuiSpriteParent.ColliderXByWidth = GetX();

            // A level is unlocked when Level <= UnlockedLevels - 1. Example: with UnlockedLevels
            // 5, levels 0 to 4 read their progress from Save.LevelProgress.
            int currentLevelProgress = 0; // only 0 for locked levels
            if (Level <= Save.UnlockedLevels - 1)
            {
                currentLevelProgress = Save.LevelProgress[Level];
            }
            // The button carries the level index by default. Walls below overwrite it with -1, and
            // the tutorial level writes 0.
            _sprite.GetComponent<GuiSprite>().IntVariable = Level;
            _requirements.gameObject.SetActive(false);

            // Only the newest unlocked level gets the highlight and the new-level text.
            if (Level == Save.UnlockedLevels - 1)
            {
                // The first level of any world except world 0 is a wall, so it gets the lock
                // highlight, with the text placed on the negative side.
                if (Level % LevelMap.LevelsInWorldCount == 0 && Level != 0)
                {
                    _highlight.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    _newLevelText.GetComponent<GuiSprite>().XByWidth = - Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    _highlight.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_highlight_lock");
                    _newLevelText.GetComponent<TextMesh>().text = Localization.GetLocalizedText("#new_lock_on_map");
                }
                else
                {
                    // Worlds alternate mirroring by parity: even worlds keep scale 1 and text on
                    // the negative X side, odd worlds flip both.
                    if ((Level / LevelMap.LevelsInWorldCount) % 2 == 0)
                    {
                        _highlight.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                        _newLevelText.GetComponent<GuiSprite>().XByWidth = -Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    }
                    else
                    {
                        _highlight.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                        _newLevelText.GetComponent<GuiSprite>().XByWidth = Mathf.Abs(_newLevelText.GetComponent<GuiSprite>().XByWidth);
                    }
                    _highlight.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_highlight");
                    _newLevelText.GetComponent<TextMesh>().text = Localization.GetLocalizedText("#new_level_on_map");
                }
                
                _highlight.SetActive(true);
                // GuiResize runs after SetActive so the newly shown objects are sized for the
                // current screen.
                _highlight.GetComponent<GuiSprite>().GuiResize();
                _newLevelText.SetActive(true);
                _newLevelText.GetComponent<GuiSprite>().GuiResize();
            }
            else
            {
                _highlight.SetActive(false);
                _newLevelText.SetActive(false);
            }

            // Every level whose index is a multiple of LevelsInWorldCount is a wall or the
            // tutorial level, not a numbered stage.
            if (Level % LevelMap.LevelsInWorldCount == 0)
            {
                // walls instead simple levels
                _number.SetActive(false); // dont show level number
                
                if (Level != 0)
                {
                    _sprite.GetComponent<GuiSprite>().IntVariable = -1;
                    // Any progress on a wall means it has been broken, so it shows the broken
                    // sprite and stops being a button.
                    if (currentLevelProgress > 0)
                    {
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_broken_wall");
                        newButtonAction = GuiSprite.ButtonActions.None;
                    }
                    else
                    {
                        // Requirements come from Balance by level. Numbers turn red when the
                        // player has fewer stars or less gold than needed, and grey otherwise.
                        int requirementStars = Balance.WallProgressRequirements(Level);
                        int requirementGold = Balance.WallGoldRequirements(Level);

                        // A reached wall is clickable and drawn at full brightness.
                        if (Level <= Save.UnlockedLevels - 1)
                        {
                            newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;
                            _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_wall");

                            if (Main.ProgressStars < requirementStars)
                            {
                                _requirements.Find("Stars").Find("Number").GetComponent<TextMesh>().color = new Color(0.85f, 0.0f, 0.0f, 1.0f);
                            }
                            else
                            {
                                _requirements.Find("Stars").Find("Number").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                            }
                            _requirements.Find("Stars").Find("Icon").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                            if (Save.Gold < requirementGold)
                            {
                                _requirements.Find("Gold").Find("Number").GetComponent<TextMesh>().color = new Color(0.85f, 0.0f, 0.0f, 1.0f);
                            }
                            else
                            {
                                _requirements.Find("Gold").Find("Number").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                            }
                            _requirements.Find("Gold").Find("Icon").GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

                            _requirements.Find("Or").GetComponent<TextMesh>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
                        }
                        else
                        {
                            // An unreached wall uses half-brightness versions of the same colours
                            // (0.425 against 0.85, 0.25 against 0.5) and is not a button.
                            newButtonAction = GuiSprite.ButtonActions.None;
                            _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_wall_locked");

                            if (Main.ProgressStars < requirementStars)
                            {
                                _requirements.Find("Stars").Find("Number").GetComponent<TextMesh>().color = new Color(0.425f, 0.0f, 0.0f, 1.0f);
                            }
                            else
                            {
                                _requirements.Find("Stars").Find("Number").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
                            }
                            _requirements.Find("Stars").Find("Icon").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                            if (Save.Gold < requirementGold)
                            {
                                _requirements.Find("Gold").Find("Number").GetComponent<TextMesh>().color = new Color(0.425f, 0.0f, 0.0f, 1.0f);
                            }
                            else
                            {
                                _requirements.Find("Gold").Find("Number").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
                            }
                            _requirements.Find("Gold").Find("Icon").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                            _requirements.Find("Or").GetComponent<TextMesh>().color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
                        }

                        // The requirement texts are set around the resize calls. Gold is formatted
                        // by Localization.GetSeparatedNumber.
                        _requirements.Find("Stars").Find("Number").GetComponent<TextMesh>().text = requirementStars.ToString();
                        _requirements.gameObject.SetActive(true);
                        _requirements.Find("Stars").Find("Number").GetComponent<GuiSprite>().GuiResize();
                        _requirements.Find("Stars").Find("Icon").GetComponent<GuiSprite>().GuiResize();
                        _requirements.Find("Gold").Find("Number").GetComponent<GuiSprite>().GuiResize();
                        _requirements.Find("Gold").Find("Icon").GetComponent<GuiSprite>().GuiResize();
                        _requirements.Find("Or").GetComponent<GuiSprite>().GuiResize();
                        _requirements.Find("Gold").Find("Number").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(requirementGold, true);
                    }
                }
                else // 0 - is first tutorial level
                {
                    _sprite.GetComponent<GuiSprite>().IntVariable = 0;

                    // Level 0 shows one of two tutorial sprites depending on whether it has any
                    // saved progress. It stays clickable in both cases.
                    if (Save.LevelProgress[0] != 0)
                    {
                        //fireball and forzen creep tutorial
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_tutorial_1");
                    }
                    else
                    {
                        // or press play sprite
                        _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_tutorial_0");
                    }

                    newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;
                }
            }
            // simple levels
            else
            {
                // World counts from 1 and stage from 1, because stage 0 is the wall. Example: with
                // 10 levels per world, level 23 shows "3-3".
                int world = Level / LevelMap.LevelsInWorldCount + 1;
                int stage = Level % LevelMap.LevelsInWorldCount;
                _number.GetComponent<TextMesh>().text = world + "-" + stage;
                _number.SetActive(true);
            }

            if (Level % LevelMap.LevelsInWorldCount != 0)
            {
                if (Level <= Save.UnlockedLevels - 1)
                {
                    newButtonAction = GuiSprite.ButtonActions.SelectLevelOnMap;
                    // The sprite name ends in the star count derived from the saved progress.
                    _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_complete_" + Main.GetStarsCountFromProgress(currentLevelProgress));
                }
                else
                {
                    newButtonAction = GuiSprite.ButtonActions.None;
                    _sprite.GetComponent<tk2dSprite>().SetSprite("level_on_map_ground_locked");
                }
            }

            // Leaving the clickable state removes the sprite from Main.GuiButtons, and entering it
            // registers the sprite through GuiSprite.RememberAsButton. In both cases the colour is
            // reset to the unfocused colour.
            _sprite.GetComponent<GuiSprite>().ButtonAction = newButtonAction;
            if (newButtonAction != oldButtonAction)
            {
                if (newButtonAction == GuiSprite.ButtonActions.None)
                {
                    Main.GuiButtons.Remove(_sprite.gameObject);
                    _sprite.GetComponent<tk2dSprite>().color = _sprite.GetComponent<GuiSprite>().ButtonColorUnfocused;
                }
                else if (newButtonAction != GuiSprite.ButtonActions.None)
                {
                    GuiSprite.RememberAsButton(_sprite.gameObject);
                    _sprite.GetComponent<tk2dSprite>().color = _sprite.GetComponent<GuiSprite>().ButtonColorUnfocused;
                }
            }
        }

        // CUSTOM METHODS

        private int GetLevelNumber()
        {
            // Keeps the multiple of ReusableLevelsCount at or below the scrolled level and adds
            // LevelShift, adding one more pool length when the shift is below the remainder.
            // Example with 7 nodes at scrolled level 16 (remainder 2): shift 5 gives 19, and shift
            // 1 gives 22. The seven nodes therefore cover levels 16 to 22.
            int realNumber = GetScrollingLevelNumber();
            int realNumberModuled = realNumber % LevelMap.ReusableLevelsCount;
            int shift = LevelShift;
            if (shift < realNumberModuled)
            {
                shift += LevelMap.ReusableLevelsCount;
            }
            int thisNumber = (realNumber - realNumberModuled) + shift;
            return thisNumber;
        }

        private float GetY()
        {
            // Vertical position grows linearly with the level index.
            return LevelMap.FirstLevelShift + Level * LevelMap.LevelsInterval;
        }

        private float GetX()
        {
            // Horizontal position zigzags with a period of 12 levels: it rises to 0.34 at 3,
            // returns to 0 at 6, falls to -0.34 at 9 and returns to 0 at 12.
            int levelModulo = Level % 12;

            // to get 1/4 position
            if (levelModulo == 1 || levelModulo == 5)
            {
                return 0.175f;
            }
            if (levelModulo == 2 || levelModulo == 4)
            {
                return 0.275f;
            }
            if (levelModulo == 3)
            {
                return 0.34f;
            }

            // to get third position
            if (levelModulo == 7 || levelModulo == 11)
            {
                return -0.175f;
            }
            if (levelModulo == 8 || levelModulo == 10)
            {
                return -0.275f;
            }
            if (levelModulo == 9)
            {
                return -0.34f;
            }

            return 0; // x == 0 or x == 6
        }
        
        private static int GetScrollingLevelNumber()
        {
            // The division is truncated. Example: a scroll y of 3.5 with a level interval of 0.2
            // gives level 17.
            return (int)(Main.GuiLevelMap.GetComponent<GuiScroll>().ScrollingPosition.y / LevelMap.LevelsInterval);
        }
        // FINISH
    }
}
