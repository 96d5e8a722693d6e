// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Engine scenes are not written:
// the host hands a builder for each scene name, and loading a scene runs it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        // Destroys the current scene's objects, all but those kept with DontDestroyOnLoad, and builds the named one.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null && !o.keep).ToList()) Object.Destroy(root);
            activeScene = new Scene { name = sceneName };
            Engine.Build(sceneBuilders[sceneName]);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { sceneName = sceneName };
            Engine.loads.Add(operation);
            return operation;
        }
    }
}
