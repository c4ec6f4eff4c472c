using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenreVel
{
    public static class SceneLoadManager
    {
        static Dictionary<string, AsyncOperation> preloads = new Dictionary<string, AsyncOperation>();

        /// <summary>
        /// Fades out over transitionTime, loads the scene additively (taking over a preload) and
        /// waits for it, then fades back in over transitionTime; with 0 it only loads and waits.
        /// </summary>
        public static IEnumerator WaitLoadSceneAdditive(string sceneName, float transitionTime)
        {
            if (transitionTime > 0f)
            {
                ScreenFadeManager.FadeOutToBlack(transitionTime);
                yield return new WaitForSeconds(transitionTime);
            }

            AsyncOperation load;
            if (preloads.TryGetValue(sceneName, out load))
                preloads.Remove(sceneName);
            else
                load = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            load.allowSceneActivation = true;

            while (!load.isDone)
                yield return 0;

            if (transitionTime > 0f)
                ScreenFadeManager.FadeIn(transitionTime);
        }

        /// <summary>
        /// Starts loading the scene but holds it back until WaitLoadSceneAdditive asks for it.
        /// </summary>
        public static void PreloadScene(string sceneName)
        {
            AsyncOperation load = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            load.allowSceneActivation = false;
            preloads[sceneName] = load;
        }

        public static void ForceLoadSceneAdditive(string sceneName)
        {
            if (!SceneManager.GetSceneByName(sceneName).isLoaded)
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        }

        public static void UnloadScene(string sceneName)
        {
            UnloadScene(SceneManager.GetSceneByName(sceneName));
        }

        // A scene that is not loaded (an empty name, or a level already unloaded) is left alone.
        public static void UnloadScene(Scene scene)
        {
            if (scene.isLoaded)
                SceneManager.UnloadSceneAsync(scene);
        }
    }
}
