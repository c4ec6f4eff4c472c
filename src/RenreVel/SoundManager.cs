/*
 * Plays one-shot sounds and looping sounds through AudioSources on a single manager object, whose
 * Awake stores it as the static instance; every static method needs that Awake to have run. One
 * source serves all one-shots. Loops use a pool that grows only when every pooled source is still
 * playing. Stopping a loop fades its volume over unscaled menu time in a coroutine, then stops the
 * source, which frees it for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RenreVel
{
    public class SoundManager : MonoBehaviour
    {
        static SoundManager instance;

        AudioSource oneShots;
        List<AudioSource> loops = new List<AudioSource>();

        void Awake()
        {
            instance = this;
            oneShots = gameObject.AddComponent<AudioSource>();
        }

        public static void PlayOneShot(AudioClip clip, float volume, float pitch)
        {
            // Pitch is set on the one shared one-shot source, so each call sets it anew.
            instance.oneShots.pitch = pitch;
            instance.oneShots.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// A clip that is already looping keeps playing, so music can carry on into the next scene.
        /// </summary>
        public static void PlayLoop(AudioClip clip, float volume, float pitch)
        {
            // Asking again for a clip that is already looping does nothing and keeps its current
            // volume and pitch.
            if (instance.loops.Exists(s => s.clip == clip && s.loop && s.isPlaying))
                return;

            // A source that is still fading counts as playing, so it is reused only once FadeOut
            // has stopped it.
            AudioSource source = instance.loops.Find(s => !s.isPlaying);
            if (source == null)
            {
                source = instance.gameObject.AddComponent<AudioSource>();
                instance.loops.Add(source);
            }
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.loop = true;
            source.Play();
        }

        public static void StopLoop(AudioClip clip, float fadeTime)
        {
            FadeOutLoops(s => s.clip == clip, fadeTime);
        }

        public static void StopAllLoops(float fadeTime)
        {
            FadeOutLoops(s => true, fadeTime);
        }

        static void FadeOutLoops(System.Predicate<AudioSource> which, float fadeTime)
        {
            // Only sources still looping are faded, so one already fading isn't started twice.
            foreach (AudioSource source in instance.loops)
                if (source.loop && which(source))
                    instance.StartCoroutine(instance.FadeOut(source, fadeTime));
        }

        // The source stops counting as a loop at once, so a PlayLoop of its clip starts afresh.
        IEnumerator FadeOut(AudioSource source, float fadeTime)
        {
            source.loop = false;
            float startVolume = source.volume;
            // Menu time keeps the fade going while the game is frozen; a fadeTime of 0 skips the
            // loop and stops the source at once.
            for (float time = 0f; time < fadeTime; time += TimeManager.GetDeltaTime(TimeManager.TimeGroup.menu))
            {
                source.volume = HotFuncs.LerpScale(0f, fadeTime, startVolume, 0f, time);
                yield return 0;
            }
            source.Stop();
        }
    }
}
