using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using Xunit;
using Prefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class GameplayTests : EngineTest
    {
        private static PlayerProvider Player => ((ThisGameManager)GameManager.Instance).Player;
        static void W(string s) => File.AppendAllText("/tmp/gp/explore.log", s + "\n");

        [Fact]
        public void Probe0()
        {
            Application.logMessageReceived += (c, st, t) => { if (t != LogType.Log || c.Contains("coll:P")) W("LOG " + c); };
            UnityEngine.Random.InitState(1);
            var game = StartGame();
            game.Execute("release 0.5");
            game.Execute("tap");
            var spots = UnityEngine.Object.FindObjectsOfType<TutorialSpot>();
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Coin>()) W($"coin {c.transform.position} scale {c.transform.lossyScale} b {c.GetComponent<Collider>().bounds.min} {c.GetComponent<Collider>().bounds.max}");
            MoneyManager.Instance.onUpdateAmountAction += a => W($"money {a} at {Player.transform.position}");
            for (int i = 0; i < 80 && Player.MyState == ActorState.State.Operational; i++) { game.Execute("hold 0.1"); W($"{Time.time:F2} {Time.unscaledTime:F2} ts={Time.timeScale:F2} {Player.transform.position} {Player.CurrentFloor.MySpawnerType} speed={Player.CurrentSpeedRate:F2} spots={string.Join(",", spots.Select(s => s.GetComponentsInChildren<SpriteRenderer>().Count(r => r.enabled && r.color == Color.white)))}"); }
            for (int i = 0; i < 30 && Player.MyState == ActorState.State.Operational; i++) { game.Execute("release 0.1"); W($"R {Time.time:F2} {Time.unscaledTime:F2} ts={Time.timeScale:F2} {Player.transform.position} {Player.CurrentFloor.MySpawnerType} speed={Player.CurrentSpeedRate:F2}"); }
            W(Play.Session.Show());
        }
    }
}
