using UnityEngine;

namespace RenreVel
{
    public static class TimeManager
    {
        public enum TimeGroup
        {
            game,
            menu
        }

        /// <summary>
        /// Scales the game group only: losing sets it to 0 and the game over screen sets it back.
        /// </summary>
        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return GetDeltaTime(TimeGroup.game); }
        }

        // The menu group ignores timeScale, so menus and transitions run while the game is frozen.
        public static float GetDeltaTime(TimeGroup group)
        {
            return group == TimeGroup.menu ? Time.deltaTime : Time.deltaTime * timeScale;
        }
    }
}
