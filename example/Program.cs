// The host's part, as the engine's scene would do it: puts the game's start object into the empty
// world, then runs the loop from lines read on standard input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Qarth;
using SydaTia.Game;

namespace Example
{
    /// <summary>
    /// Drives the game from standard input, as the host: a command per line, echoed and then run,
    /// with one frame step between setup and the first command.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Invariant culture lets float.Parse read "0.5" and lets the "0.00" format in Show
            // write a dot on any machine locale. The default for new threads and the current
            // thread are both set.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            new GameObject("GameplayMgr").AddComponent<GameplayMgr>();
            // One Step runs before any input is read, so the start object gets a frame before the
            // first command.
            Engine.Step();
            string line;
            // Reading stops at end of input or at "quit". Blank lines and lines starting with "#"
            // are skipped without echo. An exception from any command (a bad number, a missing
            // word, an unknown panel) is printed as "error:" and the loop goes on.
            while ((line = Console.ReadLine()) != null)
            {
                // RemoveEmptyEntries drops repeated spaces, so "tap  A/B" gives ["tap", "A/B"]. A
                // path with a space in it cannot be given.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                Console.WriteLine("> " + line.Trim());
                try
                {
                    Run(words);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    Engine.Run(float.Parse(words[1]));
                    break;
                case "show":
                    foreach (GameObject root in Engine.Roots)
                    {
                        Show(root, root.name);
                    }
                    break;
                case "tap":
                    // A tap is a hold of zero seconds: Press still calls Engine.Run(0) between the
                    // down and the up.
                    Press(words[1], 0);
                    break;
                case "hold":
                    Press(words[1], float.Parse(words[2]));
                    break;
                case "open":
                    // Words after the panel name become the panel's args, e.g. "open
                    // GuideTipsPanel hi" gives ["hi"]. With "open" alone the size is -1 and the
                    // array creation throws, which Main prints as an error.
                    object[] args = new object[words.Length - 2];
                    for (int i = 0; i < args.Length; i++)
                    {
                        args[i] = Arg(words[i + 2]);
                    }
                    // Enum.Parse here is case-sensitive, and a name that is not a UIID throws.
                    TMonoSingleton<UIMgr>.S.OpenPanel(Enum.Parse<UIID>(words[1]), args);
                    Engine.Step();
                    break;
                default:
                    Console.WriteLine("commands: wait S, show, tap PATH, hold PATH S, open PANEL [args], quit");
                    break;
            }
        }

        /// <summary>
        /// Int is tried before float, so "3" becomes int 3, "0.5" becomes float 0.5, and "hi" stays
        /// a string.
        /// </summary>
        static object Arg(string word)
        {
            int i;
            float f;
            if (int.TryParse(word, out i))
            {
                return i;
            }
            return float.TryParse(word, out f) ? (object)f : word;
        }

        static void Show(GameObject go, string path)
        {
            // Returning on an inactive object skips its whole subtree, so only objects whose
            // parents are all active get printed.
            if (!go.activeSelf)
            {
                return;
            }
            StringBuilder sb = new StringBuilder(path);
            Text text = go.Find(typeof(Text)) as Text;
            TextMesh mesh = go.Find(typeof(TextMesh)) as TextMesh;
            Selectable button = go.Find(typeof(Selectable)) as Selectable;
            // Toggle derives from Selectable, so a toggle line carries both a button mark and
            // "[on]" or "[off]".
            Toggle toggle = button as Toggle;
            if (text != null || mesh != null)
            {
                // When an object has both, the Text component wins over the TextMesh.
                sb.Append(" \"").Append(text != null ? text.text : mesh.text).Append('"');
            }
            if (button != null)
            {
                sb.Append(button.interactable ? " [button]" : " [button, not interactable]");
            }
            if (toggle != null)
            {
                sb.Append(toggle.isOn ? " [on]" : " [off]");
            }
            if (go.Find(typeof(Rigidbody2D)) != null)
            {
                sb.Append(" y=").Append(go.transform.position.y.ToString("0.00"));
            }
            Console.WriteLine(sb);
            foreach (Transform child in go.transform.m_Children)
            {
                Show(child.gameObject, path + "/" + child.name);
            }
        }

        /// <summary>
        /// Presses, waits the seconds, and releases, if the button is there and active.
        /// </summary>
        static void Press(string path, float seconds)
        {
            GameObject go = Engine.Find(path);
            Selectable button = go == null ? null : go.Find(typeof(Selectable)) as Selectable;
            // A missing object, one with no Selectable, or one under an inactive parent prints the
            // message instead of throwing.
            if (button == null || !go.activeInHierarchy)
            {
                Console.WriteLine("no active button at " + path);
                return;
            }
            // The down and up events get null event data. On a LongClickBtn, "hold PATH 1" passes
            // 0.5 s, fires onLonClick at once, then again every 0.1 s until the up.
            button.OnPointerDown(null);
            Engine.Run(seconds);
            button.OnPointerUp(null);
            Engine.Step();
        }
    }
}
