/*
 * Drives a scripted session of the game from standard input. Main registers the scene builders,
 * loads the menu scene and runs one frame. It then passes each input line to Execute until input
 * ends or a "quit" line sets EngineHost.QuitRequested. Execute dispatches on a line's first word
 * to engine, plugin, ad and scene calls, and prints any exception as a message instead of
 * stopping. Click and Inspect find an object by name and use reflection to call a component's
 * public method or to print its public fields, and Show formats the values printed.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays the engine's part: loads the first scene, then reads host actions from standard input,
    /// one a line, and prints every log line.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Start();
            string line;
            // QuitRequested is tested before the next read, so after "quit" no further line is
            // consumed; a null from ReadLine (end of input) also ends the loop.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        public static void Start()
        {
            Scenes.Register();
            // Registering first gives the loader a builder for this scene name, and the single
            // frame after it lets the new scene run once before any host line arrives.
            UnitySceneManager.LoadUnityScene(UnitySceneManager.MenuSceneName);
            EngineHost.RunFrames(1);
        }

        public static void Execute(string line)
        {
            // RemoveEmptyEntries collapses runs of spaces, so "frames   3" splits into ["frames",
            // "3"].
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with '#' are skipped silently, without the "> " echo.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            Console.WriteLine("> " + line.Trim());
            try
            {
                // A missing argument surfaces here, for example "frames" alone throws an index
                // error and prints "cannot do that: ..." while the session continues.
                Execute(words);
            }
            catch (Exception e)
            {
                // A host line that can't be carried out (a wrong or missing argument) ends nothing.
                Console.WriteLine("cannot do that: " + e.Message);
            }
        }

        static void Execute(string[] words)
        {
            switch (words[0])
            {
                case "frames": EngineHost.RunFrames(int.Parse(words[1])); break;
                // One frame is run after the release so that code polling input sees it before the
                // next line.
                case "key": EngineHost.ReleaseKey(Enum.Parse<KeyCode>(words[1])); EngineHost.RunFrames(1); break;
                case "click": Click(words); break;
                // The answer is rebuilt from the split words, so a run of spaces inside it becomes
                // a single space.
                case "popup": PluginManager.AnswerPopup(string.Join(" ", words.Skip(1))); break;
                case "ad": VideoAdRequest.HostEndAd(Enum.Parse<VideoAdRequest.AdEnd>(words[1], true)); break;
                // The guard reads words[1], so a bare "ranking" throws and is reported by the
                // caller, while "ranking" followed by any other word falls to the unknown-action
                // default.
                case "ranking" when words[1] == "end": AMPWF.MultiplayerServer.EndRanking(); break;
                // Pause and resume each change both the engine's pause flag and the plugins'
                // background state, keeping the two in step.
                case "pause": EngineHost.SetPaused(true); PluginManager.SetBackground(true); break;
                case "resume": EngineHost.SetPaused(false); PluginManager.SetBackground(false); break;
                case "online": EngineHost.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork); break;
                case "offline": EngineHost.SetReachability(NetworkReachability.NotReachable); break;
                case "car": Scenes.Car(words.Skip(1).ToArray()); break;
                case "inspect": Inspect(words[1]); break;
                case "quit": EngineHost.QuitRequested = true; break;
                default: Console.WriteLine("unknown action: " + words[0]); break;
            }
        }

        /// <summary>
        /// Calls a public method by name that the game's code (not the engine) gives a component of a shown
        /// object, as a UI button's event does.
        /// </summary>
        static void Click(string[] words)
        {
            var target = EngineHost.FindAny(words[1]);
            if (target != null && !target.activeInHierarchy)
            {
                Console.WriteLine(words[1] + " is not shown");
                return;
            }
            // Without a dot in words[2], parts[1] throws only when Invoke is reached, after a
            // component has been found.
            var parts = words[2].Split('.');
            // A missing target gives the same "no ... on ..." message as a missing component; the
            // first component in GetComponents order whose type or a base type matches is used.
            var component = target == null ? null : target.GetComponents<Component>().FirstOrDefault(c => IsA(c.GetType(), parts[0]));
            if (component == null)
            {
                Console.WriteLine("no " + parts[0] + " on " + words[1]);
                return;
            }
            Invoke(component.GetType(), component, parts[1], words.Skip(3).ToArray());
        }

        static void Invoke(Type type, object target, string name, string[] values)
        {
            // Property accessors, event accessors and operators are skipped, as are methods
            // declared in the engine's own assembly, such as those inherited from Component. Among
            // same-name overloads with equal parameter counts the first one GetMethods returns
            // wins, and reflection does not promise that order.
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == name && !m.IsSpecialName && m.GetParameters().Length == values.Length && m.DeclaringType.Assembly != typeof(Component).Assembly);
            if (method == null)
            {
                Console.WriteLine("no " + name + " with " + values.Length + " arguments on " + type.Name);
                return;
            }
            // Conversion runs outside the try below, so a bad argument reaches Execute's handler
            // rather than the log.
            var args = method.GetParameters().Select((p, i) => Convert(values[i], p.ParameterType)).ToArray();
            try
            {
                var result = method.Invoke(target, args);
                if (method.ReturnType != typeof(void)) Console.WriteLine("= " + Show(result));
            }
            catch (TargetInvocationException e)
            {
                // As the engine does with an exception in a button's handler: log it and go on.
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// The walk up the base chain lets a component be named by a base class, and the backtick
        /// test matches generic types: "Foo" matches "Foo`1".
        /// </summary>
        static bool IsA(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.Name == name || type.Name.StartsWith(name + "`")) return true;
            }
            return false;
        }

        static object Convert(string value, Type type)
        {
            // Enum values are parsed by member name, case-sensitive; other types go through
            // ChangeType, which parses with the current culture.
            return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Prints whether the object is active and its components' public fields, as an inspector would.
        /// </summary>
        static void Inspect(string name)
        {
            var target = EngineHost.FindAny(name);
            if (target == null)
            {
                Console.WriteLine(name + ": not found");
                return;
            }
            Console.WriteLine(name + ": active " + target.activeInHierarchy);
            // Only public instance fields are listed, not properties, and Transform is skipped.
            foreach (var component in target.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                var fields = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Select(f => f.Name + "=" + Show(f.GetValue(component)));
                Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields));
            }
        }

        static string Show(object value)
        {
            // The implicit bool test makes a destroyed engine object print "null" even though the
            // reference itself is not null.
            if (value is UnityEngine.Object o) return o ? o.name : "null";
            // Strings are excluded because they are IEnumerable of chars; other collections print
            // recursively, for example an int[] {1, 2} prints "[1, 2]".
            if (value is IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
            return value == null ? "null" : value.ToString();
        }
    }
}
