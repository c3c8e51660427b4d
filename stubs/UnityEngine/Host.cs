// Part of the plain stand-in for the Unity engine, and not a Unity type: the engine's loop, driven
// by the program that plays the scenes, with a text listing of the scene in place of a renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Registers the scene builders, loads the first scene, takes the next frame's input, runs
    /// frames and shows the active scene.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static string nextScene;

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static double time;
        private static long frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public long ranOnFrame;
        }

        /// <summary>
        /// Whether Application.Quit was called since the first scene was loaded.
        /// </summary>
        public static bool QuitCalled { get; internal set; }

        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        /// <summary>
        /// Starts a run: loads the scene now, in place of any other.
        /// </summary>
        public static void Load(string sceneName)
        {
            QuitCalled = false;
            SceneManager.LoadScene(sceneName);
            EndFrame();
        }

        /// <summary>
        /// A GameObject that is not in the scene, to be instantiated.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        public static void Press(KeyCode key) => Input.keysDown.Add(key);
        public static void Release(KeyCode key) => Input.keysUp.Add(key);
        public static void Click(int button) => Input.buttonsDown.Add(button);

        /// <summary>
        /// One frame: Start where due, the triggers, Update, the coroutines, then what the frame
        /// destroyed or loaded.
        /// </summary>
        public static void Frame(float seconds)
        {
            frame++;
            time += seconds;
            Time.deltaTime = seconds;
            // Scripts that a Start adds get theirs in the same frame.
            for (bool starting = true; starting;)
            {
                starting = false;
                foreach (MonoBehaviour script in Scripts().Where(script => !script.started && Live(script)))
                {
                    script.started = starting = true;
                    Send(script, "Start");
                }
            }
            Triggers();
            foreach (MonoBehaviour script in Scripts().Where(script => script.started))
            {
                if (Live(script)) Send(script, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (frame > routine.ranOnFrame && time >= routine.resumeAt)
                {
                    routines.Remove(routine);
                    Step(routine);
                }
            }
            EndFrame();
            Input.keysDown.Clear();
            Input.keysUp.Clear();
            Input.buttonsDown.Clear();
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator steps)
        {
            Step(new Routine { owner = owner, steps = steps });
        }

        private static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext()) return;
            routine.ranOnFrame = frame;
            routine.resumeAt = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
            routines.Add(routine);
        }

        private static List<MonoBehaviour> Scripts()
        {
            return scene.SelectMany(found => found.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Live(Behaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void Send(MonoBehaviour script, string message, params object[] arguments)
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        private static void Triggers()
        {
            // Every overlapping pair of enabled boxes raises messages here, with no Rigidbody2D or
            // isTrigger needed. Unity sends trigger messages only when one of the two colliders is
            // a trigger and one of them has a Rigidbody2D.
            List<BoxCollider2D> colliders = scene.SelectMany(found => found.components.OfType<BoxCollider2D>()).Where(Live).ToList();
            HashSet<(BoxCollider2D, BoxCollider2D)> overlapping = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i], colliders[j])) overlapping.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in touching.Where(pair => !overlapping.Contains(pair)))
            {
                Tell(a, b, "OnTriggerExit2D");
                Tell(b, a, "OnTriggerExit2D");
            }
            foreach ((BoxCollider2D a, BoxCollider2D b) in overlapping)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                // A script earlier in the frame may have turned either side off.
                if (!Live(a) || !Live(b)) continue;
                Tell(a, b, message);
                Tell(b, a, message);
            }
            touching = overlapping;
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2 distance = (Vector2)a.transform.position - (Vector2)b.transform.position;
            Vector2 sizes = Extent(a) + Extent(b);
            return Math.Abs(distance.x) * 2 < sizes.x && Math.Abs(distance.y) * 2 < sizes.y;
        }

        private static Vector2 Extent(BoxCollider2D box)
        {
            Vector2 size = box.size;
            for (Transform t = box.transform; t != null; t = t.parent)
            {
                size = new Vector2(size.x * Math.Abs(t.localScale.x), size.y * Math.Abs(t.localScale.y));
            }
            return size;
        }

        private static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (!self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, other);
            }
        }

        private static void EndFrame()
        {
            foreach (GameObject destroyed in toDestroy)
            {
                Remove(destroyed);
            }
            toDestroy.Clear();
            if (nextScene == null) return;
            foreach (GameObject unloaded in scene.ToList())
            {
                Remove(unloaded);
            }
            routines.Clear();
            touching.Clear();
            string sceneName = nextScene;
            nextScene = null;
            // A scene name that was never registered makes this lookup throw KeyNotFoundException
            // at the end of the frame. Unity's LoadScene instead logs an error for a scene not
            // added to the build.
            builders[sceneName]();
        }

        private static void Remove(GameObject removed)
        {
            removed.destroyed = true;
            scene.Remove(removed);
            removed.transform.children.ForEach(child => Remove(child.gameObject));
        }

        /// <summary>
        /// One line for each active object: its name, position and scale, its text, its Animator's
        /// values, whether its particles emit, a disabled collider and a camera's colour.
        /// </summary>
        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject shown in scene.Where(found => found.activeInHierarchy))
            {
                text.Append(shown.name + " at " + (Vector2)shown.transform.position + " scale " + (Vector2)shown.transform.localScale);
                foreach (Component component in shown.components)
                {
                    text.Append(component switch
                    {
                        Text label => " text \"" + label.text.Replace("\n", "\\n") + "\"",
                        Animator animator => string.Concat(animator.bools.Select(pair => " " + pair.Key + "=" + pair.Value)),
                        ParticleSystem particles => particles.isEmitting ? " emitting" : " not emitting",
                        Collider2D collider when !collider.enabled => " collider off",
                        Camera camera => " background " + camera.backgroundColor,
                        _ => ""
                    });
                }
                text.AppendLine();
            }
            return text.ToString();
        }
    }
}
