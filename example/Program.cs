// Example: runs the library files in src/UTNotifications and src/Facebook/Unity/Example as their hosts would
// (Scenes.cs builds the objects), on simulated frames, and prints what happens. The first argument, if any, is
// the JSON text for the parser; otherwise a sample text is used (README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;

namespace Example
{
    /// <summary>
    /// Runs six sections in a fixed order. Each section after the JSON one calls Simulation.Reset
    /// and loads its own scene through Scenes before it presses buttons, enters text or searches
    /// for objects by type.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Holds a nested object, an array of numbers and string escapes (a newline and quoted
        /// words), so the parse and both printed forms have these cases to show.
        /// </summary>
        private const string SampleJson =
            "{\"title\": \"Daily bonus\", \"text\": \"Come back!\\nYour \\\"gift\\\" waits\", \"id\": 7, \"when\": {\"hour\": 9, \"days\": [1, 3, 5]}}";

        private static int Main(string[] args)
        {
            // Only the first command-line argument is used; any further arguments are ignored.
            Json(args.Length > 0 ? args[0] : SampleJson);
            PopupMenu();
            RememberedValues();
            ValidatedInput();
            WaitForManager();
            AppLinksPage();
            Simulation.Reset();
            return 0;
        }

        private static void Json(string text)
        {
            Console.WriteLine("== 1 JSON.Parse(" + text + ")");
            JSONNode root;
            // A FormatException ends the section after its message is printed, so serialization
            // below is never reached with a failed parse.
            try { root = JSON.Parse(text); }
            catch (FormatException e) { Console.WriteLine(e.Message); return; }
            // This early return and the one above are what make root non-null at the Serialize
            // call further down.
            if (root == null) { Console.WriteLine("blank text: no tree"); return; }
            Console.WriteLine(root.GetType().Name + " with " + root.Count + " children");
            Console.WriteLine("compact:  " + root);
            Console.WriteLine("indented: " + root.ToString(""));
            // Only an object gets the member reads and edits; an array or a single value goes
            // straight on to serialization.
            if (root is JSONClass obj)
            {
                foreach (KeyValuePair<string, JSONNode> member in obj)
                    Console.WriteLine("read [\"" + member.Key + "\"] = " + member.Value);
                Console.WriteLine("[\"missing\"] == null: " + (root["missing"] == null));
                // Replaces the member at position 0, then writes through two indexers on the key
                // "added", which the object does not hold yet; the printed tree shows what that
                // nested write produced.
                root[0] = new JSONData("changed");
                root["added"]["by"] = new JSONData("example");
                Console.WriteLine("[0] = \"changed\", [\"added\"][\"by\"] = \"example\": " + root);
                Console.WriteLine("Remove(\"added\") -> " + root.Remove("added"));
                Console.WriteLine("Remove(0) -> " + root.Remove(0));
                // root.Count - 1 is worked out after the two removals above, so this removes
                // whichever member is last at that point.
                Console.WriteLine("Remove(last node) -> " + root.Remove(root[root.Count - 1]));
                Console.WriteLine("left: " + root);
            }
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            root.Serialize(writer);
            // Flushing first makes the buffered bytes reach the stream before its Length and
            // contents are printed.
            writer.Flush();
            Console.WriteLine("Serialize: " + stream.Length + " bytes " + BitConverter.ToString(stream.ToArray()));
            // Rewinds to the start so Deserialize reads the bytes just written rather than
            // starting at the end of the stream.
            stream.Position = 0;
            Console.WriteLine("read back: " + JSONNode.Deserialize(new BinaryReader(stream)));
        }

        private static void PopupMenu()
        {
            Console.WriteLine("== 2 Popup and MoreButton");
            Simulation.Reset();
            var more = Scenes.MoreMenu(
                new MoreButton.PopupMenuItem("Notify now", () => Console.WriteLine("action: Notify now")),
                new MoreButton.PopupMenuItem("Cancel all", () => Console.WriteLine("action: Cancel all")));
            // One frame passes before the press and another after it, so the button's reaction has
            // a frame to take effect before FindObjectOfType looks for the Popup.
            Simulation.Frame();
            more.GetComponent<Button>().Press();
            Simulation.Frame();
            var popup = UnityEngine.Object.FindObjectOfType<Popup>();
            Console.WriteLine("press More: popup " + popup?.name + " items: " +
                string.Join(", ", popup.GetComponentsInChildren<Text>().Select(t => t.text)));
            Console.Write("press \"Cancel all\": ");
            // Picks the popup button whose child label reads "Cancel all"; its item action prints
            // the rest of the line that Console.Write started.
            popup.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == "Cancel all").Press();
            // Presses More again with no frame after the item press, then lets a frame pass and
            // prints whether any Popup still exists.
            more.GetComponent<Button>().Press();
            Simulation.Frame();
            Console.WriteLine("press More: popup open " + (UnityEngine.Object.FindObjectOfType<Popup>() != null));
        }

        private static void RememberedValues()
        {
            Console.WriteLine("== 3 RememberValueInputField and RememberValueToggle");
            // Two runs, each with a reset and a rebuilt scene: run 1 shows the starting values and
            // then enters new ones, and run 2 shows what the rebuilt field and toggle hold.
            for (int run = 1; run <= 2; run++)
            {
                Simulation.Reset();
                var (field, toggle) = Scenes.Remembered();
                Simulation.Frame();
                // The printed keys are the SampleUtils.UniqueName results for the two transforms.
                Console.WriteLine("run " + run + ": NameField \"" + field.text + "\", SoundToggle " + toggle.isOn +
                    " (keys " + SampleUtils.UniqueName(field.transform) + ", " + SampleUtils.UniqueName(toggle.transform) + ")");
                // Run 2 stops after printing, so the output ends with the values read back in the
                // rebuilt scene.
                if (run == 2) break;
                field.Enter("Alice");
                toggle.Press();
                Console.WriteLine("entered \"Alice\", tapped the toggle: NameField \"" + field.text + "\", SoundToggle " + toggle.isOn);
            }
        }

        private static void ValidatedInput()
        {
            Console.WriteLine("== 4 ValidatedInputField, ValidatedInputDependent, ButtonHelper");
            Simulation.Reset();
            var (id, title, schedule) = Scenes.Validated();
            var fields = new[] { id, title };
            Simulation.Frame();
            Console.WriteLine("start: " + State(fields, schedule));
            // With the patterns set in Scenes.Validated, "abc" fails the id's "^[0-9]+$" and "42"
            // passes, while "Hello" passes the title's "\S" and " " fails it, because it holds no
            // non-space character.
            foreach (var (field, text) in new[] { (id, "abc"), (id, "42"), (title, "Hello"), (title, " ") })
            {
                field.GetComponent<InputField>().Enter(text);
                // A frame after each entry gives the fields and the button a chance to react
                // before State reads them.
                Simulation.Frame();
                Console.WriteLine(field.name + " \"" + text + "\": " + State(fields, schedule));
            }
        }

        private static string State(ValidatedInputField[] fields, Button schedule)
        {
            // Reads the active flag of the "Incorrect" child that Scenes.Field creates, and Find
            // returns null for a field built without one.
            return string.Join(", ", fields.Select(f => f.name + (f.transform.Find("Incorrect").gameObject.activeSelf ? " Incorrect" : " ok"))) +
                "; ScheduleButton interactable " + schedule.interactable + ", label " + schedule.GetComponentInChildren<Text>().color;
        }

        private static void WaitForManager()
        {
            Console.WriteLine("== 5 WaitForInitialized");
            Simulation.Reset();
            var panel = Scenes.WaitingPanel();
            // One simulated second passes before Initialize is called, showing the panel's state
            // while the manager is still uninitialized.
            Simulation.Run(1f);
            Console.WriteLine("after 1 s: Manager.Initialized " + Manager.Instance.Initialized + ", NotificationsPanel active " + panel.activeSelf);
            // No frame runs between Initialize and the next line, so the printout shows whether
            // the panel turned active during the call itself.
            Manager.Instance.Initialize(false);
            Console.WriteLine("after Initialize: NotificationsPanel active " + panel.activeSelf);
        }

        private static void AppLinksPage()
        {
            Console.WriteLine("== 6 Facebook AppLinks page (Constants.IsMobile " + Constants.IsMobile + ")");
            Simulation.Reset();
            Scenes.AppLinksMenu();
            Simulation.Frame();
            foreach (var label in new[] { "Get App Link", "Fetch Deferred App Link" })
            {
                Console.WriteLine("press \"" + label + "\":");
                // Each label is pressed through the static MenuBase.Press, with a frame after each
                // press before the next label.
                MenuBase.Press(label);
                Simulation.Frame();
            }
        }
    }
}
