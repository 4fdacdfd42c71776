using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The engine stand-in is one static world: each test gets an empty one and its own save folder.
    public abstract class EngineTest : IDisposable
    {
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            Simulation.Reset();
        }

        // The game as play/ starts it: the whole scene loaded and its first frame run.
        internal static Play.Session StartGame()
        {
            var session = new Play.Session();
            session.Start();
            return session;
        }

        public void Dispose()
        {
            Simulation.Reset();
            Directory.Delete(dataPath, true);
        }
    }
}
