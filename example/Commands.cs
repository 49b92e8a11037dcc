using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The player's hands: one command a line, then a few frames. Buttons are pressed as their onClick
    /// wiring does it: the scene's handler is called with the button from its serialized field.
    /// </summary>
    public static class Commands
    {
        /// <summary>Frames run after each command.</summary>
        public const int Frames = 10;

        /// <summary>Runs one command line, writing what it shows to output; false once the game quits.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return !Engine.QuitRequested;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            string error;
            float x = 0f, y = 0f;
            switch (words[0])
            {
                case "press":
                    error = Press(words, null, output);
                    break;
                case "slider":
                    error = words.Length == 4 && Number(words[3], out x) ? Press(words.Take(3).ToArray(), x, output)
                        : "usage: slider <Component>.<Handler> <field> <value>";
                    break;
                case "type":
                case "type!":
                    error = Keys(words[0] == "type!", rest, output);
                    break;
                case "key":
                    KeyCode key;
                    error = Enum.TryParse(rest, true, out key) && Enum.IsDefined(typeof(KeyCode), key) ? null : "no such key: " + rest;
                    if (error == null)
                        Engine.PressKey(key);
                    break;
                case "axis":
                    error = words.Length == 3 && Number(words[2], out x) ? null : "usage: axis <name> <value>";
                    if (error == null)
                        Engine.SetAxis(words[1], x);
                    break;
                case "drag":
                    error = words.Length == 3 && Number(words[1], out x) && Number(words[2], out y) ? Drag(x, y, output) : "usage: drag <dx> <dy>";
                    break;
                case "wait":
                    if (words.Length == 2 && Number(words[1], out x))
                    {
                        Play(Engine.Frames(x));
                        return !Engine.QuitRequested;
                    }
                    error = "usage: wait <seconds>";
                    break;
                case "show":
                    Show(output);
                    return !Engine.QuitRequested;
                case "quit":
                    return false;
                default:
                    error = "unknown command: " + words[0];
                    break;
            }
            if (error != null)
            {
                output.WriteLine(error);
                return !Engine.QuitRequested;
            }
            Play(Frames);
            return !Engine.QuitRequested;
        }

        /// <summary>
        /// Runs frames, each leaving the game's other threads (Parse answers, encoders) a moment, as
        /// frames take real time in the player.
        /// </summary>
        static void Play(int frames)
        {
            for (int i = 0; i < frames && !Engine.QuitRequested; i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>press Component.Handler [field|label]: the handler gets the field's object, or the item on
        /// screen with that label (or the component of the handler's parameter type on it); a slider's value is set first.</summary>
        static string Press(string[] words, float? value, TextWriter output)
        {
            string[] target = words.Length >= 2 && words.Length <= 3 ? words[1].Split('.') : new string[0];
            if (target.Length != 2)
                return "usage: " + words[0] + " <Component>.<Handler> <field>" + (value.HasValue ? " <value>" : "");
            Component component = Active(target[0]);
            if (component == null)
                return "no such component: " + target[0];
            object argument = null;
            if (words.Length == 3)
            {
                FieldInfo field = Placeholders.Field(component.GetType(), words[2]);
                // Else an item on screen that its label names (clones no field holds, e.g. the country grid's).
                argument = field != null ? field.GetValue(component) : Engine.SceneObjects.FirstOrDefault(go => go.activeInHierarchy
                    && go.GetComponent<Selectable>() != null && OnScreen(go.transform) && go.GetComponentInChildren<Text>()?.text == words[2]);
                if (argument == null && field == null)
                    return "no such field: " + words[2];
                // A uGUI control that is not interactable takes no click.
                Selectable selectable = As(argument, typeof(Selectable)) as Selectable;
                if (selectable != null && !selectable.interactable)
                    return "not interactable: " + words[2];
            }
            int count = words.Length == 3 ? 1 : 0;
            MethodInfo handler = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == count
                    && (count == 0 || As(argument, m.GetParameters()[0].ParameterType) != null));
            if (handler == null)
                return "no such handler: " + words[1] + (count == 1 ? "(" + words[2] + ")" : "");
            object[] arguments = count == 0 ? null : new[] { As(argument, handler.GetParameters()[0].ParameterType) };
            if (value.HasValue)
            {
                Slider slider = argument as Slider;
                if (slider == null)
                    return "not a slider: " + words[2];
                slider.value = value.Value;
            }
            Call(() => handler.Invoke(component, arguments), output);
            return null;
        }

        /// <summary>type text: the on-screen keyboard's keys; type! backspace|okay|cancel.</summary>
        static string Keys(bool special, string text, TextWriter output)
        {
            Keyboard keyboard = Object.FindObjectOfType<Keyboard>();
            if (keyboard == null)
                return "no such component: Keyboard";
            if (!special)
                Call(() => keyboard.OnKey(text), output);
            else if (text == "backspace")
                Call(keyboard.Backspace, output);
            else if (text == "okay")
                Call(keyboard.Submit, output);
            else if (text == "cancel")
                Call(keyboard.Cancel, output);
            else
                return "no such key: " + text;
            return null;
        }

        /// <summary>A pointer drag on the menu camera, as the event system sends it: down, drag, up.</summary>
        static string Drag(float dx, float dy, TextWriter output)
        {
            CameraDrag drag = (CameraDrag)Active("CameraDrag");
            if (drag == null)
                return "no such component: CameraDrag";
            Call(() =>
            {
                drag.OnPointerDown(new PointerEventData());
                drag.OnDrag(new PointerEventData { delta = new Vector2(dx, dy) });
            }, output);
            Play(Frames);
            Call(() => drag.OnPointerUp(new PointerEventData()), output);
            return null;
        }

        /// <summary>
        /// The scene, then each Text on screen (active, enabled, not empty, not on a hidden canvas or
        /// the unrevealed results panel) as "object: text", then the popup's texts when it is open.
        /// </summary>
        static void Show(TextWriter output)
        {
            output.WriteLine("scene: " + Engine.CurrentScene);
            Component popup = Manager.Canvas ? Placeholders.Get<Component>(Manager.Canvas, "canvasPopup") : null;
            string popupLines = string.Empty;
            foreach (GameObject go in Engine.SceneObjects)
            {
                Text text = go.GetComponent<Text>();
                if (text == null || !text.enabled || !go.activeInHierarchy || string.IsNullOrEmpty(text.text) || !OnScreen(go.transform))
                    continue;
                string shown = go.name + ": " + text.text.Replace("\n", " / ");
                if (popup && go.GetComponentInParent<UICanvasSwitcher>() == popup)
                    popupLines += "popup " + shown + Environment.NewLine;
                else
                    output.WriteLine(shown);
            }
            output.Write(popupLines);
        }

        static bool OnScreen(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                UICanvasSwitcher canvas = t.GetComponent<UICanvasSwitcher>();
                if (canvas != null && !canvas.GetComponent<CanvasGroup>().blocksRaycasts)
                    return false;
                // The results panel is off screen until its animation reveals it.
                UIMenuResults results = t.parent ? t.parent.GetComponent<UIMenuResults>() : null;
                Animator panel = results ? Placeholders.Get<Animator>(results, "panelResults") : null;
                if (panel != null && panel.transform == t && !panel.GetCurrentAnimatorStateInfo(0).IsName("Results_reveal"))
                    return false;
            }
            return true;
        }

        /// <summary>The first enabled component of that type (or base type) name on an active scene object.</summary>
        static Component Active(string typeName)
        {
            return Object.FindObjectsOfType<Component>().FirstOrDefault(c => (!(c is Behaviour) || ((Behaviour)c).enabled) && Named(c.GetType(), typeName));
        }

        static bool Named(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
                if (type.Name == name)
                    return true;
            return false;
        }

        /// <summary>The argument as the parameter type: itself, or that component on its object.</summary>
        static object As(object argument, Type type)
        {
            if (type.IsInstanceOfType(argument))
                return argument;
            GameObject go = argument as GameObject ?? (argument as Component)?.gameObject;
            return go == null ? null : go.GetComponentsInChildren<Component>().FirstOrDefault(c => c.gameObject == go && type.IsInstanceOfType(c));
        }

        /// <summary>Runs a handler while the frame lock is held; its exception is printed, as Unity logs it.</summary>
        static void Call(Action action, TextWriter output)
        {
            lock (Engine.Gate)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    output.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e));
                }
            }
        }

        static bool Number(string text, out float value)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
