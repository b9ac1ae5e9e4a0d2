// Stand-in of UnityEngine.SceneManagement and UnityEngine.EventSystems: a scene is whatever the
// builder that the host registered under its name creates. Written for this project; not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects()
        {
            return World.objects.FindAll(go => go.transform.parentTransform == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string activeScene = "";
        static string pendingScene;

        /// <summary>Stand-in only: what a scene holds, built in code.</summary>
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        public static bool IsRegistered(string sceneName) { return builders.ContainsKey(sceneName); }

        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

        internal static void FinishLoad()
        {
            if (pendingScene == null) return;
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in World.objects.ToArray())
                if (go.transform.parentTransform == null) World.DestroyNow(go);
            activeScene = sceneName;
            if (!builders.TryGetValue(sceneName, out Action build))
            {
                Debug.Log("Scene '" + sceneName + "' is not held by this program: the scene is empty.");
                return;
            }
            World.live = false;
            build();
            World.live = true;
            foreach (MonoBehaviour b in World.behaviours.ToArray()) World.Sync(b);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>No pointer lies over the UI here: taps come from the host.</summary>
        public bool IsPointerOverGameObject() { return false; }
    }
}
