// A stand-in for Unity's scene loading: not the real engine.
using System.Linq;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name;
}

public static class SceneManager
{
    internal static string active = "";

    public static Scene GetActiveScene() => new Scene { name = active };

    /// <summary>
    /// Destroys every root object not kept through DontDestroyOnLoad; no scene file is read.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        foreach (var gameObject in Engine.objects.Where(o => o.transform.isRoot && !o.kept))
            Object.Destroy(gameObject);
        active = sceneName;
    }
}
