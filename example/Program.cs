// The example (not Unity's player): builds the two scenes, then reads one command a line from standard input:
// a button's name clicks it, "wait S" runs S seconds of frames, "look" prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Boot(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "Audio"));
            for (string line; (line = Console.ReadLine()) != null;)
                Command(line.Trim());
        }

        public static void Command(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                Engine.Run(seconds);
            else if (line == "look")
                foreach (GameObject root in Engine.Roots) Look(root.transform, 0);
            else if (!Engine.Click(line))
                Console.WriteLine($"{line}: no button takes the click");
        }

        // Each active object with its position, and what its components show.
        static void Look(Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            var line = new StringBuilder($"{new string(' ', depth * 2)}{t.name} ({F(t.position.x)}, {F(t.position.y)})");
            float tilt = t.eulerAngles.z > 180 ? t.eulerAngles.z - 360 : t.eulerAngles.z;
            if (Math.Abs(tilt) >= 0.005f) line.Append($" rot {F(tilt)}");
            if (t.localScale.x != 1 || t.localScale.y != 1) line.Append($" scale ({F(t.localScale.x)}, {F(t.localScale.y)})");
            foreach (Component c in t.gameObject.GetComponents<Component>())
                line.Append(c switch
                {
                    TMP_Text text => $" text \"{text.text.Replace("\n", "\\n")}\" {Shade(text.color)}",
                    CanvasGroup group => $" alpha {F(group.alpha)}{(group.blocksRaycasts ? "" : " no-clicks")}",
                    MeshRenderer renderer => $" invert {F(renderer.material.GetFloat("_InvertFactor"))}",
                    Camera camera => $" size {F(camera.orthographicSize)}",
                    ParticleSystem particles => particles.isPlaying ? " sparks on" : " sparks off",
                    AudioSource audio => $" audio {audio.clip?.name} {(audio.isPlaying ? "playing" : "silent")} volume {F(audio.volume)} pitch {F(audio.pitch)}",
                    Button button => button.interactable ? " [button]" : " [button locked]",
                    MonoBehaviour script => $" {script.GetType().Name}{(script.enabled ? "" : " (off)")}",
                    _ => ""
                });
            Console.WriteLine(line);
            for (int i = 0; i < t.childCount; i++) Look(t.GetChild(i), depth + 1);
        }

        static string F(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        static string Shade(Color c) => c == Color.white ? "white" : c == Color.black ? "black" : $"rgba({F(c.r)}, {F(c.g)}, {F(c.b)})";
    }
}
