using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Runs the host as the player does: a scene, then commands, one a line; the answers may be changed for one run.</summary>
    public static class Game
    {
        static readonly string bin = AppContext.BaseDirectory;

        /// <summary>The login that the README's sample session makes, ending in MainMenu.</summary>
        public const string Login = @"
call World OnNormalLoginClicked
type PopUp/PopUpContainer/LoginForm(Clone)/Email player@example.com
type PopUp/PopUpContainer/LoginForm(Clone)/Password secret
click PopUp/PopUpContainer/LoginForm(Clone)/Ok
wait 1
";

        /// <summary>Runs the commands after the README's login, from Preloader.</summary>
        public static string LoggedIn(string commands, Dictionary<string, string> answers = null)
        {
            return Run("wait 1\n" + Login + commands, "Preloader", answers);
        }

        /// <summary>Answers for the game API's endpoints: endpoint, JSON text (or null for none), and so on.</summary>
        public static Dictionary<string, string> Answers(params string[] endpointAndJson)
        {
            var answers = new Dictionary<string, string>();
            for (int i = 0; i < endpointAndJson.Length; i += 2) answers["blog/public/api/" + endpointAndJson[i] + ".json"] = endpointAndJson[i + 1];
            return answers;
        }

        /// <summary>How often the text stands in the output.</summary>
        public static int Count(this string output, string text)
        {
            return Regex.Matches(output, Regex.Escape(text)).Count;
        }

        /// <summary>Runs the commands in a new host process; answers maps a data path (e.g. "blog/public/api/is_this_you.json") to the text that answers it instead, or to null for no answer (404); settings are the host's environment settings (e.g. FB_ID).</summary>
        public static string Run(string commands, string scene = "Preloader", Dictionary<string, string> answers = null, Dictionary<string, string> settings = null)
        {
            var args = new List<string> { Path.Combine(bin, "Play.dll") };
            string data = null;
            if (answers != null)
            {
                data = Path.Combine(Path.GetTempPath(), "fishing-data-" + Guid.NewGuid().ToString("N"));
                Copy(Path.Combine(bin, "data"), data);
                foreach (var answer in answers)
                {
                    var file = Path.Combine(data, answer.Key);
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    if (answer.Value == null) File.Delete(file);
                    else File.WriteAllText(file, answer.Value);
                }
                args.Add("--data");
                args.Add(data);
            }
            args.Add(scene);
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var arg in args) start.ArgumentList.Add(arg);
            if (settings != null) foreach (var setting in settings) start.Environment[setting.Key] = setting.Value;
            try
            {
                using (var process = Process.Start(start))
                {
                    process.StandardInput.Write(commands + "\nquit\n");
                    process.StandardInput.Close();
                    var output = process.StandardOutput.ReadToEndAsync();
                    Assert.True(process.WaitForExit(120000), "the host did not end");
                    return output.Result;
                }
            }
            finally
            {
                if (data != null) Directory.Delete(data, true);
            }
        }

        static void Copy(string from, string to)
        {
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(dir.Replace(from, to));
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(file, file.Replace(from, to));
        }

        /// <summary>The lines of the output after the last line that starts with the marker (e.g. "scene: MainMenu").</summary>
        public static string After(this string output, string marker)
        {
            int at = output.LastIndexOf(marker, StringComparison.Ordinal);
            Assert.True(at >= 0, "no '" + marker + "' in:\n" + output);
            return output.Substring(at);
        }
    }
}
