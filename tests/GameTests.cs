/*
 * Drives the Title and Game scenes through Host and Program, one frame or one typed command at a
 * time, and checks what a player would see or hear: on-screen text, sounds printed to the console,
 * object positions and sizes, and saved scores. The constructor runs before every test, so each
 * test starts with captured output and no saved score file. Play loads Game and waits out the
 * countdown, NoFires clears the fires, Still parks the ball, and Step or Speed measure one frame
 * of movement. Sounds are counted from captured lines, so counts add up over a whole test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in is one engine for the whole process, as Unity is.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes frame by frame, with the input a player gives.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Sets the order in which Armed returns walls and the names of the "Fire …" objects NoFires
    /// looks up.
    /// </summary>
    private static readonly WallType[] Walls = { WallType.TOP, WallType.RIGHT, WallType.BOTTOM, WallType.LEFT };
    /// <summary>
    /// Each test gets its own writer because xUnit builds a new instance of the class per test.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Program.Register();
        Console.SetOut(output);
        // File.Delete does nothing when the file is absent, so every test starts with no saved
        // best score, which the title shows as "0".
        File.Delete("PlayerPrefs.txt");
    }

    /// <summary>
    /// A command of the example's, as the player types it.
    /// </summary>
    private static void Do(string command)
    {
        // Asserting the result makes a mistyped or rejected command fail the test instead of being
        // skipped silently.
        Assert.True(Program.Run(command));
    }

    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    private static object Field(object target, string name)
    {
        // Only non-public instance fields are searched, so a public or static name makes GetField
        // return null and the call throw.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Only whole lines count, so "Sound hitball" never counts toward "ball", and counts run from
    /// the start of the test.
    /// </summary>
    private int Heard(string sound) => output.ToString().Split('\n').Count(line => line == "Sound " + sound);

    /// <summary>
    /// Loads the Game scene and plays the countdown.
    /// </summary>
    private static Ball Play()
    {
        Host.Load("Game");
        // 4.1 seconds lets the countdown pass its final "go" sound, after which the ball moves.
        Do("wait 4.1");
        return Find<Ball>("Ball");
    }

    /// <summary>
    /// Takes the fires out of the scene, for the tests that don't need them.
    /// </summary>
    private static void NoFires()
    {
        foreach (WallType type in Walls)
        {
            // A deactivated object is no longer found by GameObject.Find, so this runs once per
            // scene load.
            GameObject.Find("Fire " + type).SetActive(false);
        }
    }

    private static void Still(Ball ball, float x, float y, float scale = 1)
    {
        // A zero direction stops the ball's own movement, leaving position and scale exactly as
        // set here.
        Program.Set(ball, "direction", Vector2.zero);
        ball.transform.position = new Vector3(x, y, 0);
        ball.transform.localScale = new Vector3(scale, scale, 1);
    }

    private static Vector2 Step(Ball ball)
    {
        Vector2 before = ball.transform.position;
        Host.Frame(Program.FrameTime);
        return (Vector2)ball.transform.position - before;
    }

    /// <summary>
    /// Units per second: a step of 0.1 units over a frame time of 0.02 gives 5.
    /// </summary>
    private static float Speed(Ball ball) => Step(ball).magnitude / Program.FrameTime;

    private static Cannon CannonOf(WallType type) => (Cannon)Field(Find<Wall>("Wall " + type), "currentCannon");

    /// <summary>
    /// The walls whose cannon can shoot, each with its Animator's "activated" set to match.
    /// </summary>
    private static WallType[] Armed()
    {
        return Walls.Where(type =>
        {
            Cannon cannon = CannonOf(type);
            // Checked for every wall, armed or not, so a stale animator flag on an unarmed cannon
            // also fails.
            Assert.Equal(cannon.canShoot, cannon.GetComponent<Animator>().GetBool("activated"));
            return cannon.canShoot;
        }).ToArray();
    }

    [Fact]
    public void TitleShowsTheSavedBestScore()
    {
        Host.Load("Title");
        Do("wait 0.1");
        Assert.Equal("0", Find<Text>("Score").text);

        // The score is read again when the scene loads, so the reload shows 42.
        PlayerPrefs.SetInt("score", 42);
        Host.Load("Title");
        Do("wait 0.1");
        Assert.Equal("42", Find<Text>("Score").text);
    }

    [Fact]
    public void PlayClicksThenLoadsTheGame()
    {
        Host.Load("Title");
        Do("wait 0.1");
        Do("press Play");
        Assert.Equal(1, Heard("click"));
        // The click sounds at once, but the scene changes only between 0.25 and 0.35 seconds after
        // the press.
        Do("wait 0.25");
        Assert.Null(GameObject.Find("GameManager"));
        Do("wait 0.1");
        Assert.NotNull(GameObject.Find("GameManager"));
    }

    [Fact]
    public void EscapeQuitsTheTitleAndTheGame()
    {
        Host.Load("Title");
        Do("wait 0.1");
        Do("key Escape");
        Assert.True(Host.QuitCalled);

        Play();
        // Expects Host.Load to clear QuitCalled, so the second Escape is tested on its own.
        Assert.False(Host.QuitCalled);
        Do("key Escape");
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void CountdownSoundsEachSecondThenStartsTheBall()
    {
        Host.Load("Game");
        List<string> sounds = new List<string>();
        for (int frame = 1; frame <= 250; frame++)
        {
            // Only text written during this frame is read; Trim drops the newline after it.
            int before = output.GetStringBuilder().Length;
            Host.Frame(Program.FrameTime);
            string said = output.ToString().Substring(before).Trim();
            if (said != "") sounds.Add(said + " on frame " + frame);
        }

        // Sounds come 60 frames apart, starting on frame 61, and the ball moves at 3 once "GO"
        // shows.
        Assert.Equal(new[] { "Sound three on frame 61", "Sound two on frame 121", "Sound one on frame 181", "Sound go on frame 241" }, sounds);
        Assert.Equal("GO", Find<Text>("Countdown").text);
        Assert.Equal(3, Speed(Find<Ball>("Ball")), 2);
    }

    [Fact]
    public void StagesRaiseTheBallSpeedAndKeepTheLast()
    {
        Ball ball = Play();
        NoFires();
        // Speed is still 3 at 9.8 seconds after the countdown, 4 by 10.1, 5 ten seconds later, and
        // stays 5 after that.
        Do("wait 9.8");
        Assert.Equal(3, Speed(ball), 2);
        Do("wait 0.3");
        Assert.Equal(4, Speed(ball), 2);
        Do("wait 10");
        Assert.Equal(5, Speed(ball), 2);
        Do("wait 20");
        Assert.Equal(5, Speed(ball), 2);
    }

    [Fact]
    public void BallBouncesOffTheWallsAndStaysInside()
    {
        Ball ball = Play();
        NoFires();
        // Starting at y 3.5 heading up and right, the ball reaches the top within 0.5 seconds; y
        // flips, x keeps its sign and size.
        Program.Set(ball, "direction", new Vector2(0.6f, 0.8f));
        ball.transform.position = new Vector3(0, 3.5f, 0);
        Do("wait 0.5");
        Vector2 direction = Step(ball).normalized;
        Assert.Equal(0.6f, direction.x, 3);
        Assert.Equal(-0.8f, direction.y, 3);

        // Bounds are checked on each of 1800 frames, not just at the end.
        for (int frame = 0; frame < 1800; frame++)
        {
            Host.Frame(Program.FrameTime);
            Assert.InRange(ball.transform.position.x, -4.5f, 4.5f);
            Assert.InRange(ball.transform.position.y, -4.5f, 4.5f);
        }
    }

    [Fact]
    public void KeysChooseTheOnlyWallThatCanShoot()
    {
        Play();
        // Only BOTTOM is armed at the start, and choosing the wall already chosen changes nothing.
        Assert.Equal(new[] { WallType.BOTTOM }, Armed());
        Do("key S");
        Assert.Equal(new[] { WallType.BOTTOM }, Armed());

        (KeyCode, WallType)[] choices =
        {
            (KeyCode.W, WallType.TOP), (KeyCode.D, WallType.RIGHT), (KeyCode.S, WallType.BOTTOM), (KeyCode.A, WallType.LEFT),
            (KeyCode.UpArrow, WallType.TOP), (KeyCode.RightArrow, WallType.RIGHT), (KeyCode.DownArrow, WallType.BOTTOM), (KeyCode.LeftArrow, WallType.LEFT)
        };
        // Each key arms its own wall and disarms the other three; the arrow keys repeat WASD.
        foreach ((KeyCode key, WallType wall) in choices)
        {
            Do("key " + key);
            Assert.Equal(new[] { wall }, Armed());
        }
    }

    [Fact]
    public void BallBulletHealsTheBallAndScoresItsFlightTime()
    {
        Ball ball = Play();
        NoFires();
        Still(ball, 0, 1.65f, 0.8f);
        // Waiting 3.1 seconds lets the cannon reload; click 0 fires a ball bullet and click 1 a
        // wall bullet.
        Do("wait 3.1");
        Do("click 0");
        Assert.Equal(1, Heard("shootball"));
        GameObject bullet = GameObject.Find("BallBullet(Clone)");

        // 3.5 units at 5 a second: 0.7 s, which scores 3.
        Do("wait 0.8");
        Assert.Equal(1, Heard("hitball"));
        // The hit grows the ball from scale 0.8 back to 1.
        Assert.Equal(1, ball.transform.localScale.x, 3);
        Assert.Equal("Score:\n3", Find<Text>("Score").text);
        Assert.Equal(3, PlayerPrefs.GetInt("score"));
        // The bullet plays its death animation first and is gone within the next second.
        Assert.True(bullet.GetComponent<Animator>().GetBool("death"));
        Do("wait 1");
        Assert.Null(GameObject.Find("BallBullet(Clone)"));
    }

    [Fact]
    public void WallBulletPassesTheBallAndPutsOutAnotherWallsFires()
    {
        Ball ball = Play();
        // The fires stay lit: the wall bullet passes the ball at y 1 without "hitball" and puts
        // out the top wall's fire, not its own bottom one.
        Still(ball, 0, 1);
        Do("wait 3.1");
        Do("click 1");
        Assert.Equal(1, Heard("shootwall"));
        Do("wait 1");
        Assert.Equal(0, Heard("hitball"));
        Assert.Equal(1, Heard("hitwall"));
        Assert.Null(GameObject.Find("WallBullet(Clone)"));
        Assert.False(Find<ParticleSystem>("Fire TOP").isEmitting);
        Assert.False(Find<Collider2D>("Fire TOP").enabled);
        Assert.True(Find<ParticleSystem>("Fire BOTTOM").isEmitting);

        // The put-out fire comes back within five seconds.
        Do("wait 5");
        Assert.True(Find<ParticleSystem>("Fire TOP").isEmitting);
        Assert.True(Find<Collider2D>("Fire TOP").enabled);
    }

    [Fact]
    public void FireBurnsTheBallWhileItTouches()
    {
        Ball ball = Play();
        Animator animator = ball.GetComponent<Animator>();
        Fire fire = Find<Fire>("Fire TOP");
        Still(ball, 0.5f, 3.2f);
        // The frame that starts contact only raises "death"; the scale drops by one damage step
        // after the second frame.
        Host.Frame(Program.FrameTime);
        Assert.True(animator.GetBool("death"));
        Host.Frame(Program.FrameTime);
        // Damage is BASE_DAMAGE divided by distance, so it grows as the ball nears the fire's
        // centre.
        float damage = (float)Field(fire, "BASE_DAMAGE") / Vector2.Distance(fire.transform.position, ball.transform.position);
        Assert.Equal(1 - damage, ball.transform.localScale.x, 5);

        // Leaving the fire clears the flag, and the lost size does not grow back.
        ball.transform.position = Vector3.zero;
        Host.Frame(Program.FrameTime);
        Assert.False(animator.GetBool("death"));
        Assert.Equal(1 - damage, ball.transform.localScale.x, 5);
    }

    [Fact]
    public void GameOverStopsPlayAndEndShowsTheNewBestScore()
    {
        Ball ball = Play();
        // The ball sits just above the bullet's spawn height of y -2.45.
        Still(ball, 0, -1.5f);
        Do("wait 3.1");
        // A hit right in front of the cannon still scores 1.
        Do("click 0");
        Do("wait 0.2");
        Assert.Equal("Score:\n1", Find<Text>("Score").text);

        // A small ball parked at the top fire shrinks until the game ends within 0.5 seconds.
        Still(ball, 0, 3.5f, 0.41f);
        Do("wait 0.5");
        Assert.Equal("Game Over", Find<Text>("Countdown").text);
        Assert.Equal(1, Heard("gameover"));
        Assert.Null(GameObject.Find("Ball"));
        Do("wait 3.1");
        Do("click 0");
        // The count stays at the one earlier shot, so the click after game over fires nothing.
        Assert.Equal(1, Heard("shootball"));

        Do("press End");
        Do("wait 0.1");
        // The End button returns to Title, which shows the new best score.
        Assert.Equal("1", Find<Text>("Score").text);
    }

    [Fact]
    public void BackgroundRedTurnsBackAtZeroAndOne()
    {
        Host.Load("Title");
        Camera camera = Find<Camera>("Main Camera");
        List<float> reds = new List<float>();
        for (int frame = 0; frame < 400; frame++)
        {
            Host.Frame(Program.FrameTime);
            reds.Add(camera.backgroundColor.r);
        }
        // Over 400 frames, red reaches both 0 and 1 within a small tolerance, and on the last
        // frame it is falling.
        Assert.InRange(reds.Min(), -0.01f, 0.005f);
        Assert.InRange(reds.Max(), 0.995f, 1.01f);
        Assert.True(reds[^1] < reds[^2]);
    }

    [Fact]
    public void CloudDriftsAndTurnsBackAtItsLimits()
    {
        Host.Load("Title");
        Transform cloud = Find<Transform>("Cloud");
        float start = cloud.localPosition.x;
        List<float> xs = new List<float>();
        for (int frame = 0; frame < 2000; frame++)
        {
            Host.Frame(Program.FrameTime);
            xs.Add(cloud.localPosition.x);
        }
        // The cloud moves at least 20 and at most 40.2 units each way from where it starts.
        Assert.InRange(xs.Max() - start, 20, 40.2f);
        Assert.InRange(start - xs.Min(), 20, 40.2f);
    }

    [Fact]
    public void ElapsedTimeCountsSecondsWithTwoDecimals()
    {
        Host.Load("Game");
        Do("wait 1.5");
        // At 1.5 seconds the text has exactly two decimals.
        Assert.Equal("1.50", Find<Text>("ElapsedTime").text);
    }

    [Fact]
    public void CannonsShootOnlyWhenReloadedAndActive()
    {
        Ball ball = Play();
        NoFires();
        Still(ball, 3, 3);
        // Before reloading, a click makes no sound and no bullet.
        Do("click 0");
        Assert.Equal(0, Heard("shootball"));
        Assert.Null(GameObject.Find("BallBullet(Clone)"));

        Do("wait 3.1");
        Do("click 0");
        Assert.Equal(1, Heard("shootball"));
        // The bullet spawns at y -2.45 wherever the ball is, here at (3, 3).
        Assert.Equal(-2.45f, GameObject.Find("BallBullet(Clone)").transform.position.y, 3);
    }

    [Fact]
    public void HealStopsOnceTheBallIsAtMaximumSize()
    {
        Ball ball = Play();
        NoFires();
        Still(ball, 0, -1.5f, 1.2f);
        Do("wait 3.1");
        Do("click 0");
        Do("wait 0.2");
        Assert.Equal(1, Heard("hitball"));
        // A ball already at scale 1.2 is hit but does not grow.
        Assert.Equal(1.2f, ball.transform.localScale.x, 5);
    }

    [Fact]
    public void BulletIgnoresItsOwnWall()
    {
        Ball ball = Play();
        Still(ball, 3, 0);
        Do("wait 3.1");
        Do("click 1");
        // The bullet is moved onto its own bottom wall, which it ignores, leaving that wall's fire
        // lit.
        GameObject.Find("WallBullet(Clone)").transform.position = new Vector3(0, -4.5f, 0);
        Host.Frame(Program.FrameTime);
        Assert.Equal(0, Heard("hitwall"));
        Assert.NotNull(GameObject.Find("WallBullet(Clone)"));
        Assert.True(Find<ParticleSystem>("Fire BOTTOM").isEmitting);
    }
}
