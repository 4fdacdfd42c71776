// The host's part for the library files in src/UTNotifications and src/Facebook/Unity/Example: the objects
// the notifications plug-in's sample scene and the Facebook SDK's example menu would hold, loaded as a scene.
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;

namespace Example
{
    internal static class Scenes
    {
        private static GameObject Add(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        private static void Label(Transform parent, string text)
        {
            var label = Add("Text", parent).AddComponent<Text>();
            label.text = text;
            label.color = Color.black;
        }

        // A canvas with the More button; its popup prefab makes one item prefab (a button with a label) per
        // menu item. The items are what the sample's controller sets on the button it finds.
        internal static MoreButton MoreMenu(params MoreButton.PopupMenuItem[] items)
        {
            var item = Simulation.Prefab("Item", root => { root.AddComponent<Button>(); Label(root.transform, ""); });
            var popup = Simulation.Prefab("Popup", root => root.AddComponent<Popup>().ItemPrefab = item);
            Simulation.LoadScene(() =>
            {
                var button = Add("MoreButton", Add("Canvas", null).AddComponent<Canvas>().transform);
                button.AddComponent<MoreButton>().PopupPrefab = popup;
                Label(button.transform, "More");
            });
            var more = MoreButton.FindInstance();
            more.MenuItems = items;
            return more;
        }

        // A settings panel whose text field and toggle keep their values.
        internal static (InputField field, Toggle toggle) Remembered()
        {
            InputField field = null;
            Toggle toggle = null;
            Simulation.LoadScene(() =>
            {
                var panel = Add("Settings", Add("Canvas", null).AddComponent<Canvas>().transform).transform;
                field = Add("NameField", panel).AddComponent<RememberValueInputField>().GetComponent<InputField>();
                toggle = Add("SoundToggle", panel).AddComponent<RememberValueToggle>().GetComponent<Toggle>();
            });
            return (field, toggle);
        }

        // Two checked fields (a numeric id and a title that is not blank) and the button that needs both.
        internal static (ValidatedInputField id, ValidatedInputField title, Button schedule) Validated()
        {
            ValidatedInputField id = null, title = null;
            Button schedule = null;
            Simulation.LoadScene(() =>
            {
                var panel = Add("Panel", Add("Canvas", null).AddComponent<Canvas>().transform).transform;
                id = Field(panel, "IdField", "^[0-9]+$");
                title = Field(panel, "TitleField", @"\S");
                var go = Add("ScheduleButton", panel);
                schedule = go.AddComponent<Button>();
                go.AddComponent<ValidatedInputDependent>().ValidatedInputFields = new[] { id, title };
                go.AddComponent<ButtonHelper>();
                Label(go.transform, "Schedule");
            });
            return (id, title, schedule);
        }

        private static ValidatedInputField Field(Transform parent, string name, string pattern)
        {
            var field = Add(name, parent).AddComponent<ValidatedInputField>();
            field.RequiredPattern = pattern;
            Add("Incorrect", field.transform).AddComponent<Text>().text = "Incorrect";
            return field;
        }

        // The plug-in's manager and a panel that waits for it.
        internal static GameObject WaitingPanel()
        {
            GameObject panel = null;
            Simulation.LoadScene(() =>
            {
                Add("UTNotificationsManager", null).AddComponent<Manager>();
                panel = Add("NotificationsPanel", Add("Canvas", null).AddComponent<Canvas>().transform);
                panel.AddComponent<WaitForInitialized>();
            });
            return panel;
        }

        // The SDK example menu's App Links page.
        internal static AppLinks AppLinksMenu()
        {
            AppLinks menu = null;
            Simulation.LoadScene(() => menu = Add("AppLinks", null).AddComponent<AppLinks>());
            return menu;
        }
    }
}
