using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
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

        public static GameServer.Server Server { get { return server; } }

        /// <summary>
        /// A fresh device, as far as the game can tell: the engine is reset, every static field of
        /// the game and the stand-ins gets back what it held before the first start, the save folder
        /// is emptied and a new server stand-in starts.
        /// </summary>
        public static void Fresh()
        {
            Restart();
            if (Directory.Exists(saves)) Directory.Delete(saves, true);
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

        /// <summary>The program stops and is started anew on the same device; the server runs on.</summary>
        public static void Restart()
        {
            UnityHost.Reset();
            Application.persistentDataPath = saves;
            Restore();
            Debug.Out = Environment.GetEnvironmentVariable("ZOOWORLD_TEST_LOG") == null ? TextWriter.Null : Console.Out;
        }

        /// <summary>Each static field's first value, and a collection's first contents.</summary>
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
                    if (!f.IsLiteral)
                    {
                        object v = f.GetValue(null);
                        values[f] = v is IDictionary d ? d.Keys.Cast<object>().Select(k => new DictionaryEntry(k, d[k])).ToList()
                            : v is IList l && !(v is Array) ? l.Cast<object>().ToList() : v;
                    }
            return values;
        }

        static void Restore()
        {
            if (statics == null) statics = Snapshot();
            foreach (var kv in statics)
            {
                object now = kv.Key.GetValue(null);
                if (now is IDictionary d && kv.Value is List<DictionaryEntry> entries) { d.Clear(); foreach (var e in entries) d[e.Key] = e.Value; }
                else if (now is IList l && !(now is Array) && kv.Value is List<object> items) { l.Clear(); foreach (object e in items) l.Add(e); }
                else if (!kv.Key.IsInitOnly) kv.Key.SetValue(null, kv.Value);
            }
        }

        public const string LoginBtn = "Canvas/LoginUI/Panel/LoginBtn";

        /// <summary>
        /// A fresh start (after what `beforeStart` sets on the fresh device) of a player whose tutorial
        /// is done on the server, with the gold and treasure given there (and whatever `before` sends
        /// there), then the login click and the frames.
        /// </summary>
        public static void EnterCity(int gold = 0, int treasure = 0, Action before = null, int frames = 20, Action beforeStart = null)
        {
            Fresh();
            if (beforeStart != null) beforeStart();
            Start();
            Send("levelGuide", TutorialDone);
            Give(gold, treasure);
            if (before != null) before();
            Login(frames);
        }

        /// <summary>The login click on LoginUI, then the frames, to MainUI.</summary>
        public static void Login(int frames = 20)
        {
            Click(LoginBtn);
            Frames(frames);
            Assert.Contains("MainUI", Screen);
        }

        /// <summary>The tutorial's last step, as the game reports it (levelGuide) when the tutorial ends.</summary>
        public const string TutorialDone = "{\"id\":\"4\"}";

        /// <summary>Gold and treasure for the player, by the game's own addGold and addTreasure.</summary>
        public static void Give(int gold, int treasure = 0, string cookie = null)
        {
            if (gold > 0) Send("addGold", "{\"amount\":\"" + gold + "\"}", cookie);
            if (treasure > 0) Send("addTreasure", "{\"amount\":\"" + treasure + "\"}", cookie);
        }

        /// <summary>A message to the server as the logged-in player, in the game's own session (or the
        /// given cookie's); it must succeed.</summary>
        public static string Send(string message, string body = "{}", string cookie = null)
        {
            string reply = server.Handle(message, body, cookie ?? "sid=" + SingletonClass<AccountManager>.Instance.account.sign);
            Assert.True(reply.Contains("\"code\":0"), message + " " + body + " -> " + reply);
            return reply;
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

        /// <summary>A tap at the screen point where the camera shows the object at the path (the typed `tap X Y`).</summary>
        public static void TapOn(string path)
        {
            GameObject obj = UnityHost.FindPath(path);
            Assert.True(obj != null, "no active object at " + path);
            Vector3 p = Camera.main.WorldToScreenPoint(obj.transform.position);
            UnityHost.Tap(p.x, p.y);
        }

        /// <summary>The text that the Text at the path shows.</summary>
        public static string Text(string path)
        {
            GameObject obj = UnityHost.FindPath(path);
            Assert.True(obj != null, "no active object at " + path);
            return obj.GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
