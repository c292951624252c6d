/*
 * Walks through one session of the game on the Game host and prints what each step leaves behind:
 * the main menu with its banner and ball, the level select, the level's rope, two flicks, a touch
 * on the rope, a fall through the basket, the pause menu and the way back. After each script call
 * that switches scene, it calls Game.Build, because the scripts only change the active scene.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Prints up to two decimals, e.g. (7.5, 10).
static string Show(Vector2 v) => $"({v.x:0.##}, {v.y:0.##})";
static void Say(string line) => Console.WriteLine(line);
static string Scene() => SceneManager.GetActiveScene().name;

Game.Load(0);
Say($"main menu: frame rate {Application.targetFrameRate}, banner '{Advertisement.Banner.placementShown}' at {Advertisement.Banner.position} for game {Advertisement.gameId}");
// Pressed at (0, 0), on the 1×1 ball at the origin, and released at (3, 4).
Game.Flick(new Vector3(0, 0), new Vector3(3, 4));
Say($"menu ball flicked from (0, 0) to (3, 4): velocity {Show(Game.Find("MainBall").GetComponent<Rigidbody2D>().velocity)}");

Game.Find("Menu").GetComponent<MainMenu>().Play();
Game.Build();
Say($"play: banner {Advertisement.Banner.placementShown ?? "hidden"}, scene {Scene()}, best for level 0 '{Game.Find("Score0").GetComponent<Text>().text}'");

// Index 2 is the level scene named "0".
Game.Find("Levels").GetComponent<Levels>().SelectLevel(2);
Game.Build();
var rope = Game.Find("Rope");
Say($"level {Scene()}: rope of {rope.GetComponent<Rope>().segmentLength} segments fastened to {rope.transform.parent.gameObject.name}");
// Two seconds of frames let the rope settle before its shape is printed.
Game.Wait(2);
var line = rope.GetComponent<LineRenderer>();
// With 20 positions, the middle index is 10.
var middle = line.positionCount / 2;
Say($"rope hangs: from {Show(line.GetPosition(0))} through {Show(line.GetPosition(middle))} to {Show(line.GetPosition(line.positionCount - 1))}");

var ball = Game.Find("Ball");
for (var i = 0; i < 2; i++)
{
    Game.Flick(new Vector3(0, 0), new Vector3(-1, 1));
    Say($"flick: attempts {ball.GetComponent<Ball>().Attempts}, counter shows {Game.Find("AttemptsCounter").GetComponent<Text>().text}, velocity {Show(ball.GetComponent<Rigidbody2D>().velocity)}");
}

var before = line.GetPosition(middle);
// Puts the ball 0.6 below the rope's middle and delivers the trigger by hand, since nothing
// detects collisions on its own.
ball.transform.position = before + new Vector3(0, -0.6f);
rope.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
Game.Frame();
Say($"ball touches the rope: middle moved from {Show(before)} to {Show(line.GetPosition(middle))}");

ball.transform.position = Game.Find("Basket").transform.position;
var basket = Game.Find("Basket").GetComponents<BoxCollider2D>();
var score = Game.Find("Score");
// Enters the basket's top collider, leaves it, then enters the bottom one at once, as a falling
// ball would.
score.SendMessage("OnTriggerEnter2D", basket[0]);
score.SendMessage("OnTriggerExit2D", basket[0]);
score.SendMessage("OnTriggerEnter2D", basket[1]);
Say($"ball falls through the basket: scored {score.GetComponent<Score>().Scored}, animation playing {Game.Find("Canvas").GetComponent<Animation>().isPlaying}, moveable {ball.GetComponent<Ball>().Moveable}");
// Pressed on the ball itself; the printed count shows whether flicks still count after the fall.
Game.Flick(ball.transform.position, new Vector3(0, 0));
Say($"a further flick: attempts {ball.GetComponent<Ball>().Attempts}");

var menu = Game.Find("PauseMenu").GetComponent<Menu>();
menu.ToggleMenu();
Say($"pause menu open: {Game.Find("CanvasMenu").activeSelf}");
// Exit leaves for the main menu and stores the best for level 0 under the key "0".
menu.Exit();
Game.Build();
Say($"exit: scene {Scene()}, best for level 0 recorded as {PlayerPrefs.GetString("0")}");

// Playing again shows the stored best on the level select.
Game.Find("Menu").GetComponent<MainMenu>().Play();
Game.Build();
Say($"play: level select shows best {Game.Find("Score0").GetComponent<Text>().text}");
Game.Find("Levels").GetComponent<Levels>().Return();
Game.Build();
Say($"return: scene {Scene()}");
