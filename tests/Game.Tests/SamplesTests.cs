/*
 * Exercises sample and helper code through small scenes built by Scenes rather than through the
 * game. The JSON tests parse, edit, remove, print and binary-serialize nodes. The UI tests press
 * buttons, enter text and advance frames with Simulation, then read the components back. Log
 * output is collected where the code under test reports only by logging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    // The library files the example runs: the notifications sample scripts, the JSON parser, the App Links page.
    public class SamplesTests : EngineTest
    {
        [Fact]
        public void JsonIsParsedIntoNestedNodesChangedAndPrinted()
        {
            var root = JSON.Parse(" {\"a\": 1, \"b\": {\"c\": [true, null]}} ");
            Assert.IsType<JSONClass>(root);
            Assert.IsType<JSONArray>(root["b"]["c"]);
            Assert.Equal("null", root["b"]["c"][1].Value);
            // A missing key compares equal to null. Assigning through one, as root["d"]["e"] does
            // below, still creates the object on the way.
            Assert.True(root["b"]["x"] == null);

            root["a"] = new JSONData("2");
            root["b"] = new JSONArray();
            root["d"]["e"] = new JSONData("x");
            // Compact printing writes every value as a quoted string, even the number 2, and
            // separates members with a comma and a space. The indented form uses three spaces per
            // level.
            Assert.Equal("{\"a\":\"2\", \"b\":[], \"d\":{\"e\":\"x\"}}", root.ToString());
            Assert.Equal("{ \n   \"a\" : \"2\", \n   \"b\" : [ \n   ], \n   \"d\" : { \n      \"e\" : \"x\"\n   }\n}", root.ToString(""));
        }

        [Fact]
        public void StringsAreUnescapedOnParseAndEscapedOnPrint()
        {
            var root = JSON.Parse("{\"k\\\"ey\": \"a\\\\b\\n\\t\\u0041\\/\\u0001\"}");
            Assert.Equal("a\\b\n\tA/\u0001", root["k\"ey"].Value);
            Assert.Equal("{\"k\\\"ey\":\"a\\\\b\\n\\tA/\\u0001\"}", root.ToString());

            // Whitespace alone parses to null rather than throwing. Each listed malformed input,
            // from a missing colon to trailing content, throws FormatException.
            Assert.Null(JSON.Parse("  "));
            foreach (var bad in new[] { "{\"a\" 1}", "{\"a\": 1,}", "[1 2]", "\"open", "{\"a\": x}", "{} {}" })
                Assert.Throws<FormatException>(() => JSON.Parse(bad));
        }

        [Fact]
        public void MembersAreRemovedByKeyIndexAndNode()
        {
            var root = JSON.Parse("{\"a\": \"1\", \"b\": \"1\", \"c\": \"3\", \"d\": \"4\"}");
            var b = root["b"];
            // Remove returns the removed node or null. An unknown key, an index past the end and
            // an equal but distinct node leave the object unchanged. Removing b, then d, then
            // index 0 (which is a) leaves only c.
            Assert.Null(root.Remove("x"));
            Assert.Null(root.Remove(9));
            Assert.Null(root.Remove(new JSONData("1")));   // an equal value is not the same node
            Assert.Same(b, root.Remove(b));
            Assert.Equal("4", root.Remove("d").Value);
            Assert.Equal("1", root.Remove(0).Value);
            Assert.Equal("{\"c\":\"3\"}", root.ToString());

            var array = JSON.Parse("[\"x\", \"y\", \"z\"]");
            // Arrays remove by index and by node alike: after y goes, z moves to index 1 and is
            // removed by reference.
            Assert.Equal("y", array.Remove(1).Value);
            Assert.Same(array[1], array.Remove(array[1]));
            Assert.Equal("[\"x\"]", array.ToString());
        }

        [Fact]
        public void BinaryLayoutIsTagCountThenKeyedValuesAndReadsBack()
        {
            var root = JSON.Parse("{\"k\": \"v\", \"l\": []}");
            var stream = new MemoryStream();
            root.Serialize(new BinaryWriter(stream));
            // The written bytes are compared with a fixed layout, and reading them back must print
            // the same text as the original.
            Assert.Equal(new byte[] { 2, 2, 0, 0, 0, 1, (byte)'k', 3, 1, (byte)'v', 1, (byte)'l', 1, 0, 0, 0, 0 }, stream.ToArray());
            stream.Position = 0;
            Assert.Equal(root.ToString(), JSONNode.Deserialize(new BinaryReader(stream)).ToString());
        }

        [Fact]
        public void MoreButtonOpensThePopupWithItsItemsAndAnItemRunsItsAction()
        {
            var chosen = new List<string>();
            var more = Scenes.MoreMenu(new MoreButton.PopupMenuItem("A", () => chosen.Add("A")),
                new MoreButton.PopupMenuItem("B", () => chosen.Add("B")));
            Simulation.Frame();
            // The popup appears as a sibling of the more button, with its buttons in item order,
            // and pressing the second runs only its own action. A second press of the more button
            // closes the popup, and it is gone one frame later.
            Assert.True(more.GetComponent<Button>().Press());
            var popup = UnityEngine.Object.FindObjectOfType<Popup>();
            Assert.Same(more.transform.parent, popup.transform.parent);
            var items = popup.GetComponentsInChildren<Button>();
            Assert.Equal(new[] { "A", "B" }, items.Select(i => i.GetComponentInChildren<Text>().text));
            items[1].Press();
            Assert.Equal(new[] { "B" }, chosen);
            more.GetComponent<Button>().Press();
            Simulation.Frame();
            Assert.Null(UnityEngine.Object.FindObjectOfType<Popup>());
        }

        [Fact]
        public void RememberedFieldAndToggleComeBackInTheNextRun()
        {
            var (field, toggle) = Scenes.Remembered();
            Simulation.Frame();
            field.Enter("Alice");
            toggle.Press();
            // Reset ends the run and the scene is built again, so the field text and toggle state
            // must come from saved state.
            Simulation.Reset();
            (field, toggle) = Scenes.Remembered();
            Assert.Equal("Alice", field.text);
            Assert.True(toggle.isOn);
        }

        [Fact]
        public void ScheduleButtonIsEnabledOnlyWhileEveryFieldMatchesAndGreysItsLabelWhileDisabled()
        {
            var (id, title, schedule) = Scenes.Validated();
            var label = schedule.GetComponentInChildren<Text>();
            var grey = new Color(0.462f, 0.482f, 0.494f);
            // Each entry is followed by a frame so that validation and the button state update
            // before the checks.
            void Enter(ValidatedInputField field, string text)
            {
                field.GetComponent<InputField>().Enter(text);
                Simulation.Frame();
            }
            bool Marked(ValidatedInputField field) => field.transform.Find("Incorrect").gameObject.activeSelf;

            // Both fields start marked incorrect, with the button disabled and its label grey. A
            // number for the id and any title clear both marks. A non-numeric id brings back the
            // mark and the grey label.
            Simulation.Frame();
            Assert.True(Marked(id) && Marked(title));
            Assert.False(schedule.interactable);
            Assert.Equal(grey, label.color);
            Enter(id, "42");
            Enter(title, "Hi");
            Assert.False(Marked(id) || Marked(title));
            Assert.True(schedule.interactable);
            Assert.Equal(Color.black, label.color);
            Enter(id, "4a");
            Assert.True(Marked(id));
            Assert.False(schedule.interactable);
            Assert.Equal(grey, label.color);
        }

        [Fact]
        public void PanelStaysHiddenUntilTheManagerHasInitialized()
        {
            var panel = Scenes.WaitingPanel();
            // Half a second of frames does not show the panel, but the manager's Initialize call
            // shows it at once, with no extra frame.
            Simulation.Run(0.5f);
            Assert.False(panel.activeSelf);
            Manager.Instance.Initialize(false);
            Assert.True(panel.activeSelf);
        }

        [Fact]
        public void AppLinkButtonsSendTheirResultsToHandleResult()
        {
            var log = new List<string>();
            Application.LogCallback collect = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += collect;
            // The handler is removed in finally so it stops collecting even when a press throws.
            try
            {
                Scenes.AppLinksMenu();
                Simulation.Frame();
                MenuBase.Press("Get App Link");
                Simulation.Frame();
                MenuBase.Press("Fetch Deferred App Link");
                Simulation.Frame();
            }
            finally { Application.logMessageReceived -= collect; }
            // Each button logs its call and then its result, giving four lines in order: call,
            // success, call, success.
            Assert.Equal(4, log.Count);
            Assert.Contains("GetAppLink", log[0]);
            Assert.Contains("FetchDeferredAppLinkData", log[2]);
            Assert.All(new[] { log[1], log[3] }, l => Assert.StartsWith("[Facebook example] Success Response", l));
        }
    }
}
