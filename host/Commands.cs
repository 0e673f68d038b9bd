/*
 * Turns text lines into player actions on the running game and writes replies to the TextWriter it
 * was built with. Execute splits a line into words and picks one of three commands: run advances
 * the engine loop by a number of seconds, tap clicks a control, and screen lists what the UI
 * shows. Tap takes one of two routes: a target containing a slash is a hierarchy path handled by
 * Press, and anything else is a Type.Method call made by reflection with string arguments
 * converted to the parameter types. Screen and Press share PathOf, so any path Screen prints can
 * be given back to tap.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    // The device of the game's player, one command a line: run S, tap Type.Method [args], screen.
    public class Commands
    {
        /// <summary>
        /// Receives usage messages, tap failures and screen listings; Program passes Console.Out.
        /// </summary>
        private readonly TextWriter output;

        public Commands(TextWriter output)
        {
            this.output = output;
        }

        public void Execute(string line)
        {
            // Runs of spaces or tabs yield no empty words, so "  tap  A.B 3 " gives tap, A.B and
            // 3.
            string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # are skipped without any reply.
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            switch (words[0])
            {
                case "run":
                    float seconds;
                    // Exactly one argument is required, so "run 1 2" prints usage; invariant
                    // culture makes "0.5" parse the same under any machine locale.
                    if (words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) EngineLoop.Run(seconds);
                    else output.WriteLine("usage: run SECONDS");
                    break;
                case "tap":
                    // Every word after the target is passed on as a raw string; Arguments converts
                    // them once a method is chosen.
                    if (words.Length >= 2) Tap(words[1], words.Skip(2).ToArray());
                    else output.WriteLine("usage: tap Type.Method [args]");
                    break;
                case "screen":
                    Screen();
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        // The control the scene wires to that public handler of the live component of that type. The finger goes
        // down in the next frame (mouse button 0), then the control gets its click, as Unity's comes on the lift.
        public void Tap(string target, string[] args)
        {
            // The press and its frame come before the target is checked, so even a malformed
            // target or path costs one frame.
            Input.Press();
            EngineLoop.Frame();
            // A slash means a path as printed by Screen; a bare object name without a slash goes
            // down the Type.Method route instead.
            if (target.Contains("/"))
            {
                Press(target);
                return;
            }
            // Splitting at the last dot keeps namespaces in the type part: "A.B.C.Close" gives
            // type "A.B.C" and method "Close"; no dot or a leading dot gives usage.
            int dot = target.LastIndexOf('.');
            if (dot <= 0)
            {
                output.WriteLine("usage: tap Type.Method [args]");
                return;
            }
            string typeName = target.Substring(0, dot);
            string methodName = target.Substring(dot + 1);
            // Short and full names both match, and types sharing a short name are tried in turn
            // until one has both a fitting method and a live object.
            foreach (Type type in ComponentTypes().Where(t => t.Name == typeName || t.FullName == typeName))
            {
                MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == methodName && Accepts(m, args.Length));
                if (method == null) continue;
                // Only the first object found is called, even if several are live.
                Object live = Object.FindObjectsOfType(type).FirstOrDefault();
                if (live == null) continue;
                try
                {
                    // A failed argument conversion throws here before the handler runs and lands
                    // in the second catch, which reports it to output.
                    method.Invoke(live, Arguments(method, args));
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps the handler's own exception, so the inner one is what goes
                    // to the engine's log.
                    EngineLoop.LogException(e.InnerException);
                }
                catch (Exception e)
                {
                    output.WriteLine("tap " + target + ": " + e.Message);
                }
                // One attempt per tap: whether the call succeeded or threw, no other matching type
                // is tried.
                return;
            }
            output.WriteLine("tap " + target + ": no live control with that handler");
        }

        // A control the game wires in code (a Button's onClick, a pointer-click trigger), by its object's path as
        // `screen` shows it: the player presses it.
        private void Press(string path)
        {
            // Inactive objects are skipped; when several active objects share the same path, the
            // first one found is pressed.
            Transform control = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.activeInHierarchy && PathOf(t) == path);
            if (control == null)
            {
                output.WriteLine("tap " + path + ": no active control there");
                return;
            }
            try
            {
                var button = control.GetComponent<Button>();
                // The Button fires only when interactable; the pointer-click handlers below are
                // called either way, each with a fresh event.
                if (button != null && button.interactable) button.onClick.Invoke();
                foreach (IPointerClickHandler handler in control.GetComponents<Component>().OfType<IPointerClickHandler>())
                {
                    handler.OnPointerClick(new PointerEventData());
                }
            }
            catch (Exception e)
            {
                // An exception ends the remaining handlers and goes to the engine log, as handler
                // failures in Tap do.
                EngineLoop.LogException(e);
            }
        }

        private static IEnumerable<Type> ComponentTypes()
        {
            // The game's assembly and the engine's are scanned; only Component types qualify,
            // since only those can be found live in a scene.
            return new[] { typeof(SceneIsland).Assembly, typeof(GameObject).Assembly }
                .SelectMany(a => a.GetTypes())
                .Where(t => typeof(Component).IsAssignableFrom(t));
        }

        private static bool Accepts(MethodInfo m, int count)
        {
            ParameterInfo[] ps = m.GetParameters();
            // The count must lie between the required and total parameter counts: M(int a, int b =
            // 2) accepts one or two arguments.
            return count <= ps.Length && count >= ps.Count(p => !p.IsOptional);
        }

        private static object[] Arguments(MethodInfo m, string[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            var values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                // Missing trailing arguments take the declared defaults, which Accepts has ensured
                // exist.
                if (i >= args.Length) values[i] = ps[i].DefaultValue;
                else if (t.IsEnum) values[i] = Enum.Parse(t, args[i], true);
                else if (t == typeof(PointerEventData)) values[i] = new PointerEventData { position = Point(args[i]) };
                else values[i] = Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
            }
            return values;
        }

        // A pointer's screen position, "x,y".
        private static Vector2 Point(string xy)
        {
            // Without a comma v has one entry and v[1] throws; "120,40" gives (120, 40).
            string[] v = xy.Split(',');
            return new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture));
        }

        // The renderer's text stand-in: each active UI element that shows something, with its object's path.
        public void Screen()
        {
            foreach (Behaviour b in Object.FindObjectsOfType<Behaviour>())
            {
                string shown = Shown(b);
                if (shown != null) output.WriteLine(PathOf(b.transform) + ": " + shown);
            }
        }

        private static string Shown(Behaviour b)
        {
            var text = b as Text;
            // Empty text is left out; newlines are escaped so each element stays on one output
            // line.
            if (text != null) return text.text.Length == 0 ? null : "Text \"" + text.text.Replace("\n", "\\n") + "\"";
            var image = b as Image;
            // An image without a sprite is left out; the fill shows only below 1, so 0.256 prints
            // as "0.26".
            if (image != null) return image.sprite == null ? null : "Image " + image.sprite.name + (image.fillAmount < 1f ? " " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : "");
            var slider = b as Slider;
            // At most two decimals: 0.5 prints "0.5", 0.333 prints "0.33".
            if (slider != null) return "Slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            var toggle = b as Toggle;
            if (toggle != null) return "Toggle " + (toggle.isOn ? "on" : "off");
            return null;
        }

        private static string PathOf(Transform t)
        {
            // Names are joined from the root down, as in "Canvas/Panel/Btn"; names need not be
            // unique, so a path can fit several objects.
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent)
            {
                path = p.name + "/" + path;
            }
            return path;
        }
    }
}
