// One run of the game: the scene, the player loop on simulated time and the input commands.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Play
{
    internal class Session
    {
        private static readonly Vector2 ScreenCentre = new Vector2(Screen.width / 2f, Screen.height / 2f);

        public void Start()
        {
            Simulation.Reset();
            Simulation.LoadScene(Scene.Build);
            // The panels hide themselves on the first frame and the title shows on the next, before a finger can land.
            Simulation.Frame();
            Simulation.Frame();
        }

        // Runs one input line; false on quit.
        public bool Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            switch (words[0])
            {
                case "hold":
                    Simulation.SetPointer(true, ScreenCentre);
                    Simulation.Run(Seconds(words));
                    break;
                case "release":
                    Simulation.SetPointer(false, ScreenCentre);
                    Simulation.Run(Seconds(words));
                    break;
                case "tap":
                    Simulation.SetPointer(true, ScreenCentre);
                    Simulation.Frame();
                    Simulation.SetPointer(false, ScreenCentre);
                    Simulation.Frame();
                    break;
                case "swipe":
                    var to = ScreenCentre + new Vector2(Seconds(words), 0f);
                    Simulation.SetPointer(true, ScreenCentre);
                    Simulation.Frame();
                    Simulation.SetPointer(true, to);
                    Simulation.Frame();
                    Simulation.SetPointer(false, to);
                    Simulation.Run(0.3f);
                    break;
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "pause":
                    Simulation.SetPaused(true);
                    Simulation.Frame();
                    break;
                case "resume":
                    Simulation.SetPaused(false);
                    Simulation.Frame();
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine($"unknown command: {words[0]} (hold S, release S, tap, swipe DX, click NAME, show, pause, resume, quit)");
                    break;
            }
            return true;
        }

        private static float Seconds(string[] words)
        {
            return words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var s) ? s : 0f;
        }

        public static bool Click(string name)
        {
            var button = Ui.FindButton(name);
            if (button == null)
            {
                Console.WriteLine($"no active button named {name}");
                return false;
            }
            button.Press();
            Simulation.Frame();
            return true;
        }

        // The screen as text.
        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine($"time {Time.time:F2}s");
            var camera = Camera.main;
            if (camera != null)
            {
                var pos = camera.transform.position;
                text.AppendLine($"camera at ({pos.x:F1}, {pos.y:F1}, {pos.z:F1}) fov {camera.fieldOfView:F0}");
            }
            var floors = UnityEngine.Object.FindObjectsOfType<BaseFloor>().Select(f => f.transform.position.z).ToList();
            if (floors.Count > 0) text.AppendLine($"floors {floors.Count} from z {floors.Min():F0} to {floors.Max():F0}");
            var theme = Dralavel.ColorManager.Instance != null ? Dralavel.ColorManager.Instance.CurrentColorInfo : null;
            if (theme != null) text.AppendLine($"colour theme: road {theme.myRoadTexture?.name}, fog {RenderSettings.fogColor}");
            Ui.Show(text);
            return text.ToString();
        }
    }
}
