/*
 * xUnit checks of the game's scripts, run through the Game host: each test loads a scene, feeds in
 * input, triggers or elapsed time, and asserts on components found by name. The constructor
 * empties PlayerPrefs so no test sees another test's best score. All other state (scene, clock,
 * input, pending coroutines) is static and carries over between tests, which is why parallel runs
 * are turned off.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests() => PlayerPrefs.DeleteAll();

    static T Get<T>(string name) where T : class => Game.Find(name).GetComponent<T>();
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Passes when the two points are no more than within apart, which defaults to 0.001.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual, float within = 0.001f) => Assert.InRange(Vector2.Distance(expected, actual), 0, within);

    /// <summary>
    /// (300, 400) has length 500, and after one frame it must be scaled to length 100, i.e. (60,
    /// 80).
    /// </summary>
    static void ClampsAt100(Rigidbody2D body)
    {
        body.velocity = new Vector2(300, 400);
        Game.Frame();
        Near(new Vector2(60, 80), body.velocity);
    }

    [Fact]
    public void FrameRateIsLimitedOnAwake()
    {
        // Zeroed first so the 60 can only come from the menu's Awake.
        Application.targetFrameRate = 0;
        Game.Load(0);
        Assert.Equal(60, Application.targetFrameRate);
    }

    [Fact]
    public void BannerShowsAtTheBottomUntilPlayLoadsLevelSelect()
    {
        Game.Load(0);
        Assert.Equal((BannerPosition.BOTTOM_CENTER, "YOUR_GAME_ID", "banner"), (Advertisement.Banner.position, Advertisement.gameId, Advertisement.Banner.placementShown));
        Get<MainMenu>("Menu").Play();
        Assert.Null(Advertisement.Banner.placementShown);
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void MenuBallIsFlickedOnlyFromAPressOnItAndClamped()
    {
        Game.Load(0);
        var body = Get<Rigidbody2D>("MainBall");
        // (5, 5) is outside the 1×1 ball at the origin, so nothing is flicked.
        Game.Flick(new Vector3(5, 5), new Vector3(0, 0));
        Near(Vector2.zero, body.velocity);
        Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
        Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
        // Two flicks from (0, 0) to (3, 4) together give (15, 20).
        Near(new Vector2(15, 20), body.velocity);
        ClampsAt100(body);
    }

    [Fact]
    public void LevelBallCountsFlicksWhileMoveable()
    {
        // Build index 2 is the level.
        Game.Load(2);
        var ball = Get<Ball>("Ball");
        Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
        Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
        Near(new Vector2(15, 20), Get<Rigidbody2D>("Ball").velocity);
        Assert.Equal((2, "2"), (ball.Attempts, Get<Text>("AttemptsCounter").text));
        // Once the ball is not moveable, a flick does not change the attempts.
        ball.Moveable = false;
        Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
        Assert.Equal(2, ball.Attempts);
        ClampsAt100(Get<Rigidbody2D>("Ball"));
    }

    // moves: "top"/"bottom" entered, "-top"/"-bottom" left, a number of seconds waited
    static Score Fall(string moves)
    {
        // Each call starts with fresh objects, so moves from earlier calls never carry over.
        Game.Load(2);
        var basket = Game.Find("Basket").GetComponents<BoxCollider2D>();
        // A number runs frames for that many seconds; anything else is a trigger, where a leading
        // '-' means exit and the ending picks collider 0 (top) or 1 (bottom), e.g. "-top" exits
        // collider 0.
        foreach (var move in moves.Split(' '))
            if (float.TryParse(move, out var seconds)) Game.Wait(seconds);
            else Game.Find("Score").SendMessage(move[0] == '-' ? "OnTriggerExit2D" : "OnTriggerEnter2D", basket[move.EndsWith("top") ? 0 : 1]);
        return Get<Score>("Score");
    }

    [Fact]
    public void BasketScoresOnlyTopThenBottom()
    {
        // Scoring leaves the canvas animation playing and the ball no longer moveable.
        Assert.True(Fall("top bottom").Scored);
        Assert.True(Get<Animation>("Canvas").isPlaying);
        Assert.False(Get<Ball>("Ball").Moveable);
        // A bottom entry before the top scores nothing, and neither does a bottom entry 1.1 s
        // after leaving the top; re-entering the top in between keeps the later bottom entry in
        // time.
        Assert.False(Fall("bottom top bottom").Scored);
        Assert.False(Fall("top -top 1.1 bottom").Scored);
        Assert.True(Fall("top -top 0.5 top -top 0.6 bottom").Scored);
    }

    [Fact]
    public void LevelSelectShowsTheBestAndLoadsScenes()
    {
        Game.Load(1);
        // The default is null here, so "" shows the level select stored an empty best for level 0
        // rather than leaving the key out.
        Assert.Equal(("", ""), (PlayerPrefs.GetString("0", null), Get<Text>("Score0").text));
        PlayerPrefs.SetString("0", "3");
        // Reloads so the level select reads the stored best.
        Game.Load(1);
        var levels = Get<Levels>("Levels");
        Assert.Equal("3", Get<Text>("Score0").text);
        levels.SelectLevel(2);
        Assert.Equal("0", Scene);
        levels.Return();
        Assert.Equal("MainMenu", Scene);
    }

    /// <summary>
    /// scored sets Moveable to false, the state a ball is left in after going through the basket.
    /// </summary>
    static Menu Paused(int attempts, bool scored = true)
    {
        Game.Load(2);
        Get<Ball>("Ball").Attempts = attempts;
        Get<Ball>("Ball").Moveable = !scored;
        return Get<Menu>("PauseMenu");
    }

    [Fact]
    public void PauseMenuTogglesAndRecordsTheBest()
    {
        // Leaving an unscored level records nothing.
        Paused(0, scored: false).Exit();
        Assert.False(PlayerPrefs.HasKey("0"));
        var menu = Paused(3);
        var canvas = Game.Find("CanvasMenu");
        menu.ToggleMenu();
        Assert.True(canvas.activeSelf);
        menu.Resume();
        Assert.False(canvas.activeSelf);
        var level = SceneManager.GetActiveScene();
        // Restart builds a new Scene for the same level.
        menu.Restart();
        Assert.NotSame(level, SceneManager.GetActiveScene());
        Assert.Equal(("0", "3"), (Scene, PlayerPrefs.GetString("0")));
        // Fewer attempts are better: 3 is kept over 4 and replaced by 2.
        Paused(4).OpenLevels();
        Assert.Equal(("LevelSelect", "3"), (Scene, PlayerPrefs.GetString("0")));
        Paused(2).Exit();
        Assert.Equal(("MainMenu", "2"), (Scene, PlayerPrefs.GetString("0")));
    }

    [Fact]
    public void RopeHangsFromTheWallAndGivesWayToTheBall()
    {
        Game.Load(2);
        var rope = Get<Rope>("Rope");
        Assert.Equal(20, rope.segmentLength);
        Assert.Same(Game.Find("Wall").transform, rope.transform.parent);
        // Two seconds of frames let the rope settle.
        Game.Wait(2);
        var line = Get<LineRenderer>("Rope");
        Vector2 middle = line.GetPosition(10);
        // The ends stay near the Start and End points, while the middle hangs lower, below 2.9.
        Near(new Vector2(-3, 3), line.GetPosition(0), 0.05f);
        Near(new Vector2(-1, 3), line.GetPosition(19), 0.05f);
        Assert.InRange(middle.y, 0, 2.9f);
        // Collider points are relative to the rope's own position, (-2, 3).
        Near(middle - new Vector2(-2, 3), Get<EdgeCollider2D>("Rope").points[10]);

        var ball = Game.Find("Ball");
        // The ball starts just below the middle, moving up at 20.
        ball.transform.position = middle - new Vector2(0, 0.6f);
        ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 20);
        void Touch(string name)
        {
            ball.name = name;
            rope.gameObject.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
            Game.Frame();
        }
        // Only an object named Ball moves the rope: another name leaves the middle in place, while
        // Ball pushes it up by more than 0.1.
        Touch("Other");
        Near(middle, line.GetPosition(10));
        Touch("Ball");
        Assert.True(line.GetPosition(10).y > middle.y + 0.1f);
    }
}
