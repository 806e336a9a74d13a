// Stand-in for the rest of the Unity engine that the game's scripts call: time, log, device
// (Screen, Application), PlayerPrefs kept in memory, Resources registered by the host, and
// components that only keep their state (Renderer, Animation, AudioSource, ...): no rendering,
// no sound, no physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The length of the frame FrameLoop is running.</summary>
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>What the device reports; the host sets it.</summary>
    public static class Screen
    {
        public static float dpi;
        public static int width;
        public static int height;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>What the device reports; the host sets it.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void Save()
        {
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Not a Unity API: the host registers an asset under its Resources path.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
        }

        /// <summary>Null when nothing is registered under the path.</summary>
        public static Object Load(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;

        /// <summary>This renderer's own material instance.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }

        internal override Component CloneFor(GameObject owner)
        {
            Renderer copy = (Renderer)base.CloneFor(owner);
            copy._material = null;
            return copy;
        }
    }

    public class TextMesh : Component
    {
    }

    public class Collider : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class AnimationClip : Object
    {
        /// <summary>Seconds; set by the host, as an imported clip has it.</summary>
        public float length;
    }

    /// <summary>Plays one clip at a time; a clip plays for its length in frame time.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        string playing;
        float endTime;

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        /// <summary>False, and nothing plays, when there is no clip of that name.</summary>
        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation))
                return false;
            playing = animation;
            endTime = FrameLoop.time + clips[animation].length;
            return true;
        }

        public bool isPlaying
        {
            get { return playing != null && FrameLoop.time < endTime; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && playing == name;
        }

        public void Stop()
        {
            playing = null;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Records the clips it played, in order.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
