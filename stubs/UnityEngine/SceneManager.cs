// Stand-in for the engine's scene loading. There are no scene files here: loading a scene (at the start of the
// next frame, as the engine does) destroys every root object not kept by DontDestroyOnLoad and makes the named
// scene the active one; the host's part then builds that scene's objects.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        private static string active = "", pending;

        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void loadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            foreach (GameObject go in Host.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.isAsset) Object.Destroy(go);
        }

        internal static void reset()
        {
            active = "";
            pending = null;
        }
    }
}
