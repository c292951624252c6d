// Stand-in for Unity's scene manager: records the active scene and the objects it holds; the host builds them.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public class Scene
{
    public string name;
    public readonly List<GameObject> objects = new();
}

public static class SceneManager
{
    public static string[] scenesInBuild = [];
    static Scene active = new();
    public static Scene GetActiveScene() => active;
    public static void LoadScene(int sceneBuildIndex) => LoadScene(scenesInBuild[sceneBuildIndex]);
    /// <summary>
    /// Immediate here; Unity loads next frame.
    /// </summary>
    public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
}
