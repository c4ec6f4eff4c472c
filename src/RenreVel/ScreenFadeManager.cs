using UnityEngine;
using UnityEngine.UI;

namespace RenreVel
{
    public class ScreenFadeManager : MonoBehaviour
    {
        /// <summary>
        /// A full-screen black image; its alpha is the fade.
        /// </summary>
        public Image image;

        static ScreenFadeManager instance;

        float targetAlpha;
        float speed;

        void Awake()
        {
            instance = this;
        }

        public static void FadeOutToBlack(float time)
        {
            instance.FadeTo(1f, time);
        }

        public static void FadeIn(float time)
        {
            instance.FadeTo(0f, time);
        }

        void FadeTo(float alpha, float time)
        {
            targetAlpha = alpha;
            speed = Mathf.Abs(alpha - image.color.a) / time;
        }

        void Update()
        {
            // Unscaled, so fades run while the game is frozen.
            Color color = image.color;
            color.a = Mathf.MoveTowards(color.a, targetAlpha, speed * TimeManager.GetDeltaTime(TimeManager.TimeGroup.menu));
            image.color = color;
        }
    }
}
