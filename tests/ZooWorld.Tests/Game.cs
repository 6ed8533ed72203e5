using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Net;
using System.Net.Sockets;
using NORDEREN;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZooWorld.Tests
{
    /// <summary>
    /// Runs the game as its start does, on a fresh engine and save folder, against the server
    /// stand-in started in-process on a free port, which the settings file the start reads names.
    /// </summary>
    public static class Game
    {
        static GameServer.Server server;
        static Dictionary<FieldInfo, object> statics;
        static readonly string saves = Path.Combine(Path.GetTempPath(), "zooworld-tests-" + Environment.ProcessId);

        static Dictionary<FieldInfo, object> Snapshot()
        {
            var types = new HashSet<Type>();
            foreach (Assembly a in new[] { typeof(Program).Assembly, typeof(UnityHost).Assembly })
                foreach (Type t in a.GetTypes())
                    for (Type b = t; b != null && !b.ContainsGenericParameters && b.Assembly == a; b = b.BaseType) types.Add(b);
            foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            var values = new Dictionary<FieldInfo, object>();
            foreach (Type t in types)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) values[f] = f.GetValue(null);
            return values;
        }

        public static GameServer.Server Server { get { return server; } }

        /// <summary>
        /// A fresh process, as far as the game can tell: the engine is reset and every static field
        /// of the game and the stand-ins gets back the value it had before the first start.
        /// The device's save folder is emptied unless keepSaves: a restart of the program on it.
        /// </summary>
        public static void Fresh(bool keepSaves = false)
        {
            UnityHost.Reset();
            Application.persistentDataPath = saves;
            if (!keepSaves && Directory.Exists(saves)) Directory.Delete(saves, true);
            if (statics == null) statics = Snapshot();
            foreach (var kv in statics) kv.Key.SetValue(null, kv.Value);
            Debug.Out = Environment.GetEnvironmentVariable("ZOOWORLD_TEST_LOG") == null ? TextWriter.Null : Console.Out;
            if (server != null) server.Stop();
            server = new GameServer.Server();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port);
            string url = "http://127.0.0.1:" + port + "/";
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "settings.json"),
                "{\"UpdateResUrl\":\"http://localhost/\",\"LoginServerUrl\":\"" + url + "\",\"GameServerUrl\":\"" + url + "\",\"PayServerUrl\":\"" + url + "\"}");
        }

        /// <summary>The start command: Program.Start, then the given frames.</summary>
        public static void Start(int frames = 300)
        {
            Program.Start();
            Frames(frames);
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
