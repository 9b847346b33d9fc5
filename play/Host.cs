// The host: does Unity's part for the game's scripts. Starts the stand-in server, loads scenes, runs frames and reads the player's commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Host
    {
        /// <summary>
        /// Arguments are read in order: "--data" with a following value sets the data folder and
        /// any other argument becomes the scene, the last one winning; e.g. "--data d Menu" plays
        /// Menu from folder d.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            string scene = "Preloader";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else scene = args[i];
            }
            Play(data, scene, Console.In);
            return 0;
        }

        /// <summary>Starts the stand-in server on answers from the data folder and sends the game to it, then runs the scene and the commands.</summary>
        public static void Play(string data, string scene, TextReader input)
        {
            var server = new GameServer.Server(data) { Log = line => Engine.Print("server: " + line) };
            // The address from Start is put in the GAME_SERVER environment variable before Run
            // loads any scene.
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Start());
            Run(scene, input);
            server.Stop();
        }

        /// <summary>Loads the first scene and runs the commands, one a line, until quit or the end of input.</summary>
        public static void Run(string scene, TextReader input)
        {
            // The builder is set, the first scene loaded and one Step run before the first command
            // is read.
            Engine.SceneBuilder = SceneTable.Build;
            Engine.LoadNow(scene);
            Engine.Step();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped; "quit" must stand alone, so
                // "quit now" goes to Execute as an unknown command.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") { Engine.Print("quit"); return; }
                // A command that throws prints one error line, and the loop moves on to the next
                // line.
                try { Execute(line); }
                catch (Exception e) { Engine.Print("error: " + e.Message); }
            }
        }

        static void Frames(float seconds)
        {
            // Rounds seconds to the nearest whole number of steps, at least one; with a FrameTime
            // of 0.02, 0.5 s gives 25 steps and 0 s gives 1.
            int count = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < count; i++) Engine.Step();
        }

        static void Execute(string line)
        {
            // Splits at the first space only: "type Name hello world" gives command "type" and
            // rest "Name hello world"; with no space rest is empty.
            var parts = line.Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            switch (parts[0])
            {
                case "load":
                    SceneManager.LoadScene(rest);
                    Engine.Step();
                    break;
                case "add":
                    // Tries rest as a full type name in every loaded assembly, then the first
                    // Component type with that short name; if neither exists, First throws.
                    var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(rest)).FirstOrDefault(t => t != null)
                        ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == rest && typeof(Component).IsAssignableFrom(t));
                    Engine.Build(() => Engine.NewSceneObject(type.Name).AddComponent(type));
                    Engine.Step();
                    break;
                case "click":
                    var button = Find(rest).GetComponent<Button>();
                    // The ! test also catches a missing Button; an inactive or non-interactable
                    // button is reported, not clicked, and a Step still runs.
                    if (!button || !button.gameObject.activeInHierarchy || !button.interactable)
                        Engine.Print("error: button not active or not interactable: " + rest);
                    else Guard(() => button.onClick.Invoke());
                    Engine.Step();
                    break;
                case "call":
                    Call(rest);
                    Engine.Step();
                    break;
                case "type":
                    var split = rest.Split(new[] { ' ' }, 2);
                    // No Step follows, so the new text takes effect with a later command; the text
                    // is everything after the path, spaces included, and empty when absent.
                    Find(split[0]).GetComponent<InputField>().text = split.Length > 1 ? split[1] : "";
                    break;
                case "key":
                    // Enum.Parse here is case-sensitive, so the name must match a KeyCode member
                    // exactly; an unknown name throws.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                    Engine.Step();
                    break;
                case "tap":
                    Input.MouseDown(center);
                    Engine.Step();
                    Input.MouseUp(center);
                    Engine.Step();
                    break;
                case "swipe":
                    Input.MouseDown(center);
                    Engine.Step();
                    // With the Step after MouseDown this holds the press about 0.1 s; at FrameTime
                    // 0.02 it adds 4 steps, 5 in all before release.
                    Frames(0.1f - Engine.FrameTime);
                    // The release point moves only on y, by an amount parsed with invariant
                    // culture so "120.5" reads the same in every locale.
                    Input.MouseUp(center + new Vector3(0, float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture), 0));
                    Engine.Step();
                    break;
                case "wait":
                    Frames(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    if (rest.Length == 0) foreach (var root in Roots()) Show(root, 0);
                    else Show(Find(rest), 0);
                    break;
                default:
                    Engine.Print("error: unknown command: " + parts[0]);
                    break;
            }
        }

        /// <summary>
        /// Prints an exception instead of letting it escape, so a failing handler or method does
        /// not stop the command.
        /// </summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Reflection wraps the real exception in TargetInvocationException, hence the
                // unwrapping above; Replace, unlike string.Format, cannot fail on braces in the
                // message.
                Engine.Print("error: {0}: {1}".Replace("{0}", e.GetType().Name).Replace("{1}", e.Message));
            }
        }

        /// <summary>
        /// Expects "path method args" split on single spaces, so no argument may contain a space;
        /// "call Player SetScore 10" calls a public one-parameter SetScore on Player.
        /// </summary>
        static void Call(string rest)
        {
            var words = rest.Split(' ');
            var target = Find(words[0]);
            var args = words.Skip(2).ToArray();
            foreach (var component in target.GetComponents<Component>())
            {
                var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == words[1] && m.GetParameters().Length == args.Length);
                if (method == null) continue;
                // Each argument is converted to its parameter type with invariant culture, e.g.
                // "2.5" to a float 2.5; a failed conversion throws.
                var values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Guard(() => method.Invoke(component, values));
                // Only the first match is invoked; components are tried in order, and overloads
                // with the same parameter count are not told apart.
                return;
            }
            Engine.Print("error: no public method {0} on {1}".Replace("{0}", words[1]).Replace("{1}", words[0]));
        }

        static GameObject[] Roots()
        {
            return Engine.Roots();
        }

        /// <summary>Finds an object by names joined with '/' from a scene root; "name#n" is the n-th child of that name, "#n" the n-th child.</summary>
        public static GameObject Find(string path)
        {
            Transform current = null;
            foreach (var part in path.Split('/'))
            {
                var name = part;
                int index = 0;
                int hash = part.LastIndexOf('#');
                // A numeric suffix after the last # is a zero-based index: "Item#2" is the third
                // child named Item, "#0" the first child of any name, and "A#b" a child named A#b.
                if (hash >= 0 && int.TryParse(part.Substring(hash + 1), out index)) name = part.Substring(0, hash);
                var candidates = current == null ? Roots().Select(g => g.transform) : current.Cast<Transform>();
                var match = candidates.Where(t => name.Length == 0 || t.name == name).Skip(index).FirstOrDefault();
                // An unindexed name that matched no listed child is tried once more with
                // Transform.Find before the lookup fails.
                if (match == null && current != null && index == 0 && name.Length > 0) match = current.Find(name);
                if (match == null) throw new InvalidOperationException("no object at " + path);
                current = match;
            }
            return current.gameObject;
        }

        static void Show(GameObject go, int depth)
        {
            var line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
            if (!go.activeSelf) line.Append(" (inactive)");
            var names = go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
            if (names.Length > 0) line.Append(" [").Append(string.Join(", ", names)).Append("]");
            var input = go.GetComponents<InputField>().FirstOrDefault();
            if (input != null) line.Append(" input=\"").Append(input.text).Append('"');
            var text = go.GetComponents<Text>().FirstOrDefault();
            // Newlines are escaped so each object stays on one line; empty text is omitted.
            if (text != null && text.text.Length > 0) line.Append(" text=\"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var selectable = go.GetComponents<Selectable>().FirstOrDefault();
            if (selectable != null && !selectable.interactable) line.Append(" (not interactable)");
            var image = go.GetComponents<Image>().FirstOrDefault();
            if (image != null && image.overrideSprite != null && image.overrideSprite.name.Length > 0) line.Append(" sprite=").Append(image.overrideSprite.name);
            if (image != null && image.color != Color.white) line.Append(" color=").Append(image.color);
            Engine.Print(line.ToString());
            // Children follow their parent depth-first, inactive ones included.
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
        }
    }
}
