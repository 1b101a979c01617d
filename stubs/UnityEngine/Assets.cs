// Stand-in for Unity: rendering, animation, audio and effects as blank placeholders that keep
// their state, the attributes the scripts carry, PlayerPrefs kept in a local file, and a Social
// leaderboard that only writes to the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        public bool isSupported => true;

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Color color = Color.white;

        public Material(Shader shader)
        {
        }

        public void SetTexture(string property, Texture value) => properties[property] = value;
        public void SetFloat(string property, float value) => properties[property] = value;
        public Texture GetTexture(string property) => properties.TryGetValue(property, out object v) ? v as Texture : null;
        public float GetFloat(string property) => properties.TryGetValue(property, out object v) ? (float)v : 0f;
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }

    public class MeshRenderer : Component
    {
        Material own;

        public Material material => own ??= new Material(null);
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// Every state but the default "Idle" lasts one second of game time, then it is back in Idle.
    /// </summary>
    public class Animator : Behaviour
    {
        string state = "Idle";
        float elapsed;

        public void Play(string stateName)
        {
            if (state == stateName) return;
            state = stateName;
            elapsed = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state };
        }

        internal void Step()
        {
            if (state == "Idle") return;
            elapsed += Time.deltaTime;
            if (elapsed >= 1f) state = "Idle";
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;
        public void PlayDelayed(float delay) => Play();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>
    /// Keeps its values in the file PlayerPrefs.txt in the working folder, one key and value a
    /// line, written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static readonly Dictionary<string, string> values = System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() => System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
    }

    /// <summary>
    /// The leaderboard is a sign-in service that is not here: a reported score is written to the
    /// log and the callback is told it was not sent.
    /// </summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("ReportScore " + board + " " + score);
            callback(false);
        }
    }
}
