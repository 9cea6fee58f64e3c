// Stand-in for the Unity engine: scenes and UI fields.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public bool isLoaded;
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;
        /// <summary>
        /// Only records the name; Unity also replaces the scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName, isLoaded = true };
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }
}
