// The host's frame loop and input: loads the scene, runs frames of 1/30 s and carries out the typed
// commands. The command loop and the tests both drive the game through this class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Drives the game one fixed frame at a time through Engine.Step. UI commands resolve a path
    /// against a fresh snapshot of the hierarchy and act only when exactly one reachable object
    /// matches.
    /// </summary>
    public sealed class Driver
    {
        /// <summary>
        /// Also the step size for drags and for the frame that follows each command.
        /// </summary>
        public const float FrameTime = 1f / 30;
        /// <summary>
        /// Shown in the unknown-command message, so a new verb added to Run's switch belongs here
        /// too.
        /// </summary>
        public const string Commands = "screen | click PATH | enter PATH | exit PATH | drag PATH > PATH | point NAME | press NAME | wait SECONDS | quit";

        /// <summary>
        /// The same writer is handed to Engine.Output, so game output and command errors appear on
        /// one stream.
        /// </summary>
        private readonly TextWriter _out;

        public Scene Scene { get; }

        /// <summary>Loads the scene, lets the caller change its inspector values, and runs its first second.</summary>
        public Driver(TextWriter output, string url = null, Action<Scene> inspector = null)
        {
            // Engine is used through static members, so it is reset before this driver sets its
            // output and URL and loads the scene.
            Engine.Reset();
            Engine.Output = _out = output;
            Engine.Url = url;
            Scene = Scene.Load();
            // Runs after loading but before any frame, so the changed values are in place when the
            // first second of frames runs.
            inspector?.Invoke(Scene);
            Wait(1);
        }

        /// <summary>
        /// Read fresh on each call. Once it is set, Wait stops stepping and Run returns false.
        /// </summary>
        public bool Ended => Engine.QuitRequested;

        public void Wait(float seconds)
        {
            // The duration is rounded to whole frames: Wait(1) runs 30 steps, and Wait(0.01)
            // rounds 0.3 down to none. The loop also stops early if a frame requests quit.
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Ended; i--)
                Engine.Step(FrameTime);
        }

        /// <summary>Carries out one command, then runs one frame; false once the run has ended.</summary>
        public bool Run(string line)
        {
            // For " drag A > B ", the verb is "drag" and the argument is "A > B".
            line = line.Trim();
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                // A blank line runs no frame; it only reports whether the run is still going.
                case "":
                    return !Ended;
                // Ends the caller's loop by returning false. It does not set Engine.QuitRequested,
                // so Ended does not change.
                case "quit":
                    return false;
                case "screen":
                    _out.Write(Screen());
                    break;
                case "click":
                    Ui(arg, go => EventSystem().Click(go));
                    break;
                case "enter":
                    Ui(arg, go => EventSystem().Enter(go));
                    break;
                case "exit":
                    Ui(arg, go => EventSystem().Exit(go));
                    break;
                case "drag":
                    // "A > B > C" splits into three parts and gets the usage message, with no
                    // frame run.
                    var parts = arg.Split('>');
                    if (parts.Length != 2)
                    {
                        _out.WriteLine("usage: drag PATH > PATH");
                        return !Ended;
                    }
                    // Each path is resolved in turn, and if either is missing or ambiguous nothing
                    // is dragged. The callback steps one frame so that frames can run during the
                    // drag.
                    Ui(parts[0].Trim(), from => Ui(parts[1].Trim(), to =>
                        EventSystem().Drag(from, to.transform.position, 5, () => Engine.Step(FrameTime))));
                    break;
                case "point":
                case "press":
                    // Targets only non-UI objects that have an enabled BoxCollider on screen.
                    // Press passes true as SetMouse's second argument, and point passes false.
                    var target = Find(arg, o => WorldPoint(o) != null, View());
                    if (target != null)
                        Engine.SetMouse(WorldPoint(target).Value, verb == "press");
                    break;
                case "wait":
                    // Parsing uses the invariant culture, so "0.5" reads the same on every locale.
                    if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                    {
                        _out.WriteLine("usage: wait SECONDS");
                        return !Ended;
                    }
                    Wait(seconds);
                    break;
                default:
                    _out.WriteLine($"unknown command \"{verb}\"; commands: {Commands}");
                    return !Ended;
            }
            // One more frame lets the command's effects settle before the next line. It is skipped
            // if quit was requested during the command.
            if (!Ended)
                Engine.Step(FrameTime);
            return !Ended;
        }

        private EventSystem EventSystem() => Scene.EventSystem;

        private void Ui(string path, Action<GameObject> act)
        {
            // One snapshot serves both the path lookup and Covered's drawing order.
            var view = View();
            var go = Find(path, o => UiReachable(o, view), view);
            if (go != null)
                act(go);
        }

        /// <summary>
        /// Shown, on screen, not behind a group that lets no pointer through, and not covered by a
        /// raycast-target graphic drawn after it (a dialog's blocker, say).
        /// </summary>
        private bool UiReachable(GameObject go, List<(string path, GameObject go)> view)
        {
            // The transform's position is compared directly with the screen's pixel bounds.
            if (!(go.transform is RectTransform) || !CanvasGroup.IsVisible(go) || !OnScreen(go.transform.position))
                return false;
            // Walks from the object up to the root. Any enabled group with blocksRaycasts off,
            // such as a closed widget made by Make.Show, blocks the object even when it is
            // visible.
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts))
                    return false;
            return !Covered(go, view);
        }

        /// <summary>Whether the canvas's raycaster finds, at the object's place, a graphic drawn after it and not part of it.</summary>
        private bool Covered(GameObject go, List<(string path, GameObject go)> view)
        {
            var hits = new List<RaycastResult>();
            // Raycasts at the object's position with the GUI manager's GraphicRaycaster.
            Scene.GUIManager.GetComponent<GraphicRaycaster>().Raycast(new PointerEventData(EventSystem()) { position = go.transform.position }, hits);
            var index = view.FindIndex(v => v.go == go);
            // A hit that comes later in the depth-first view is drawn later. Hits on the object or
            // its descendants are excluded, so a button's own caption does not cover it.
            return hits.Any(h => view.FindIndex(v => v.go == h.gameObject) > index && !Below(h.gameObject.transform, go.transform));
        }

        /// <summary>
        /// Also true when t is the ancestor itself.
        /// </summary>
        private static bool Below(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
                if (t == ancestor)
                    return true;
            return false;
        }

        /// <summary>The screen point of an enabled collider on or under the object, when it is on screen.</summary>
        private static Vector3? WorldPoint(GameObject go)
        {
            // Returns the first enabled BoxCollider whose centre projects onto the screen,
            // checking the object itself before its children. Z is set to zero.
            if (go.transform is RectTransform || !go.activeInHierarchy || Camera.main == null)
                return null;
            foreach (var box in go.GetComponentsInChildren<BoxCollider>())
            {
                if (!box.enabled)
                    continue;
                var point = Camera.main.WorldToScreenPoint(box.transform.TransformPoint(box.center));
                if (OnScreen(point))
                    return new Vector3(point.x, point.y, 0);
            }
            return null;
        }

        /// <summary>
        /// The bounds are inclusive, so a point exactly at the screen's width or height still
        /// counts.
        /// </summary>
        private static bool OnScreen(Vector3 p) => p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height;

        /// <summary>The one reachable object whose path is the given one or ends with it.</summary>
        private GameObject Find(string path, Func<GameObject, bool> reachable, List<(string path, GameObject go)> view)
        {
            // The path matches whole or as a suffix at a segment boundary, so "Play" finds
            // "Canvas/Menu/Play" but not "Canvas/Menu/Replay".
            var found = view.Where(p => (p.path == path || p.path.EndsWith("/" + path)) && reachable(p.go)).ToList();
            if (found.Count == 1)
                return found[0].go;
            // When a path is ambiguous, every match is listed so a longer suffix or a #index can
            // be typed instead.
            _out.WriteLine(found.Count == 0
                ? $"nothing reachable is named \"{path}\""
                : $"\"{path}\" names {found.Count} objects: {string.Join(", ", found.Select(f => f.path))}");
            return null;
        }

        /// <summary>Every object with its path; siblings that share a name get #index.</summary>
        private static List<(string path, GameObject go)> View() => All().ToList();

        private static IEnumerable<(string path, GameObject go)> All()
        {
            // Roots are pushed in reverse and children last to first, so pops come out in
            // hierarchy order. Roots A and B, with A's children A1 and A2, give A, A/A1, A/A2, B.
            var stack = new Stack<(string, Transform)>();
            foreach (var root in Engine.Roots.Reverse())
                stack.Push(("", root));
            while (stack.Count > 0)
            {
                var (prefix, t) = stack.Pop();
                var path = prefix + Segment(t);
                yield return (path, t.gameObject);
                for (int i = t.childCount - 1; i >= 0; i--)
                    stack.Push((path + "/", t.GetChild(i)));
            }
        }

        private static string Segment(Transform t)
        {
            // Two siblings named "Item" at indexes 0 and 2 become "Item#0" and "Item#2". A name
            // that occurs once stays plain.
            var siblings = t.parent == null ? Engine.Roots : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).ToList();
            return siblings.Count(s => s.name == t.name) > 1 ? $"{t.name}#{t.GetSiblingIndex()}" : t.name;
        }

        /// <summary>
        /// What is on screen, in hierarchy order: texts, images showing a sprite, buttons that can be
        /// pressed; then the sounds that can be heard.
        /// </summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            var view = View();
            foreach (var (path, go) in view)
            {
                // One object can produce several lines, one each for its button, text and image.
                if (!(go.transform is RectTransform) || !go.activeInHierarchy || !OnScreen(go.transform.position))
                    continue;
                var button = go.GetComponent<Button>();
                // Applies UiReachable's checks except the walk over ancestor groups for
                // blocksRaycasts.
                if (button != null && button.IsClickable() && CanvasGroup.IsVisible(go) && !Covered(go, view))
                    sb.AppendLine($"[{path}]");
                var text = go.GetComponent<TMP_Text>();
                if (text != null && text.IsVisible() && !string.IsNullOrWhiteSpace(text.text))
                    sb.AppendLine($"{path}: {Regex.Replace(text.text, @"\s*\n\s*", " ").Trim()}");
                var image = go.GetComponent<Image>();
                if (image != null && image.IsVisible() && image.sprite != null)
                    sb.AppendLine($"{path}: <{image.sprite.name}>");
            }
            // Sounds come after all UI lines, in FindObjectsOfType order rather than hierarchy
            // order.
            foreach (var source in Object.FindObjectsOfType<AudioSource>())
            {
                var mixer = source.outputAudioMixerGroup != null ? source.outputAudioMixerGroup.audioMixer : null;
                // If the mixer has no readable MasterVolume, the source is treated as not muted.
                var muted = mixer != null && mixer.GetFloat("MasterVolume", out var volume) && volume <= -80;
                if (source.isPlaying && source.volume > 0.001f && !muted)
                    sb.AppendLine("sound: " + source.clip.name);
            }
            return sb.ToString();
        }
    }
}
