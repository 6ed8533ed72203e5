/*
 * Exercises the game's library services through the running program: hot update from a local HTTP
 * server, the order in which asset files are read, parsing the binary version list, AES and simple
 * encryption round trips, ads, store purchases and recovering a purchase after a restart. Each
 * test starts from Game.Fresh or Game.EnterCity and moves time forward with Game.Frames, so
 * callbacks and server replies land before the asserts. UpdateServer answers HttpUpdateClient from
 * an in-memory dictionary and records every request URL, which lets the hot-update test check what
 * was fetched and in what order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>
    /// The library calls and services: hot update, asset loading, the version list, saves,
    /// encryption, analytics, ads and billing.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Gives lowercase hex of the MD5 of the UTF-8 bytes, two digits per byte, so 32
        /// characters; this is the form that follows "|" on each line of files.txt.
        /// </summary>
        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// files.txt lists six entries. same.txt already sits in the write path and shipped.txt in
        /// the read-only path, both with matching MD5, so neither is fetched. new.txt, old.txt
        /// (content differs) and last.txt are fetched and saved. gone.txt is requested, gets a 404
        /// and goes to the error callback. Progress counts bytes: "new" is 3 bytes, so it reports
        /// 3/3, "changed" 7/7 and "last" 4/4.
        /// </summary>
        [Fact]
        public void HotUpdateDownloadsTheFilesWhoseMd5DiffersIntoTheWritePathAndReportsEach()
        {
            Game.Fresh();
            string dir = FileUtil.GetWritePath("");
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "same.txt", "kept");
            File.WriteAllText(dir + "old.txt", "old");
            // Only the read-only copy exists, so the request list shows that a matching shipped
            // file also counts as current.
            string shipped = FileUtil.GetReadOnlyPath("shipped.txt");
            File.WriteAllText(shipped, "shipped");
            var served = new Dictionary<string, string> { ["/sub/new.txt"] = "new", ["/old.txt"] = "changed", ["/same.txt"] = "kept", ["/shipped.txt"] = "shipped", ["/last.txt"] = "last" };
            // An entry missing on the server: its error callback fires, and the entry after it still downloads.
            served["/files.txt"] = "sub/new.txt|" + Md5("new") + "\nold.txt|" + Md5("changed") + "\nsame.txt|" + Md5("kept") + "\nshipped.txt|" + Md5("shipped") + "\ngone.txt|" + Md5("gone") + "\nlast.txt|" + Md5("last") + "\n";
            var done = new List<string>();
            var errors = new List<string>();
            var progress = new List<string>();

            using (var http = new UpdateServer(served))
            {
                // The three callbacks record the file path on success, the path on failure, and
                // the path with current/total bytes on progress.
                HttpUpdateClient.Instance.StartUpdate(info => done.Add(info.filePath), info => errors.Add(info.filePath),
                    (info, down, current, total) => progress.Add(info.filePath + " " + current + "/" + total));
                // Twenty frames give every download time to finish; finally removes the shipped
                // file even when the frames throw, because the read-only folder is shared with
                // later tests.
                try { Game.Frames(20); } finally { File.Delete(shipped); }

                // Requests follow the listing order after files.txt, and the failed gone.txt does
                // not stop last.txt.
                Assert.Equal(new[] { "/files.txt", "/sub/new.txt", "/old.txt", "/gone.txt", "/last.txt" }, http.Requests.Select(u => u.Split('?')[0]));
                // Every request, files.txt included, carries a numeric v query value; the server
                // ignores it when it looks up the path.
                Assert.All(http.Requests, u => Assert.Matches(@"^/[a-z/.]+\?v=\d+$", u));
            }
            Assert.Equal(new[] { "sub/new.txt", "old.txt", "last.txt" }, done);
            Assert.Equal(new[] { "gone.txt" }, errors);
            Assert.Equal(new[] { "sub/new.txt 3/3", "old.txt 7/7", "last.txt 4/4" }, progress);
            Assert.Equal("new", File.ReadAllText(dir + "sub/new.txt"));
            Assert.Equal("changed", File.ReadAllText(dir + "old.txt"));
            Assert.Equal("kept", File.ReadAllText(dir + "same.txt"));
            Assert.Equal("last", File.ReadAllText(dir + "last.txt"));
            // The listing itself is stored in the write path byte for byte, after the files it
            // names.
            Assert.Equal(served["/files.txt"], File.ReadAllText(dir + "files.txt"));
        }

        /// <summary>
        /// The first Load finds only the shipped file and reads ShippedBox. Once a copy is written
        /// to the write path, the second Load reads DownloadedBox from it. The callback names the
        /// asset by casting mainAsset to GameObject, whose name comes from the JSON "name" field,
        /// and an empty error shows up as [].
        /// </summary>
        [Fact]
        public void LoadAssetReadsTheDownloadedCopyBeforeTheShippedFileAndHandsWhatWasReadToTheCallback()
        {
            Game.Fresh();
            var log = new StringWriter();
            // Debug output goes to the writer so that the print from AssetLoader's callback can be
            // checked.
            Debug.Out = log;
            string shipped = FileUtil.GetReadOnlyPath("box.json");
            File.WriteAllText(shipped, "{\"name\":\"ShippedBox\"}");
            var read = new List<string>();
            AssetLoaderCallBack callback = (path, www, error) => read.Add(path + " " + ((GameObject)www.assetBundle.mainAsset).name + " [" + error + "]");
            try
            {
                AssetLoader.Instance.LoadAsset("box.json");
                Game.Frames(3);
                AssetBundleLoader.Instance.Load("box.json", callback);
                Game.Frames(3);
                File.WriteAllText(FileUtil.GetWritePath("box.json"), "{\"name\":\"DownloadedBox\"}");
                AssetBundleLoader.Instance.Load("box.json", callback);
                Game.Frames(3);
            }
            finally { File.Delete(shipped); }

            // AssetLoader's own callback only prints.
            Assert.Contains("asdasdadsad", log.ToString());
            Assert.Equal(new[] { "box.json ShippedBox []", "box.json DownloadedBox []" }, read);

            string missing = null;
            AssetBundleLoader.Instance.Load("none.json", (path, www, error) => missing = error);
            Game.Frames(3);
            Assert.False(string.IsNullOrEmpty(missing));
            Assert.Contains(Debug.Errors, e => e.Contains("file://" + FileUtil.GetReadOnlyPath("none.json")));
        }

        /// <summary>
        /// Each entry is written in the order the reader expects: int crc, int devid, short path
        /// length, UTF-8 path bytes, int fileSize, int opType, int opId (crc + 100, so 11 gives
        /// 111). The header count is 3, but the third entry declares a 4-byte path and only 3 bytes
        /// follow before the stream ends, so exactly two entries come back.
        /// </summary>
        [Fact]
        public void ReadVersionListReadsEachEntryAndStopsAtTheEndOfAShortStream()
        {
            var bytes = new MemoryStream();
            var w = new BinaryWriter(bytes);
            w.Write(3);
            foreach (var (crc, path, size) in new[] { (11, "ui/main.ab", 2048), (12, "map/1.ab", 4096) })
            {
                byte[] p = Encoding.UTF8.GetBytes(path);
                w.Write(crc); w.Write(7); w.Write((short)p.Length); w.Write(p); w.Write(size); w.Write(1); w.Write(crc + 100);
            }
            // The count says 3, but the stream ends inside the third entry.
            w.Write(13); w.Write(7); w.Write((short)4); w.Write(Encoding.UTF8.GetBytes("cut"));
            w.Flush();
            bytes.Position = 0;

            List<VersionData> list = new HttpStreamHandle(bytes).ReadVersionList();

            Assert.Equal(new[] { "ui/main.ab", "map/1.ab" }, list.Select(v => v.path));
            Assert.Equal(new[] { 11, 12 }, list.Select(v => v.crc));
            Assert.Equal(new[] { 2048, 4096 }, list.Select(v => v.fileSize));
            Assert.Equal(new[] { 111, 112 }, list.Select(v => v.opId));
            Assert.All(list, v => { Assert.Equal(7, v.devid); Assert.Equal(1, v.opType); });
        }

        /// <summary>
        /// With 15 bytes the cipher is padded to one 16-byte block. It must decrypt to the same
        /// bytes under the same 16-character key, and a second encryption of the same input must
        /// give different bytes. The seeded Random makes the plain bytes the same on every run.
        /// </summary>
        [Theory]
        [InlineData(15)]
        public void AesAndSimpleEncryptGiveBackTheBytesTheyWereGiven(int length)
        {
            byte[] plain = new byte[length];
            new System.Random(length).NextBytes(plain);
            const string key = "0123456789abcdef";

            byte[] cipher = AESEncryption.AESEncrypt(plain, key);
            Assert.Equal(0, cipher.Length % 16);
            Assert.NotEqual(plain, cipher.Take(length));
            Assert.Equal(plain, AESEncryption.AESDecrypt(cipher, key));
            Assert.NotEqual(cipher, AESEncryption.AESEncrypt(plain, key));

            string text = new string('z', length);
            // The string overload encrypts text whose decrypted bytes read back as the same UTF-8
            // string.
            Assert.Equal(text, Encoding.UTF8.GetString(AESEncryption.AESDecrypt(AESEncryption.AESEncrypt(text, key), key)));

            // SimpleEncrypt takes no key; Decrypt alone must undo Encrypt.
            byte[] scrambled = SimpleEncrypt.Encrypt(plain);
            Assert.NotEqual(plain, scrambled);
            Assert.Equal(plain, SimpleEncrypt.Decrypt(scrambled));
        }

        /// <summary>
        /// After the city guide is complete, entering the main city shows a video and then a
        /// banner, and by 200 frames isPlayingVedio is false again.
        /// </summary>
        [Fact]
        public void BackInTheCityTheFullScreenAdShows()
        {
            Game.EnterCity();
            PersistentSingleton<GameManager>.Instance.SetMaincityGuideComplete();
            // Clearing the shown list leaves only the ads from this city entry to be counted.
            UnityEngine.Advertisements.Advertisement.Shown.Clear();

            PersistentSingleton<GameManager>.Instance.EnterMainCity();
            Game.Frames(200);

            AdmobManager ads = PersistentSingleton<AdmobManager>.Instance;
            Assert.Equal(new[] { "video", "banner" }, UnityEngine.Advertisements.Advertisement.Shown);
            Assert.False(ads.isPlayingVedio);
        }

        /// <summary>
        /// The product ids come from the configured product list, and each store id adds a "gp."
        /// prefix. A purchase that is not paid lifts the full-screen mask and leaves treasure as it
        /// was. An unknown id logs an error naming it and lifts the mask at once, with no frames in
        /// between.
        /// </summary>
        [Fact]
        public void TheStoreHoldsTheConfiguredProductsAndAnUnpaidPurchaseOnlyLiftsTheMask()
        {
            Game.EnterCity();
            PurchaserManager store = PersistentSingleton<PurchaserManager>.Instance;
            int treasure = PersistentSingleton<GameManager>.Instance.player.treasure;

            Assert.Equal(new[] { "treasure_small", "treasure_large" }, store.productMetadata().Select(p => p.definition.id));
            Assert.Equal(new[] { "gp.treasure_small", "gp.treasure_large" }, store.productMetadata().Select(p => p.definition.storeSpecificId));

            UIManager.Instance().ShowFullScreenMask(true);
            store.BuyProductID("treasure_small");
            Game.Frames(5);
            Assert.False(UIManager.Instance().fullScreenMask.activeSelf);
            Assert.Equal(treasure, PersistentSingleton<GameManager>.Instance.player.treasure);

            UIManager.Instance().ShowFullScreenMask(true);
            store.BuyProductID("treasure_none");
            Assert.Contains(Debug.Errors, e => e.Contains("treasure_none"));
            Assert.False(UIManager.Instance().fullScreenMask.activeSelf);
        }

        /// <summary>
        /// PayNext makes the next purchase succeed, but the restart comes before the answer. Start
        /// alone keeps the account name and playCount 1. Login raises playCount to 2, adds the
        /// product's treasure reward and empties the cached product id, which shows the unfinished
        /// purchase was stored and completed at login.
        /// </summary>
        [Fact]
        public void TheAccountTheSettingsAndAnUnfinishedPurchaseSurviveARestart()
        {
            Game.EnterCity();
            string name = SingletonClass<AccountManager>.Instance.account.accountName;
            int treasure = PersistentSingleton<GameManager>.Instance.player.treasure;
            Assert.Equal(1, PersistentSingleton<GameManager>.Instance.setup.playCount);
            UnityEngine.Purchasing.StandInStore.PayNext = true;
            PersistentSingleton<PurchaserManager>.Instance.BuyProductID("treasure_small");

            // The program stops before the server's answer arrives, then starts again.
            Game.Restart();
            Game.Start();
            Assert.Equal(name, SingletonClass<AccountManager>.Instance.account.accountName);
            Assert.Equal(1, PersistentSingleton<GameManager>.Instance.setup.playCount);
            Game.Login();

            Assert.Equal(2, PersistentSingleton<GameManager>.Instance.setup.playCount);
            int reward = ConfigManager.Instance.getProductsList().First(p => p.ProductID == "treasure_small").treasureReward;
            Assert.Equal(treasure + reward, PersistentSingleton<GameManager>.Instance.player.treasure);
            Assert.Equal("", PersistentSingleton<GameManager>.Instance.purchaseCache.productID);
        }
    }

    /// <summary>
    /// The hot-update server: HttpUpdateClient asks http://localhost/ (port 80) for files.txt and
    /// the files it lists; this serves them from memory and records each request's path and query.
    /// </summary>
    sealed class UpdateServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> files;
        /// <summary>
        /// Filled on the listener thread under a lock; the test reads it only after the frames that
        /// drive the requests.
        /// </summary>
        public readonly List<string> Requests = new List<string>();

        public UpdateServer(Dictionary<string, string> files)
        {
            this.files = files;
            listener.Prefixes.Add("http://localhost:80/");
            listener.Start();
            // A background thread keeps a server that is still listening from holding the process
            // open.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext c;
                // GetContext throws once Dispose closes the listener, and returning there ends the
                // loop.
                try { c = listener.GetContext(); } catch (Exception) { return; }
                lock (Requests) Requests.Add(c.Request.RawUrl);
                string body;
                // AbsolutePath drops the query, so "?v=" never affects the lookup. An unknown path
                // answers 404 with an empty body.
                c.Response.StatusCode = files.TryGetValue(c.Request.Url.AbsolutePath, out body) ? 200 : 404;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }

        /// <summary>
        /// Closing the listener also ends Serve, through the exception from GetContext.
        /// </summary>
        public void Dispose() { listener.Close(); }
    }
}
