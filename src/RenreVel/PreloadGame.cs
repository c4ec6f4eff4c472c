/*
 * Boot sequence: loads the managers scene, waits a frame, loads the first scene additively and
 * waits for it, then unloads the scene this object lives in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenreVel
{
    public class PreloadGame : MonoBehaviour
    {
        public string firstScene;
        public string hotManagersScene = "HotManagers";

        // Use this for initialization
        IEnumerator Start()
        {
            SceneLoadManager.ForceLoadSceneAdditive(hotManagersScene);
            // One frame passes before loading the first scene, after the managers scene load was
            // started.
            yield return 0;
            yield return StartCoroutine(SceneLoadManager.WaitLoadSceneAdditive(firstScene, 1f));
            SceneLoadManager.UnloadScene(gameObject.scene);
        }
    }
}
