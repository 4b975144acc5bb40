// The start: plays Unity's part for the game. It builds the boot scene, then reads one command a
// line from standard input (wait, click, drag, sdk, pause, resume, quit, screen), prints what it is
// asked for on standard output and the game's log on standard error.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow.SDKManager;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // Every option that takes a value reads the next argument. If that argument is
                    // missing, args[++i] throws.
                    case "--data": o.Data = args[++i]; break;
                    case "--screen":
                        // The size is given as WIDTHxHEIGHT. For example, "720x1280" sets Width
                        // 720 and Height 1280.
                        string[] wh = args[++i].Split('x');
                        o.Width = int.Parse(wh[0]);
                        o.Height = int.Parse(wh[1]);
                        break;
                    case "--seed": o.Seed = int.Parse(args[++i]); break;
                    case "--test-archive": o.TestArchive = true; break;
                    case "--clear-save": o.ClearSave = true; break;
                    // The language is matched to a SystemLanguage name without regard to case, so
                    // "french" works.
                    case "--language": o.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true); break;
                    // An unknown option stops the program with exit code 2, before any scene is
                    // built.
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            // The log goes to standard error, so standard output carries only command results.
            Player.LogWriter = Console.Error;
            Scenes.Start(o);
            string line;
            // The loop ends after a quit command or at the end of input.
            while (!Player.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Commands.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            // If input ends without a quit, one is run anyway. This lets the game still get
            // Application.Quit and OnApplicationQuit.
            if (!Player.QuitRequested) Commands.Run("quit");
            return 0;
        }
    }

    /// <summary>The typed commands; the tests drive the game through the same ones.</summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            // The line is split at the first space only, so "drag 0 0 5 5" gives the arg "0 0 5
            // 5". A blank line returns empty without advancing a frame.
            string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return string.Empty;
            string arg = w.Length > 1 ? w[1] : string.Empty;
            string result;
            switch (w[0])
            {
                // wait, screen and unknown commands return here and skip the extra frame below.
                // wait lets Player.Run advance the time itself.
                case "wait": Player.Run(F(arg)); return string.Empty;
                case "click": result = Click(arg); break;
                case "drag": result = Drag(arg.Split(' ').Select(F).ToArray()); break;
                case "sdk":
                    AndroidSDKMsgHandler handler = UnityEngine.Object.FindObjectOfType<AndroidSDKMsgHandler>();
                    // The raw argument is passed on unchanged as the message.
                    if (handler != null) handler.SendMessage("ReceiveMessage", arg);
                    result = handler != null ? string.Empty : "nothing receives the SDK's messages yet";
                    break;
                case "pause":
                    // Pause sends pause before focus loss. Resume reverses that order.
                    Player.SendToAll("OnApplicationPause", true);
                    Player.SendToAll("OnApplicationFocus", false);
                    result = string.Empty;
                    break;
                case "resume":
                    Player.SendToAll("OnApplicationFocus", true);
                    Player.SendToAll("OnApplicationPause", false);
                    result = string.Empty;
                    break;
                case "quit": Application.Quit(); result = string.Empty; break;
                case "screen": return ScreenText();
                default: return "unknown command " + w[0];
            }
            // Every other command ends with one step. That step is OnApplicationQuit once quit has
            // been requested, or otherwise one frame, so a click's effects show in that frame.
            if (Player.QuitRequested) Player.SendToAll("OnApplicationQuit");
            else Player.Frame();
            return result;
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same on every machine locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// The object at a hierarchy path (root/child/...), active or not. Among siblings of one name
        /// (the lines are all line(Clone)) it takes the first that holds the rest of the path, or
        /// the K-th of them when the part reads NAME#K.
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // Every root with the first name is tried in turn, since several roots can share a
            // name.
            foreach (GameObject root in Player.Roots().Where(r => r.name == parts[0]))
            {
                Transform t = Walk(root.transform, parts, 1);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        static Transform Walk(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            // A '#' at position 0 does not count, so "#x" is a plain name. "NAME#0" acts like
            // NAME, and text after '#' that is not a number throws.
            int hash = parts[i].LastIndexOf('#');
            string name = hash > 0 ? parts[i].Substring(0, hash) : parts[i];
            int k = hash > 0 ? int.Parse(parts[i].Substring(hash + 1)) : 0, seen = 0;
            for (int c = 0; c < t.childCount; c++)
            {
                // With K, only same-named siblings are counted. For children A, B, A, A, the part
                // "A#3" takes the child at index 3, and the other A's are not searched. Without K,
                // each match is tried until one holds the rest of the path.
                if (t.GetChild(c).name != name || (k > 0 && ++seen != k)) continue;
                Transform found = Walk(t.GetChild(c), parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The EventSystem's part: clicks the button if it is active and interactable.</summary>
        static string Click(string path)
        {
            GameObject go = Find(path);
            if (go == null) return "no object " + path;
            Button b = go.GetComponent<Button>();
            if (b == null) return "no button at " + path;
            // The checks run in order: object, button, active, interactable. The first one that
            // fails gives the returned message, and the click is not made.
            if (!b.IsActive()) return "not active: " + path;
            if (!b.IsInteractable()) return "not interactable: " + path;
            try { b.onClick.Invoke(); }
            catch (Exception e)
            {
                // As the EventSystem does, a script's exception is logged and the game goes on.
                Player.Exceptions.Add(e);
                Debug.LogError(e.ToString());
            }
            // "clicked" is returned even when a listener threw.
            return "clicked " + path;
        }

        static string Drag(float[] a)
        {
            // The arguments are x0 y0 x1 y1 and an optional frame count, which defaults to 10.
            // There are frames + 1 pressed frames. For example, from (0,0) to (10,0) with 2
            // frames, the pointer moves to x 0, 5 and 10.
            int frames = a.Length > 4 ? (int)a[4] : 10;
            for (int i = 0; i <= frames; i++)
            {
                float t = i / (float)frames;
                Player.SetMouse(new Vector2(a[0] + (a[2] - a[0]) * t, a[1] + (a[3] - a[1]) * t), true);
                Player.Frame();
            }
            // The release has no frame of its own. Run's frame after the command is where it is
            // seen.
            Player.SetMouse(new Vector2(a[2], a[3]), false);
            return "dragged";
        }

        /// <summary>Every active object under the canvases and the belts, with its text, fill, material and button state.</summary>
        public static string ScreenText()
        {
            StringBuilder sb = new StringBuilder();
            // The header shows the scene name and time to one decimal, for example "scene game at
            // 12.5s".
            sb.AppendFormat(CultureInfo.InvariantCulture, "scene {0} at {1:F1}s\n", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.time);
            foreach (GameObject root in Player.Roots())
            {
                // Only active roots that hold a CanvasScaler or BeltScroll are listed, so the
                // canvases and the belt scroll show.
                if (root.activeInHierarchy && (root.GetComponent<CanvasScaler>() != null || root.GetComponent<BeltScroll>() != null)) Dump(root.transform, 0, sb);
            }
            return sb.ToString().TrimEnd();
        }

        static void Dump(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object is skipped together with its whole subtree, whatever its
            // children's own state.
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            Text text = t.GetComponent<Text>();
            if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text).Append('"');
            Image image = t.GetComponent<Image>();
            // Fill is printed only when it is below 1, to two decimals.
            if (image != null && image.fillAmount < 1) sb.AppendFormat(CultureInfo.InvariantCulture, " fill={0:F2}", image.fillAmount);
            if (image != null && image.material != null) sb.Append(" material=").Append(image.material.name);
            Button button = t.GetComponent<Button>();
            if (button != null) sb.Append(button.interactable ? " [button]" : " [button off]");
            // Lines show their height. Bodies with a Rigidbody2D show their position to two
            // decimals.
            if (t.GetComponent<Engine>() != null) sb.AppendFormat(CultureInfo.InvariantCulture, " y={0:F1}", t.position.y);
            if (t.GetComponent<Rigidbody2D>() != null) sb.AppendFormat(CultureInfo.InvariantCulture, " at ({0:F2}, {1:F2})", t.position.x, t.position.y);
            sb.Append('\n');
            // Children are indented two more spaces and dumped in sibling order.
            foreach (Transform child in Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray()) Dump(child, depth + 1, sb);
        }
    }
}
