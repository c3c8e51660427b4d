// A plain stand-in for the Unity engine: the parts that a scene is built of, with only the members
// that the game's scripts call. Sound and scene loading print a line; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound " + clip.name);
        }
    }

    /// <summary>
    /// Keeps the bools that the scripts set; Host.Show prints them.
    /// </summary>
    public class Animator : Behaviour
    {
        internal readonly SortedDictionary<string, bool> bools = new SortedDictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    /// <summary>
    /// Emits from the start until stopped.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; } = true;

        public void Play()
        {
            isEmitting = true;
        }

        public void Stop()
        {
            isEmitting = false;
        }
    }

    /// <summary>
    /// A trigger: each frame Host tells the scripts of both objects when colliders start to
    /// overlap, go on overlapping and part.
    /// </summary>
    public class Collider2D : Behaviour
    {
    }

    /// <summary>
    /// A box of size times the scale of its object and parents, centred on its object and never
    /// rotated.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class SpriteRenderer : Component
    {
    }

    public class ScriptableObject : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// What a click calls, wired as Unity's inspector wires it.
        /// </summary>
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            public void Invoke()
            {
                listeners.ForEach(call => call());
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Prints the name; at the end of the frame Host destroys the scene's objects and builds
        /// the named scene.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("LoadScene " + sceneName);
            Host.nextScene = sceneName;
        }
    }
}
