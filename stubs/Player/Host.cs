// The host example: plays Unity's part and no more. It makes the GameObject "Main" with the game's
// Main component, steps frames, reads typed commands (standard input, or a command file given as the
// argument) and prints what the game shows. --editor runs it as the editor's play mode (Application.isEditor),
// where `attach CLASS` puts a component on a new scene object, as the editor's Add Component does; `place FILE`
// builds a designer's scene fragment (the prefab description form) into the running level.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class PlayerHost
    {
        public const float FrameTime = 1f / 30f;

        public static int Main(string[] args)
        {
            int first = 0;
            if (args.Length > 0 && args[0] == "--editor")
            {
                Application.isEditor = true;
                first = 1;
            }
            TextReader input = args.Length > first ? new StreamReader(args[first]) : Console.In;
            new GameObject("Main").AddComponent<global::Main>();
            string line;
            while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
            {
                try
                {
                    Run(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }

        public static void Run(string line)
        {
            if (line.Length == 0 || line.StartsWith("#"))
                return;
            string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0].ToLowerInvariant())
            {
                case "frames":
                    Frames(arg.Length > 0 ? int.Parse(arg) : 1);
                    break;
                case "key":
                    Input.PressKey(ParseKey(arg));
                    Frames(1);
                    break;
                case "hold":
                    Input.HoldKey(ParseKey(arg));
                    break;
                case "release":
                    Input.ReleaseKey(ParseKey(arg));
                    break;
                case "mouse":
                    string[] xy = arg.Split(' ');
                    Input.SetMousePosition(float.Parse(xy[0]), float.Parse(xy[1]));
                    break;
                case "type":
                    GUI.QueueText(arg);
                    Frames(1);
                    break;
                case "click":
                    Click(arg);
                    Frames(1);
                    break;
                case "press":
                    UIClick.Send(GameObject.Find(arg), POINTER_INFO.INPUT_EVENT.PRESS);
                    Frames(1);
                    break;
                case "lift":
                    UIClick.Send(GameObject.Find(arg), POINTER_INFO.INPUT_EVENT.RELEASE);
                    Frames(1);
                    break;
                case "rtap":
                    UIClick.Send(GameObject.Find(arg), POINTER_INFO.INPUT_EVENT.RIGHT_TAP);
                    Frames(1);
                    break;
                case "drag":
                    UIClick.Send(GameObject.Find(arg), POINTER_INFO.INPUT_EVENT.DRAG);
                    Frames(1);
                    break;
                case "place":
                    Place(arg);
                    Frames(1);
                    break;
                case "dump":
                    Dump(arg);
                    break;
                case "attach":
                    // The editor's Add Component: a scene object carrying that component (test harnesses).
                    if (!Application.isEditor || new GameObject(arg).AddComponent(arg) == null)
                        Console.WriteLine("cannot attach: " + arg);
                    Frames(1);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count && !EngineHost.QuitRequested; i++)
                EngineHost.Step(FrameTime);
        }

        // FILE [X Y Z]: the fragment, at that place or at the one its description gives.
        static void Place(string arg)
        {
            string[] a = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Vector3? at = null;
            if (a.Length >= 4)
                at = new Vector3(float.Parse(a[1]), float.Parse(a[2]), float.Parse(a[3]));
            GameObject go = EngineHost.Place(a[0], at);
            Console.WriteLine(go == null ? "cannot place: " + a[0] : "placed " + go.name);
        }

        static KeyCode ParseKey(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        // A UI kit control at that hierarchy path, else an OnGUI button with that text.
        static void Click(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null && UIClick.Click(go))
                return;
            GUI.QueueClick(path);
        }

        static void Dump(string path)
        {
            if (path.Length > 0)
            {
                GameObject go = GameObject.Find(path);
                if (go == null)
                    Console.WriteLine("not found: " + path);
                else
                    Dump(go.transform, 0, true);
                return;
            }
            foreach (GameObject root in EngineHost.RootObjects())
                Dump(root.transform, 0, false);
            // The scene's fog and ambient light, while fog is on (a level's render triggers set them).
            if (RenderSettings.fog)
                Console.WriteLine(string.Format("fog {0} density {1:0.000} ambient ({2:0.00}, {3:0.00}, {4:0.00})",
                    RenderSettings.fogMode, RenderSettings.fogDensity, RenderSettings.ambientLight.r,
                    RenderSettings.ambientLight.g, RenderSettings.ambientLight.b));
            // What OnGUI drew in the latest frame that drew any (the log overlay, the GM console, ...).
            foreach (string text in GUI.GetShownTexts())
                Console.WriteLine("OnGUI \"" + text.Replace("\n", "\\n") + "\"");
        }

        // placed: the object's place even without a body or camera (the one dumped by its path).
        static void Dump(Transform t, int depth, bool placed)
        {
            if (!t.gameObject.activeSelf)
                return;
            string line = new string(' ', depth * 2) + t.name;
            SpriteText text = t.GetComponent<SpriteText>();
            if (text != null)
                line += " \"" + text.Text + "\"";
            UIProgressBar bar = t.GetComponent<UIProgressBar>();
            if (bar != null)
                line += " [" + bar.Value.ToString("0.00") + "]";
            // A body with animations or a camera: where it stands and what it plays (nothing is drawn).
            Animation anim = t.GetComponent<Animation>();
            if (anim != null || t.GetComponent<Camera>() != null || placed)
            {
                Vector3 p = t.position;
                line += string.Format(" at ({0:0.0}, {1:0.0}, {2:0.0})", p.x, p.y, p.z);
                if (anim != null)
                    foreach (AnimationState s in anim)
                        if (anim.IsPlaying(s.name))
                            line += " playing " + s.name;
            }
            AudioSource audio = t.GetComponent<AudioSource>();
            if (audio != null && audio.isPlaying && audio.clip != null)
                line += " sounding " + audio.clip.name;
            Console.WriteLine(line);
            for (int i = 0; i < t.childCount; i++)
                Dump(t.GetChild(i), depth + 1, false);
        }
    }
}
