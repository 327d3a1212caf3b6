// Plain stand-in for the Unity engine (not served): no frames, hierarchy or decoding; a coroutine runs through at
// once, a request ends when sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        // As in Unity, the new component's Awake is called.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(component, null);
            return component;
        }
    }

    public class Transform
    {
        public Vector3 forward = new Vector3(0, 0, 1);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => gameObject.components.OfType<T>().ToArray();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext()) { }
        }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Random
    {
        public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public enum AudioType { UNKNOWN, WAV, MPEG, OGGVORBIS }

    public class AudioClip
    {
        public string name;
    }

    public class AudioSource : Component
    {
        public bool mute;
        public AudioClip clip;
        public readonly List<(AudioClip clip, float volume)> Played = new List<(AudioClip, float)>();

        // Mixed after the frame: a sound is silent only if its source is muted then.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Played.Add((clip, volumeScale));

        public void Stop() => Played.Clear();
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        // An impulse on a body of mass 1; a kinematic body does not move.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force;
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success, DataProcessingError }

        internal string uri;
        internal AudioType type;
        internal AudioClip clip;
        public Result result => clip != null ? Result.Success : Result.DataProcessingError;

        // A file's clip loads when it starts as files of the requested type do (MPEG: with an ID3 tag).
        public object SendWebRequest()
        {
            string path = new Uri(uri).LocalPath;
            string start = type == AudioType.WAV ? "RIFF" : type == AudioType.MPEG ? "ID3" : type == AudioType.OGGVORBIS ? "OggS" : null;
            if (start != null && File.ReadAllText(path, System.Text.Encoding.Latin1).StartsWith(start))
                clip = new AudioClip { name = Path.GetFileName(path) };
            return null;
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType type) => new UnityWebRequest { uri = uri, type = type };
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www) => www.clip;
    }
}
