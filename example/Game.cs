/*
 * Stands in for the engine's scene loader and player loop so the game's scripts can run without
 * Unity. Load and Build turn the active scene's name into objects through one of three builders,
 * then send Awake to every object and only afterwards Start. Frame sends Update and FixedUpdate,
 * moves the shared clock one fixed step and resumes due coroutines, and Wait and Flick are built
 * from Frame. Builders fill the scripts' serialized fields by reflection through Set, and each
 * object joins whatever scene is active when it is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: does what the Unity engine and the game's scenes would.
public static class Game
{
    /// <summary>
    /// The Scene last built, compared by reference, so reloading the same name gives a new Scene
    /// that is built again.
    /// </summary>
    static Scene built;
    /// <summary>
    /// Build index order is 0 main menu, 1 level select and 2 the level named "0", and Build relies
    /// on this order matching its array of builders.
    /// </summary>
    static Game() => SceneManager.scenesInBuild = ["MainMenu", "LevelSelect", "0"];

    static List<GameObject> Objects => SceneManager.GetActiveScene().objects;
    /// <summary>
    /// Throws if no object of that name is in the active scene; with duplicates, the first one
    /// created wins.
    /// </summary>
    public static GameObject Find(string name) => Objects.First(o => o.name == name);

    public static void Load(int index)
    {
        SceneManager.LoadScene(index);
        Build();
    }

    // builds the scene that the last LoadScene named, once
    public static void Build()
    {
        // Scripts switch scenes by calling SceneManager.LoadScene directly, which only swaps the
        // Scene object, so callers must run Build afterwards; a second call for the same scene
        // does nothing.
        if (SceneManager.GetActiveScene() == built) return;
        built = SceneManager.GetActiveScene();
        // The scene's position in scenesInBuild picks the builder, e.g. "LevelSelect" is 1 and
        // runs LevelSelectScene; a name not in the list gives -1, and the array index throws.
        new Action[] { MainMenuScene, LevelSelectScene, LevelScene }[Array.IndexOf(SceneManager.scenesInBuild, built.name)]();
        // Every object exists before any Awake runs, so scripts can find each other's components.
        Send("Awake", "Start");
    }

    public static void MainMenuScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var menu = new GameObject("Menu");
        menu.AddComponent<LimitFramerate>();
        menu.AddComponent<AdDisplay>();
        // Components are messaged in the order they were added, so LimitFramerate and AdDisplay
        // get Awake before MainMenu.
        menu.AddComponent<MainMenu>();
        Body("MainBall").AddComponent<MainBall>();
    }

    public static void LevelSelectScene() =>
        new GameObject("Levels").AddComponent<Levels>().Set("Score0", new GameObject("Score0").AddComponent<Text>());

    public static void LevelScene()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        canvas.gameObject.AddComponent<Animation>();
        var basket = Solid("Basket", new Vector3(6, -4), new Vector2(1, 0.2f));
        // A second collider of the same size: the tests treat GetComponents<BoxCollider2D>()[0] as
        // the basket's top and [1] as its bottom.
        basket.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.2f);
        var ball = Body("Ball").AddComponent<Ball>().Set("MainCamera", camera).Set("AttemptsCounter", new GameObject("AttemptsCounter").AddComponent<Text>());
        // Score is parented to the ball and is given the basket and the canvas whose Animation the
        // tests check.
        Place("Score", new Vector3(0, 0), ball.transform).AddComponent<Score>().Set("Basket", basket).Set("Canvas", canvas);
        var canvasMenu = new GameObject("CanvasMenu");
        // Starts inactive, and the pause menu toggles it.
        canvasMenu.SetActive(false);
        new GameObject("PauseMenu").AddComponent<Menu>().Set("CanvasMenu", canvasMenu).Set("Ball", ball).Set("Level", "0");
        Solid("Wall", new Vector3(-3, 3), new Vector2(1, 1));
        var rope = Place("Rope", new Vector3(-2, 3));
        rope.AddComponent<LineRenderer>();
        rope.AddComponent<EdgeCollider2D>();
        rope.AddComponent<Rope>();
        // The rope's ends sit at the wall's position and two units to the right; they are created
        // before Awake runs, so Rope can find them as its children.
        Place("Start", new Vector3(-3, 3), rope.transform);
        Place("End", new Vector3(-1, 3), rope.transform);
    }

    public static void Frame()
    {
        // Every Update is delivered before any FixedUpdate, then the clock moves 0.02 s, then
        // coroutines due by the new time resume.
        Send("Update", "FixedUpdate");
        Time.time += Time.fixedDeltaTime;
        MonoBehaviour.ResumeCoroutines();
    }

    public static void Wait(float seconds)
    {
        // Runs whole frames until the clock reaches the end, so any positive time runs at least
        // one frame and zero runs none.
        for (var end = Time.time + seconds; Time.time < end;) Frame();
    }

    // the mouse pressed for one frame, then moved, and frames past the scripts' 0.08 s
    public static void Flick(Vector3 press, Vector3 release)
    {
        Input.mousePosition = press;
        // Setting buttonDown to 0 makes GetMouseButtonDown(0) true for this single frame only.
        Input.buttonDown = 0;
        Frame();
        Input.buttonDown = -1;
        Input.mousePosition = release;
        Wait(0.1f);
    }

    static void Send(params string[] messages)
    {
        foreach (var message in messages)
            foreach (var o in Objects.ToList()) o.SendMessage(message);
    }

    static GameObject Place(string name, Vector3 position, Transform parent = null)
    {
        var o = new GameObject(name);
        o.transform.position = position;
        o.transform.parent = parent;
        return o;
    }

    static GameObject Solid(string name, Vector3 position, Vector2 size)
    {
        var o = Place(name, position);
        o.AddComponent<BoxCollider2D>().size = size;
        return o;
    }

    static GameObject Body(string name)
    {
        // Every body is a 1×1 box at the origin, which is where a press at (0, 0) lands with the
        // camera at the origin.
        var o = Solid(name, new Vector3(0, 0), new Vector2(1, 1));
        o.AddComponent<Rigidbody2D>();
        return o;
    }

    // a scene file's serialized field
    static T Set<T>(this T component, string field, object value)
    {
        // GetField looks only at T, the static type; a wrong name returns null and SetValue then
        // throws, so names must match the script's fields exactly.
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }
}
