/*
 * Builds and drives the level-select map, whose instance is kept in Main.GuiLevelMap.
 * CreateLevelMap instantiates the map prefab, sets its scroll range and position from Save, then
 * adds the reusable level items; every later call reaches into Main.GuiLevelMap, so CreateLevelMap
 * must run first. A level's progress is one number from 0 to 7 whose bits 4, 2 and 1 mark
 * objectives 1, 2 and 3. LevelProgressFromObjectivesProgress packs that number and
 * ObjectiveComplete reads it back.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class LevelMap : MonoBehaviour
    {
        public const float FirstLevelShift = 0.4f;
        /// <summary>
        /// Scroll distance between two neighbouring levels; the scroll limits and scroll position
        /// are level counts multiplied by this.
        /// </summary>
        public const float LevelsInterval = 0.29f;
        public const float ScrollingCameraViewShift = -0.5f;
        /// <summary>
        /// Puts the scroll position one interval before the last played level.
        /// </summary>
        public const int CurrentLevelCameraViewShift = -1;
        public const int LevelsInWorldCount = 6;
        public const int ReusableLevelsCount = 7;

        private static readonly Color ColorLevelFocused = new Color(1f, 1f, 1f, 1f);
        private static readonly Color ColorLevelUnfocused = new Color(0.75f, 0.75f, 0.75f, 1f);

        public static void CreateLevelMap()
        {
            // Every other method here reads this field, so it has to be assigned before they run.
            Main.GuiLevelMap = Instantiate(Resources.Load("GUI/Level_Map/GUI_Level_Map")) as GameObject;


            RefreshScrollingMinMaxPositions();
            SetScrollingToLastLevel();

            // Seven items are parented under the map's "Levels" child, each given its index 0..6
            // as LevelShift.
            for (int i = 0; i < ReusableLevelsCount; i++)
            {
                var obj = Instantiate(Resources.Load("GUI/Level_Map/GUI_Level")) as GameObject;
                obj.transform.parent = Main.GuiLevelMap.transform.Find("Levels");
                obj.GetComponent<GuiLevel>().LevelShift = i;
            }
        }

        public static void RefreshScrollingMinMaxPositions()
        {
            var scroll = Main.GuiLevelMap.GetComponent<GuiScroll>();

            scroll.ScrollingMinPosition = new Vector2(0, 0);
            // Example: with 5 unlocked levels the limit is (5 - 1 - 0.5) * 0.29 = 1.015. With 1
            // unlocked level it is -0.145, which the clamp below turns into 0.
            float newY = (Save.UnlockedLevels - 1 + ScrollingCameraViewShift) * LevelsInterval;

            if (newY < 0)
                newY = 0;

            scroll.ScrollingMaxPosition = new Vector2(0, newY);
        }

        public static void SetScrollingToLastLevel()
        {
            var scroll = Main.GuiLevelMap.GetComponent<GuiScroll>();
            // Example: LastLevel 3 gives (3 - 1) * 0.29 = 0.58. There is no clamp here, so
            // LastLevel 0 asks for -0.29.
            scroll.SetScrollPosition(0, (Save.LastLevel + CurrentLevelCameraViewShift) * LevelsInterval);
        }

        public static void ColorizeLevel(int levelNum)
        {
            // Example: levelNum 7 is world 2, button "1", and levelNum 6 is world 2, button "0".
            // Level 0 is looked up as "Tutorial" under world "1".
            int worldNumber = levelNum / LevelsInWorldCount + 1;
            int levelButtonNumber = levelNum % LevelsInWorldCount;
            string levelNumber = string.Empty;

            if (levelNum == 0)
                levelNumber = "Tutorial";
            else
                levelNumber = levelButtonNumber.ToString();

            var LevelColorUnfocused = ColorLevelUnfocused;
            var LevelColorFocused = ColorLevelFocused;
            

            var LevelSprite = Main.GuiLevelMap.transform.Find(worldNumber.ToString()).Find(levelNumber).Find("Sprite");
            // The sprite is drawn grey and its unfocused colour is grey. Below, the focused colour
            // is white only for levels below Save.UnlockedLevels, so locked levels stay grey when
            // focused.
            LevelSprite.GetComponent<tk2dSprite>().color = LevelColorUnfocused;
            LevelSprite.GetComponent<GuiSprite>().ButtonColorUnfocused = LevelColorUnfocused;


            if (levelNum >= Save.UnlockedLevels)
                LevelSprite.GetComponent<GuiSprite>().ButtonColorFocused = LevelColorUnfocused;
            else
                LevelSprite.GetComponent<GuiSprite>().ButtonColorFocused = LevelColorFocused;
        }

        public static bool ObjectiveComplete(int numberOfLevel, int numberOfObjective)
        {
            bool result = false;

            // Each objective tests one bit of the stored progress: objective 1 is value 4,
            // objective 2 is value 2, objective 3 is value 1. Any other objective number returns
            // false.
            if (numberOfObjective == 1)
            {
                if (Save.LevelProgress[numberOfLevel] == 4 || Save.LevelProgress[numberOfLevel] == 5 || Save.LevelProgress[numberOfLevel] == 6 || Save.LevelProgress[numberOfLevel] == 7)
                    result = true;
            }
            if (numberOfObjective == 2)
            {
                if (Save.LevelProgress[numberOfLevel] == 2 || Save.LevelProgress[numberOfLevel] == 3 || Save.LevelProgress[numberOfLevel] == 6 || Save.LevelProgress[numberOfLevel] == 7)
                    result = true;
            }
            if (numberOfObjective == 3)
            {
                if (Save.LevelProgress[numberOfLevel] == 1 || Save.LevelProgress[numberOfLevel] == 3 || Save.LevelProgress[numberOfLevel] == 5 || Save.LevelProgress[numberOfLevel] == 7)
                    result = true;
            }

            return result;
        }

        public static int WorldNumberByLevelNumber(int levelNumber)
        {
            // Same formula as the world number in ColorizeLevel, so 0..5 give world 1 and 6..11
            // give world 2.
            return levelNumber / LevelsInWorldCount + 1;
        }

        public static bool IsLevel(int levelNumber)
        {
            // Returns true for 0 and for every number that is not a multiple of
            // LevelsInWorldCount. For example 6 and 12 return false.
            if (levelNumber % LevelsInWorldCount > 0 || levelNumber == 0)
                return true;
            return false;
        }

        public static int LevelProgressFromObjectivesProgress(int[] objectiveProgress)
        {
            // The array needs at least three elements, and an element counts as done when it is
            // above 0. Element 0 adds 4, element 1 adds 2 and element 2 adds 1, so {0, 5, 1} gives
            // 3. The eight branches cover every combination.
            if (objectiveProgress[0] <= 0 && objectiveProgress[1] <= 0 && objectiveProgress[2] <= 0)
                return 0;
            if (objectiveProgress[0] <= 0 && objectiveProgress[1] <= 0 && objectiveProgress[2] > 0)
                return 1;
            if (objectiveProgress[0] <= 0 && objectiveProgress[1] > 0 && objectiveProgress[2] <= 0)
                return 2;
            if (objectiveProgress[0] <= 0 && objectiveProgress[1] > 0 && objectiveProgress[2] > 0)
                return 3;
            if (objectiveProgress[0] > 0 && objectiveProgress[1] <= 0 && objectiveProgress[2] <= 0)
                return 4;
            if (objectiveProgress[0] > 0 && objectiveProgress[1] <= 0 && objectiveProgress[2] > 0)
                return 5;
            if (objectiveProgress[0] > 0 && objectiveProgress[1] > 0 && objectiveProgress[2] <= 0)
                return 6;
            if (objectiveProgress[0] > 0 && objectiveProgress[1] > 0 && objectiveProgress[2] > 0)
                return 7;

            return 0;
        }
    }

}
