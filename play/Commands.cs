/*
 * Runs text commands against the game through Engine, one line at a time. The first word of each
 * line picks a handler. Find and FindType resolve scene objects and game types by name, Get walks
 * member paths by reflection, and most handlers end by advancing Engine a frame so their effects
 * take hold. Dispatch wraps calls into game code, so an exception thrown there is recorded in
 * Engine.Exceptions and printed to standard error, and the run goes on. Malformed commands are
 * caught in Run and answered on output with the help text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Play
{
    // The player's input, one command a line; each prints what it shows to output.
    public static class Commands
    {
        /// <summary>
        /// Numbers are parsed and printed with '.' decimals whatever the machine's locale is.
        /// </summary>
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        const string Help =
            "click NAME | call Type.Method [args] | tap X Y | drag X1 Y1 X2 Y2 | scroll V | key NAME | type NAME TEXT | " +
            "wait SECONDS | get Type.member[.member] | screen | scene NAME|INDEX | quit";

        // Runs one command; false once the game is to stop (quit, or Application.Quit).
        public static bool Run(string line, TextWriter output)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' do nothing, but they still report whether a
            // quit was requested.
            if (line.Length == 0 || line.StartsWith("#"))
                return !Engine.QuitRequested;
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // rest keeps the inner spaces, so a name with spaces survives: "click  Start Button"
            // gives rest "Start Button".
            string rest = line.Substring(words[0].Length).Trim();
            try
            {
                switch (words[0])
                {
                    case "click": Click(rest); break;
                    case "call": Call(words.Skip(1).ToArray(), output); break;
                    // A missing argument raises IndexOutOfRangeException and a bad number raises
                    // FormatException; the filter below catches both and reports them.
                    case "tap": Tap(F(words[1]), F(words[2])); break;
                    case "drag": Drag(F(words[1]), F(words[2]), F(words[3]), F(words[4])); break;
                    case "scroll": Scroll(F(words[1])); break;
                    case "key": Engine.PressButton(rest); Engine.Frame(); break;
                    // The word after "type" is the object name and the rest is the text: "type
                    // Name hello world" gives text "hello world". Cutting words[1].Length off rest
                    // works because rest starts with that word.
                    case "type": Type(words[1], rest.Substring(words[1].Length).Trim()); break;
                    case "wait": Engine.Run(F(words[1])); break;
                    case "get": output.WriteLine($"{words[1]} = {Show(Get(words[1]))}"); break;
                    case "screen": Screen(output); break;
                    case "scene": Engine.LoadScene(rest); Engine.Frame(); break;
                    case "quit": Application.Quit(); break;
                    default: output.WriteLine("unknown command: " + words[0] + "  (" + Help + ")"); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is MissingMemberException
                || e is InvalidCastException || e is OverflowException)
            {
                // Only these exception kinds are reported here; any other kind propagates out of
                // Run.
                output.WriteLine($"{words[0]}: {e.Message}  ({Help})");
            }
            return !Engine.QuitRequested;
        }

        static float F(string s) => float.Parse(s, inv);

        #region Objects

        // The first active object of that name in the loaded scenes; "Parent/Name" narrows it by its parents.
        public static GameObject Find(string name)
        {
            // The path is matched from its last element upward, so "Panel/Start" finds an object
            // named Start whose direct parent is Panel, whatever lies above Panel.
            string[] path = name.Split('/');
            foreach (GameObject go in Engine.Objects())
            {
                if (go.activeInHierarchy && Matches(go.transform, path))
                    return go;
            }
            throw new ArgumentException($"no active object named '{name}'");
        }

        static bool Matches(Transform t, string[] path)
        {
            // A path longer than the object's chain of ancestors fails when t runs out as null.
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || t.name != path[i])
                    return false;
            }
            return true;
        }

        // A game type (the game's scripts, then the stand-in) by its name.
        static System.Type FindType(string name)
        {
            System.Type[] types = typeof(NumberController).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes()).ToArray();
            // Lookup order is full name, then a top-level type by short name, then any type by
            // short name; among duplicates the first in assembly order wins.
            System.Type t = types.FirstOrDefault(x => x.FullName == name)
                ?? types.FirstOrDefault(x => x.Name == name && !x.IsNested)
                ?? types.FirstOrDefault(x => x.Name == name);
            if (t != null)
                return t;
            throw new ArgumentException($"no type named '{name}'");
        }

        // The scene's object of that type, or null for a static member.
        static object Instance(System.Type type)
        {
            if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
                return null;
            // If the scene holds several objects of the type, only the one returned here is used.
            UnityEngine.Object found = UnityEngine.Object.FindObjectOfType(type);
            if (found == null)
                throw new ArgumentException($"no active {type.Name} in the scene");
            return found;
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;

        // Type.member[.member...]: fields or properties of any visibility; a number indexes a list or array.
        public static object Get(string path)
        {
            string[] parts = path.Split('.');
            System.Type type = FindType(parts[0]);
            object value = null;
            // A static first member needs no scene instance; otherwise an instance must exist, or
            // Instance throws.
            bool isStatic = parts.Length > 1 && HasStatic(type, parts[1]);
            if (!isStatic)
                value = Instance(type);
            for (int i = 1; i < parts.Length; i++)
            {
                // A numeric part indexes a list or array: "GameController.BuildingPrefabs.0" reads
                // element 0. An index out of range throws, and Run catches it.
                if (value is IList list && int.TryParse(parts[i], out int index))
                {
                    value = list[index];
                    continue;
                }
                // A null value is allowed only at the first step of a static path; anywhere else
                // it is reported, naming the path up to that point.
                if (value == null && (i > 1 || !isStatic))
                    throw new ArgumentException($"{string.Join(".", parts, 0, i)} is null");
                // Members are looked up on the value's runtime type, so fields that only a
                // subclass declares are still reachable.
                System.Type t = value?.GetType() ?? type;
                FieldInfo f = FindField(t, parts[i]);
                if (f != null)
                {
                    value = f.GetValue(value);
                    continue;
                }
                PropertyInfo p = t.GetProperty(parts[i], Any);
                if (p == null)
                    throw new MissingMemberException($"{t.Name} has no member '{parts[i]}'");
                value = p.GetValue(value);
            }
            return value;
        }

        static bool HasStatic(System.Type type, string name) =>
            (FindField(type, name)?.IsStatic ?? false) || (type.GetProperty(name, Any)?.GetMethod?.IsStatic ?? false);

        static FieldInfo FindField(System.Type t, string name)
        {
            // The base types are walked with DeclaredOnly because FlattenHierarchy does not return
            // private fields declared on base classes.
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f;
            }
            return null;
        }

        static string Show(object v)
        {
            // A destroyed Unity object compares equal to null through Unity's overloaded ==, so it
            // shows as "null".
            if (v == null || (v is UnityEngine.Object o && o == null))
                return "null";
            // string is tested before IEnumerable; otherwise it would print as a list of
            // characters.
            if (v is string s)
                return s;
            if (v is IFormattable fm)
                return fm.ToString(null, inv);
            if (v is IEnumerable e)
                return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            return v.ToString();
        }

        #endregion

        #region Commands

        // Pointer down and click on a UI object: its IPointerDownHandler and IPointerClickHandler components
        // (Button's click calls its onClick).
        static void Click(string name)
        {
            GameObject go = Find(name);
            // The event uses the current mouse position. The down handlers run before the click
            // handlers, the same order as a real press.
            PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
            {
                if (Enabled(h))
                    Dispatch(() => h.OnPointerDown(data));
            }
            foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>())
            {
                if (Enabled(h))
                    Dispatch(() => h.OnPointerClick(data));
            }
            Engine.Frame();
        }

        // Events reach only enabled scripts.
        static bool Enabled(object handler) => !(handler is Behaviour b) || b.enabled;

        static void Dispatch(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                // Reflection wraps a thrown exception in TargetInvocationException; unwrapping it
                // records the game's own error.
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Engine.Exceptions.Add(e);
                Console.Error.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace}");
            }
        }

        // What a UI button's persistent onClick does: Type.Method on the scene's object of that type.
        static void Call(string[] words, TextWriter output)
        {
            int dot = words[0].LastIndexOf('.');
            System.Type type = FindType(words[0].Substring(0, dot));
            string method = words[0].Substring(dot + 1);
            string[] args = words.Skip(1).ToArray();
            // Overloads are told apart only by argument count, and the first method with a
            // matching count is used.
            MethodInfo m = type.GetMethods(Any).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new MissingMemberException($"{type.Name} has no method '{method}' taking {args.Length} argument(s)");
            object target = m.IsStatic ? null : Instance(type);
            // Each argument is converted to its parameter's type. Enum names are case-insensitive,
            // and other types go through ChangeType with the invariant culture.
            object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            object result = null;
            // If the method throws, the error is recorded, result stays null, and the frame still
            // advances.
            Dispatch(() => result = m.Invoke(target, values));
            if (m.ReturnType != typeof(void))
                output.WriteLine($"{words[0]} = {Show(result)}");
            Engine.Frame();
        }

        static object Convert(string s, System.Type t)
        {
            if (t == typeof(string))
                return s;
            if (t.IsEnum)
                return Enum.Parse(t, s, true);
            return System.Convert.ChangeType(s, t, inv);
        }

        // Mouse down and up at a screen point (world selection by raycast).
        static void Tap(float x, float y)
        {
            Engine.SetMousePosition(new Vector3(x, y, 0));
            // The press and the release fall on separate frames, so per-frame code sees the button
            // go down and then come up.
            Engine.SetMouseButton(0, true);
            Engine.Frame();
            Engine.SetMouseButton(0, false);
            Engine.Frame();
        }

        static void Drag(float x1, float y1, float x2, float y2)
        {
            // The drag moves in ten steps, one frame each: dragging from 0 0 to 100 0 moves the
            // pointer 10 pixels a frame, ending exactly on the target before the release.
            const int steps = 10;
            Engine.SetMousePosition(new Vector3(x1, y1, 0));
            Engine.SetMouseButton(0, true);
            Engine.Frame();
            for (int i = 1; i <= steps; i++)
            {
                float t = i / (float)steps;
                Engine.SetMousePosition(new Vector3(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, 0));
                Engine.Frame();
            }
            Engine.SetMouseButton(0, false);
            Engine.Frame();
        }

        static void Scroll(float v)
        {
            Engine.SetAxis("Mouse ScrollWheel", v);
            Engine.Frame();
            // The axis is reset after one frame, so a scroll acts for a single frame only.
            Engine.SetAxis("Mouse ScrollWheel", 0f);
        }

        // An input field's text, then submit.
        static void Type(string name, string text)
        {
            TMP_InputField field = Find(name).GetComponent<TMP_InputField>()
                ?? throw new ArgumentException($"'{name}' has no input field");
            // The text is set first, then onSubmit and onEndEdit are raised with it, as when a
            // user finishes editing. A failure in one listener does not stop the other.
            field.text = text;
            Dispatch(() => field.onSubmit.Invoke(text));
            Dispatch(() => field.onEndEdit.Invoke(text));
            Engine.Frame();
        }

        // The texts on active objects: "name: text", in the scene's order.
        static void Screen(TextWriter output)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"-- screen at {Time.time.ToString("F2", inv)} s --");
            foreach (GameObject go in Engine.Objects())
            {
                // Objects inactive in the hierarchy are skipped, as are disabled text components
                // on active objects.
                if (!go.activeInHierarchy)
                    continue;
                foreach (TMP_Text t in go.GetComponents<TMP_Text>())
                {
                    if (t.enabled)
                        sb.AppendLine($"{go.name}: {t.text}");
                }
            }
            // Everything is collected before writing, so one call prints one whole block.
            output.Write(sb.ToString());
        }

        #endregion
    }
}
