// Engine stand-in (not Unity): physics, rendering, audio, UI, scenes, TextMeshPro and PlayerPrefs, as far as src/
// and the example call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Dsp;
using UnityStandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool Overlaps(BoxCollider other)
        {
            (Vector3 low, Vector3 high) a = Bounds(), b = other.Bounds();
            return a.low.x < b.high.x && b.low.x < a.high.x && a.low.y < b.high.y && b.low.y < a.high.y
                && a.low.z < b.high.z && b.low.z < a.high.z;
        }

        // Axis-aligned: the box's rotation is not taken into account.
        (Vector3, Vector3) Bounds()
        {
            Vector3 scale = transform.lossyScale, middle = transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) / 2;
            half = new Vector3(MathF.Abs(half.x), MathF.Abs(half.y), MathF.Abs(half.z));
            return (middle - half, middle + half);
        }
    }

    public class Rigidbody : Component
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        public bool isKinematic;
        Vector3 velocity;

        // A force over one physics step on a body of mass 1.
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * Time.deltaTime;
        }

        internal void Move(float deltaTime)
        {
            if (isKinematic) return;
            velocity += gravity * deltaTime;
            transform.position += velocity * deltaTime;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play and Stop only set isPlaying: no particles are emitted or simulated, unlike Unity's
        /// ParticleSystem.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
    }

    public class MeshRenderer : Component
    {
        Material instance;
        public Material material => instance ??= new Material();
    }

    public class CanvasGroup : Behaviour
    {
        float opacity = 1;
        public float alpha { get => opacity; set => opacity = Mathf.Clamp01(value); }
        public bool blocksRaycasts = true;
    }

    // Kept in a file as Unity keeps them on disk: PLAYERPREFS_PATH names it, else PlayerPrefs.txt in the working folder.
    public static class PlayerPrefs
    {
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString();
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum FFTWindow { Rectangular }

    public class AudioClip : Object
    {
        float[] data;
        public int channels { get; private set; }
        public int frequency { get; private set; }
        int samples => data.Length / channels;
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, data = new float[lengthSamples * channels], channels = channels, frequency = frequency };

        public bool GetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels, count = Math.Clamp(data.Length - start, 0, buffer.Length);
            Array.Copy(data, start, buffer, 0, count);
            Array.Clear(buffer, count, buffer.Length - count);
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(buffer, 0, data, start, Math.Min(buffer.Length, data.Length - start));
            return true;
        }

        internal float Sample(int frame, int channel) => frame >= 0 && frame < samples ? data[frame * channels + channel] : 0;
    }

    // A source with a play clock that the frame loop advances by the pitch; no sound is made.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public float time;
        bool playing, paused;
        float delay;

        public bool isPlaying => playing && !paused;

        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            this.delay = delay;
            time = 0;
            playing = clip != null;
            paused = false;
        }

        public void Pause() => paused = true;
        public void UnPause() => paused = false;

        public void Stop()
        {
            playing = paused = false;
            time = 0;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            if (delay > 0)
            {
                delay -= deltaTime;
                return;
            }
            time += deltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }

        // The magnitude spectrum (each bin the amplitude of its frequency) of the samples just played, after the volume.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int size = samples.Length * 2, end = (int)(time * (clip?.frequency ?? 0));
            var bins = new Complex[size];
            for (int i = 0; isPlaying && delay <= 0 && i < size; i++)
                bins[i].X = clip.Sample(end - size + i, channel) * volume;
            FastFourierTransform.FFT(true, (int)Math.Log2(size), bins);
            for (int i = 0; i < samples.Length; i++)
                samples[i] = 2 * MathF.Sqrt(bins[i].X * bins[i].X + bins[i].Y * bins[i].Y);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    // A load takes effect at the start of the next frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
