using System;
using System.IO;
using NORDEREN;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZooWorld.Tests
{
    /// <summary>
    /// Runs the game as its start does, on a fresh engine and save folder, against the server
    /// stand-in started in-process on the port that StreamingAssets/settings.json names.
    /// </summary>
    public static class Game
    {
        static GameServer.Server server;

        public static GameServer.Server Server { get { return server; } }

        public static void Fresh()
        {
            UnityHost.Reset();
            Debug.Out = TextWriter.Null;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zooworld-tests", Guid.NewGuid().ToString("N"));
            if (server != null) server.Stop();
            server = new GameServer.Server();
            server.Start(new Uri(SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "settings.json")))["GameServerUrl"]).Port);
        }

        public static void Frames(int n) { UnityHost.RunFrames(n); }

        public static string Screen { get { return UnityHost.Screen(); } }

        public static void Click(string path)
        {
            string why = UnityHost.Click(path);
            Assert.True(why == null, why);
        }
    }
}
