/*
 * Holds game progress in static fields shared by every scene. Awake resets the session values and
 * then loads saved progress. Save and Load persist highestLevelCompleted and levelStars through
 * ES2 under fixed keys. Load needs no earlier Save.
 */
using UnityEngine;


namespace RenreVel
{
    public class PersistentData : MonoBehaviour
    {
        private const int NUM_LEVELS = 4;
        public static int score = 0;
        public static string LastLoadedLevel;
        public static string endScreenToUnload;
        public static string mainMenuLevel;
        public static string introText;

        public static int highestLevelCompleted = -1;
        public static int[] levelStars = new int[NUM_LEVELS];

        /// <summary>
        /// Only session values are reset here. highestLevelCompleted and levelStars are left
        /// untouched.
        /// </summary>
        public static void Reset()
        {
            score = 0;
            LastLoadedLevel = "Level1";
            mainMenuLevel = "Menu";
            introText = "first date";
            endScreenToUnload = "";
        }

        void Awake()
        {
            Reset();
            Load();
        }

        public static void Save()
        {
            ES2.Save(highestLevelCompleted, "highestLevelCompleted");
            ES2.Save(levelStars, "levelStars");
        }

        public static void Load()
        {
            if (ES2.Exists("highestLevelCompleted"))
                highestLevelCompleted = ES2.Load<int>("highestLevelCompleted");

            if (ES2.Exists("levelStars"))
                levelStars = ES2.LoadArray<int>("levelStars");
        }
    }
}
