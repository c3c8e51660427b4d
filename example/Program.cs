/*
 * Builds the Title and Game scenes in code, creating GameObjects and filling their scripts'
 * fields, then drives the engine loop in Host from text commands read one per line. Main registers
 * both builders with Host, loads Title and runs one frame. It then hands each non-blank line to
 * Run, which turns wait, key, click, press and show into calls on Host's frames, input and
 * listing. When a script loads a scene, Host calls the matching registered builder; both builders
 * call Sky first, so each scene gets its own camera and clouds. Private [SerializeField] values
 * are filled by reflection through Set, so a renamed field throws a NullReferenceException while
 * the scene is being built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the Title and Game scenes from the scripts, as the scene files would,
/// and plays them with the player's commands, one a line, from standard input.
/// </summary>
public static class Program
{
    public const float FrameTime = 1 / 60f;

    public static void Main()
    {
        Register();
        Host.Load("Title");
        // Unity shows the scene after its first frame.
        Host.Frame(FrameTime);
        string line;
        // Reading stops when input ends, with ReadLine giving null, or once a frame run by a
        // command has led a script to call Application.Quit.
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped without a message, and Run gets the trimmed text, so " wait
            // 1 " works like "wait 1".
            if (line.Trim() != "" && !Run(line.Trim()))
            {
                Console.WriteLine("Can't read: " + line);
            }
        }
    }

    public static void Register()
    {
        Host.Register("Title", BuildTitle);
        Host.Register("Game", BuildGame);
    }

    /// <summary>
    /// Runs one command; false when the line is not one.
    /// </summary>
    public static bool Run(string line)
    {
        // With a count of 2, everything after the first space stays one argument, so "press Main
        // Camera" looks for an object named "Main Camera".
        string[] words = line.Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            // Seconds become frames at 60 per second, rounded: "wait 0.5" runs 30 frames, and
            // "wait 0.005" rounds 0.3 to 0 frames. The invariant culture makes "0.5" parse in any
            // locale.
            case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Math.Round(seconds * 60) && !Host.QuitCalled; i++)
                {
                    Host.Frame(FrameTime);
                }
                return true;
            // The ToString check rejects numeric text such as "3", which Enum.TryParse would take
            // as D, and comma lists such as "W, A". Press and release fall in separate frames
            // because Frame clears input after each frame, so GetKeyDown and GetKeyUp each report
            // true for exactly one frame.
            case "key" when Enum.TryParse(argument, out KeyCode key) && key.ToString() == argument:
                Host.Press(key);
                Host.Frame(FrameTime);
                Host.Release(key);
                Host.Frame(FrameTime);
                return true;
            case "click" when int.TryParse(argument, out int button):
                Host.Click(button);
                Host.Frame(FrameTime);
                return true;
            // Find sees only active objects, so a hidden button is reported like an unreadable
            // line. The listeners run at once, with no frame, so a scene load they request waits
            // for the next command that runs a frame.
            case "press" when GameObject.Find(argument)?.GetComponent<Button>() is Button pressed:
                pressed.onClick.Invoke();
                return true;
            case "show" when argument == "":
                Console.Write(Host.Show());
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets a private [SerializeField] field, as Unity's serializer does.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        // With these flags, GetField finds private fields declared on the target's own class but
        // not those of a base class; a missing field gives null and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static T Add<T>(string name, float x, float y) where T : Component
    {
        GameObject added = new GameObject(name);
        added.transform.position = new Vector3(x, y, 0);
        return added.AddComponent<T>();
    }

    /// <summary>
    /// The camera and the clouds of both scenes.
    /// </summary>
    private static void Sky()
    {
        Camera camera = Add<Camera>("Main Camera", 0, 0);
        camera.backgroundColor = new Color(0.5f, 0.7f, 1f);
        camera.gameObject.AddComponent<CameraBGColorChanger>();
        Add<CloudMove>("Cloud", -4, 7);
        Add<CloudMove>("Cloud", 6, 8);
    }

    public static void BuildTitle()
    {
        Sky();
        TitleSceneManager manager = Add<AudioSource>("TitleSceneManager", 0, 0).gameObject.AddComponent<TitleSceneManager>();
        manager.scoreText = Add<Text>("Score", 0, 2);
        manager.clickSound = new AudioClip { name = "click" };
        Add<Button>("Play", 0, -2).onClick.AddListener(manager.Play);
    }

    public static void BuildGame()
    {
        Sky();
        Add<Text>("ElapsedTime", -6, 6).gameObject.AddComponent<ElapsedTimeText>();
        GameManager manager = Add<AudioSource>("GameManager", 0, 0).gameObject.AddComponent<GameManager>();
        manager.countdownText = Add<Text>("Countdown", 0, 2);
        manager.scoreText = Add<Text>("Score", 6, 6);
        manager.endButton = Add<Button>("End", 0, -2);
        manager.endButton.onClick.AddListener(manager.GoToTitle);
        // Clips three, two, one, go, gameover, hitball, hitwall, shootball and shootwall.
        foreach (FieldInfo field in typeof(GameManager).GetFields())
        {
            // GetFields() returns only public fields. Each AudioClip field gets a clip named after
            // the field with "Sound" removed, so threeSound becomes "three", which
            // AudioSource.PlayOneShot prints as "Sound three".
            if (field.FieldType == typeof(AudioClip)) field.SetValue(manager, new AudioClip { name = field.Name.Replace("Sound", "") });
        }
        manager.states = new[]
        {
            new StateObject { duration = 10, ballSpeed = 3 },
            new StateObject { duration = 10, ballSpeed = 4 },
            new StateObject { duration = 10, ballSpeed = 5 }
        };

        // The ball goes straight into the scene at the origin, since no position is set.
        GameObject ball = new GameObject("Ball") { tag = "Ball" };
        ball.AddComponent<BoxCollider2D>();
        ball.AddComponent<Animator>();
        Ball ballScript = ball.AddComponent<Ball>();
        Set(ballScript, "MINIMUM_SIZE_BEFORE_GAME_OVER", 0.4f);
        Set(ballScript, "MAXIMUM_SIZE", 1.2f);

        // Host.Prefab keeps the cannon out of the scene, so it exists there only once a wall
        // instantiates it.
        Cannon cannon = Host.Prefab("Cannon").AddComponent<Cannon>();
        cannon.gameObject.AddComponent<Animator>();
        cannon.ballBulletPrefab = BulletPrefab("BallBullet");
        cannon.wallBulletPrefab = BulletPrefab("WallBullet");
        AddWall(WallType.TOP, 0, 5, cannon);
        AddWall(WallType.RIGHT, 5, 0, cannon);
        AddWall(WallType.BOTTOM, 0, -5, cannon);
        AddWall(WallType.LEFT, -5, 0, cannon);
    }

    private static GameObject BulletPrefab(string name)
    {
        GameObject bullet = Host.Prefab(name);
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Animator>();
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
        return bullet;
    }

    /// <summary>
    /// A wall of the 10 by 10 arena, with a fire on its inner side.
    /// </summary>
    private static void AddWall(WallType type, float x, float y, Cannon cannonPrefab)
    {
        // Walls off the x axis run along x. TOP at (0, 5) gets along (1, 0) and size (11, 1),
        // spanning x -5.5 to 5.5 and y 4.5 to 5.5; LEFT at (-5, 0) gets size (1, 11).
        Vector2 along = y != 0 ? new Vector2(1, 0) : new Vector2(0, 1);
        Wall wall = Add<Wall>("Wall " + type, x, y);
        wall.gameObject.tag = "Wall";
        wall.type = type;
        wall.cannonPrefab = cannonPrefab;
        wall.gameObject.AddComponent<SpriteRenderer>();
        wall.gameObject.AddComponent<BoxCollider2D>().size = along * 10 + Vector2.one;

        // The fire sits at 0.8 of the wall's position, so TOP's fire is at (0, 4) with size (4,
        // 1). Parenting it afterwards keeps that world position, because the Transform.parent
        // setter preserves position.
        Fire fire = Add<ParticleSystem>("Fire " + type, x * 0.8f, y * 0.8f).gameObject.AddComponent<Fire>();
        fire.gameObject.AddComponent<BoxCollider2D>().size = along * 3 + Vector2.one;
        fire.transform.parent = wall.transform;
        Set(fire, "BASE_DAMAGE", 0.002f);
        Set(fire, "TIME_TO_REENABLE_FIRE", 5f);
        // This replaces the wall's whole fire list with just this one fire.
        Set(wall, "fireParticleSystems", new List<Fire> { fire });
    }
}
