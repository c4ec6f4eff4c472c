/*
 * On Awake, additively loads the scene named in hotManagersScene, then disables this component.
 */
using UnityEngine;

namespace RenreVel
{
    public class LoadHotManagers : MonoBehaviour
    {
        public string hotManagersScene = "HotManagers";

        void Awake()
        {
            SceneLoadManager.ForceLoadSceneAdditive(hotManagersScene);
            enabled = false;
        }
    }
}
