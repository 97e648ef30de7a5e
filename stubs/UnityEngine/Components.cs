// Stand-in for the game engine's scene components: Camera, Animator (parameters and the clip events
// that a scene sets), SpriteRenderer, Sprite, ParticleSystem, CanvasGroup, Canvas and Mesh. Nothing is
// drawn; each keeps the state that the scripts set and read. Own code, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

        float UnitsPerPixel => orthographicSize * 2 / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z + screen.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
    }

    /// <summary>An event of a clip: at Time seconds into it, Function(Argument) on Target.</summary>
    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public Component target;
        public string function;
        public object argument;
    }

    /// <summary>A clip that plays while a bool parameter is true (with no bool, while the animator is enabled): it loops,
    /// or plays once and clears the bool.</summary>
    [Serializable]
    public class AnimationClip
    {
        public string whileBool;
        public float length;
        public bool loop;
        public List<AnimationEvent> events = new List<AnimationEvent>();
        internal float at = -1;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public List<AnimationClip> clips = new List<AnimationClip>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;

        /// <summary>The scene's clip events: calls function(argument) on target at time seconds into the clip.</summary>
        public void AddClipEvent(string whileBool, float length, bool loop, float time, Component target, string function, object argument = null)
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.whileBool == whileBool);
            if (clip == null) clips.Add(clip = new AnimationClip { whileBool = whileBool, length = length, loop = loop });
            clip.events.Add(new AnimationEvent { time = time, target = target, function = function, argument = argument });
        }

        internal void Step(float deltaTime)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (AnimationClip clip in clips)
            {
                if (clip.whileBool != null && !GetBool(clip.whileBool)) { clip.at = -1; continue; }
                float from = clip.at, to = Math.Max(0, from) + deltaTime * speed;
                if (from < 0) from = -1e-6f;
                bool end = to >= clip.length;
                Fire(clip, from, Math.Min(to, clip.length));
                if (end && clip.loop) { to -= clip.length; Fire(clip, -1e-6f, to); }
                else if (end && clip.whileBool != null) { parameters[clip.whileBool] = false; to = -1; }
                clip.at = to;
            }
        }

        static void Fire(AnimationClip clip, float from, float to)
        {
            foreach (AnimationEvent e in clip.events.ToArray())
                if (e.time > from && e.time <= to && e.target)
                    Engine.Send(e.target, e.function, e.argument == null ? Array.Empty<object>() : new[] { e.argument });
        }
    }
}
