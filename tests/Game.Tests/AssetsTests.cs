/*
 * Tests the game's downloads and outside services end to end: profile pictures and their disk
 * cache, the push token, analytics and ads start-up, Facebook sign-up and friends, and the unit
 * asset bundle with its MD5 check. Each test drives a GameRun through scene starts and command
 * strings. It then checks screen objects, files under Application.temporaryCachePath, the log, and
 * the accounts the GameServer stored. NewProcess resets, through reflection, static state that
 * would otherwise survive from one test to the next. Some tests start a second GameRun on the same
 * prefs to imitate a restart that finds what the first run saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AssetsTests
    {
        /// <summary>
        /// A loopback address, so WWW sends the request instead of refusing it as another host. The
        /// tests use it where a download must fail.
        /// </summary>
        const string Dead = "http://127.0.0.1:9";

        // A new process: ImageLoader's photo caches, PushManager's registration, the Facebook session.
        static void NewProcess(string fbUser = null, string fbFriends = null, string fbPicture = null)
        {
            // Nulling these private statics drops ImageLoader's in-memory photo lookups, so a
            // later test is not served from memory what an earlier one loaded.
            foreach (string f in new[] { "localFileHashList", "m_cachedTexture", "m_cachedRoundTexture" })
                typeof(ImageLoader).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // isPushInited and deviceToken are reset together, so a test reads only a token that
            // its own run set.
            typeof(PushManager).GetField("isPushInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            PushManager.deviceToken = null;
            FB.Logout();
            Environment.SetEnvironmentVariable("FB_STANDIN_USER", fbUser);
            Environment.SetEnvironmentVariable("FB_STANDIN_FRIENDS", fbFriends);
            Environment.SetEnvironmentVariable("FB_STANDIN_PICTURE", fbPicture);
        }

        static GameRun Started(string prefs, params string[] commands)
        {
            // The commands run in order only after Lobby has started. Two runs given the same
            // prefs let the second see what the first saved.
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            run.Run(commands);
            return run;
        }

        static GameRun FacebookSignUp(string nickname, string prefs = null)
        {
            return Started(prefs, "frames 60", "click facebookButton", "frames 30", "type inputText " + nickname, "click okButton", "frames 60");
        }

        static Texture UserPhoto(GameRun run) { return run.Host.Find("userPhoto").GetComponent<UITexture>().mainTexture; }

        /// <summary>
        /// The disk cache names each photo by the MD5 of its URL, so a file here means the picture
        /// from that URL was kept.
        /// </summary>
        static string PhotoFile(string url) { return Path.Combine(Application.temporaryCachePath, "fb_photo_cache", Util.MD5(url)); }

        [Fact]
        public void MembersPictureIsDownloadedShownKeptOnDiskAndReadFromTheDiskNextStart()
        {
            // The picture server listens on a free loopback port, so WWW fetches from it directly.
            GameServer.Server pictures = new GameServer.Server(GameServer.Server.FreePort());
            pictures.Start();
            string url = pictures.BaseUrl + GameServer.Server.PicturePath, prefs = GameRun.NewPrefs();
            NewProcess("3000005:Pic", null, url);
            GameRun run = FacebookSignUp("Picture", prefs);
            FBPhoto fbPhoto = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("FBPhoto"))).GetComponent<FBPhoto>();
            // The friend's profileURL points at the same server with a query added, so its photo
            // is a separate URL and a separate download.
            User.FriendInfo friend = new User.FriendInfo(new JSONObject("{\"id\":7,\"profileUnitId\":23,\"profileURL\":\"" + url + "?id=7\"}"));
            fbPhoto.SetUserInfo(friend);
            run.Run("frames 3");
            // The server stops before the asserts, so the widths must come from pictures that
            // arrived within the three frames.
            pictures.Stop();
            Assert.Equal(32, UserPhoto(run).width);
            Assert.True(File.Exists(PhotoFile(User.myInfo.GetImgURL(0))));
            Assert.Equal(32, fbPhoto.m_photoRenderer.material.mainTexture.width);
            // ProfilImageLoader shows the profile unit's thumbnail; it downloads nothing.
            UITexture unitPhoto = new GameObject("unitPhoto").AddComponent<UITexture>();
            ProfilImageLoader.SetImgae(friend, unitPhoto);
            Assert.Equal("Rookie_Rookie", unitPhoto.mainTexture.name);

            // The saved sign-in with the picture's server gone: the lobby's picture comes from the disk.
            NewProcess("3000005:Pic", null, url);
            // The server is gone, so a picture of the same width after this restart can only have
            // come from the kept disk file.
            Assert.Equal(32, UserPhoto(Started(prefs, "frames 90")).width);
            NewProcess();
        }

        [Fact]
        public void FailedPictureDownloadLeavesTheDefaultPhotoAndKeepsNothing()
        {
            NewProcess();
            GameRun run = Started(null);
            string url = Dead + GameServer.Server.PicturePath;
            UITexture photo = new GameObject("photo").AddComponent<UITexture>();
            bool? shown = null;
            // The callback's ok lands in shown, which stays null if the callback is never called.
            ImageLoader.DisplayImage(photo, url, 0.5f, true, false, ok => shown = ok);
            run.Run("frames 3");
            // The callback still reports true, because after the failed download the default photo
            // is what is shown.
            Assert.True(shown);
            Assert.Equal("photo_default", photo.mainTexture.name);
            // Nothing may be written under the failed URL's MD5.
            Assert.False(File.Exists(PhotoFile(url)));
        }

        [Fact]
        public void PushTokenIsRegisteredKeptAndSentWithTheLogin()
        {
            NewProcess();
            GameRun run = new GameRun();
            string log = GameRun.Logged(() => run.RegisterGuest("Pushy"));
            string token = "push." + SystemInfo.deviceUniqueIdentifier;
            // The same token must appear in three places: the log, PushManager.deviceToken, and
            // the account the server stored at registration, which shows the token went out with
            // the login.
            Assert.Contains("Succeeded device id : " + token, log);
            Assert.Equal(token, PushManager.deviceToken);
            Assert.Equal(token, GameRun.Server.Users.Single(u => u.FullName == "Pushy").DeviceToken);
        }

        [Fact]
        public void StartUpSetsUpAnalyticsAndAdsOnceAndOnlyPurchasesAreTraced()
        {
            GameRun run = new GameRun();
            ProductData p = null;
            string log = GameRun.Logged(() =>
            {
                run.RegisterGuest("Tracy");
                // Loading Lobby a second time checks that start-up work is not repeated; the
                // Assert.Single checks below fail on a second initialisation.
                Application.LoadLevel("Lobby");
                run.Run("frames 30");
                p = ProductTable.GetProductData(2);
                // What User.BuyProduct sends for a product.
                Dictionary<string, string> buy = new Dictionary<string, string> { { "productType", p.productType.ToString() }, { "productTake", p.takePrice.ToString() }, { "priceType", p.priceType.ToString() }, { "price", p.price.ToString() } };
                // Only the BuyProduct log becomes a tracePurchase; the same values sent as
                // SellUnit must add no trace.
                SendLog.Send(SendLog.LogType.BuyProduct, buy);
                SendLog.Send(SendLog.LogType.SellUnit, buy);
            });
            string[] lines = log.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Single(lines, l => l.StartsWith("[analytics] initializeSdk"));
            Assert.Single(lines, l => l == "[analytics] traceActivation");
            Assert.Single(lines, l => l.StartsWith("[unityads] Initialize"));
            // The expected line is productType_takePrice, the price twice, the price type and the
            // player's level. For example, type 1, take 100, price 50, priceType 0 and level 3
            // give "[analytics] tracePurchase 1_100 50 50 0 3".
            string trace = string.Format("[analytics] tracePurchase {0}_{1} {2} {2} {3} {4}", p.productType, p.takePrice, p.price, p.priceType, User.myInfo.level);
            // Apart from traceActivation, the only trace line allowed is this one purchase trace.
            Assert.Equal(new[] { trace }, lines.Where(l => l.StartsWith("[analytics] trace") && l != "[analytics] traceActivation"));
        }

        [Fact]
        public void FacebookMemberRegistersWithItsProfileUrlFindsFriendsAndLogsOut()
        {
            // Friend signs up first, so the member's friend list has a game account to match.
            NewProcess("3000002:Friend");
            FacebookSignUp("Friendo");
            NewProcess("3000001:Member", "3000002:Friend,3000009:Not Playing");
            GameRun run = FacebookSignUp("Membo");
            GameServer.Account stored = GameRun.Server.FindUser("facebook/3000001");
            Assert.Equal("Membo", stored.FullName);
            // The stored password is the Facebook access token, not a typed password.
            Assert.Equal(FB.AccessToken, stored.Password);
            Assert.Contains("/3000001/picture", stored.ProfileUrl);
            Assert.True(Manager4Game.Instance.isMember);

            List<string> ids = null;
            FBManager.GetFriends(r => ids = new JSONObject(r.Text).GetJSONList("data").Select(f => f.GetString("id")).ToList());
            OtherUserManager.GetFacebookFriendUser(ids, null);
            run.Run("frames 3");
            // Of the member's two Facebook friends, only the one who signed up is found, under the
            // name Friendo that it registered.
            Assert.Equal(new[] { "Friendo" }, OtherUserManager.facebookFriends.Values.Select(u => u.fullname));

            User.Logout();
            // After logout the title screen must offer the Facebook button again.
            string tree = run.Run("frames 60", "tree titleUI");
            Assert.False(FB.IsLoggedIn);
            NewProcess();
            Assert.False(Manager4Game.Instance.isMember);
            Assert.Contains("facebookButton (button)", tree);
        }

        [Fact]
        public void UnitAssetBundleIsDownloadedCheckedKeptUnpackedAndLoaded()
        {
            string prefs = GameRun.NewPrefs();
            Started(prefs, "frames 30");
            string assets = Path.Combine(Application.temporaryCachePath, "Assets");
            // The kept zip's MD5 must equal the one the server gives, and the zip must also be
            // unpacked into prefab_unit.
            Assert.Equal(GameRun.Server.UnitAssetMd5, Util.MD5File(Path.Combine(assets, "prefab_unit.zip")));
            Assert.True(File.Exists(Path.Combine(assets, "prefab_unit", "rookie.unity3d")));
            Assert.Equal("Rookie", AssetManager.GetUnitAsset<GameObject>("Rookie", "Unit/Rookie/Rookie").name);
            Assert.NotNull(AssetManager.GetUnitAsset<Texture2D>("Guard", "Unit/Guard/Guard"));

            // The same MD5 from a server that no longer serves the file: the kept zip is used.
            new GameRun(prefs);
            // A fresh run has not loaded the bundle yet, so it stays null until LoadUnitAsset.
            Assert.Null(AssetManager.LoadUnitAssetBundle("Rookie"));
            // Dead cannot serve the zip, so the result 1 shows the kept zip was used because its
            // MD5 matched.
            Assert.Equal(1, LoadUnitAsset(GameRun.Server.UnitAssetMd5));
            Assert.NotNull(AssetManager.LoadUnitAssetBundle("Rookie"));
        }

        [Fact]
        public void ChangedUnitAssetMd5DropsTheKeptFilesAndDownloadsAgain()
        {
            string prefs = GameRun.NewPrefs();
            Started(prefs, "frames 30");
            string unpacked = Path.Combine(Application.temporaryCachePath, "Assets", "prefab_unit", "rookie.unity3d");
            Assert.True(File.Exists(unpacked));

            new GameRun(prefs);
            // A different MD5 makes the kept files stale. The load reports 0 and the unpacked file
            // is deleted, since Dead cannot supply a new copy.
            Assert.Equal(0, LoadUnitAsset("another md5"));
            Assert.False(File.Exists(unpacked));
            Assert.Null(AssetManager.LoadUnitAssetBundle("Rookie"));

            // A normal start then downloads and unpacks the bundle again.
            Started(prefs, "frames 30");
            Assert.True(File.Exists(unpacked));
            Assert.NotNull(AssetManager.LoadUnitAssetBundle("Rookie"));
        }

        // Loads the unit asset bundle from a dead address with the given MD5: 1 loaded, 0 failed.
        static int LoadUnitAsset(string md5)
        {
            // -2 marks that the callback has not run yet; the callback itself gives 1 or 0.
            int done = -2;
            AssetManager.LoadAsset(new AssetManager.AssetBundleRef(AssetManager.AssetType.AssetBundle, GameServer.Server.UnitAssetName, Dead + "/static/prefab_unit", md5), null, r => done = (int)r);
            // Steps at most 10 frames of 1/30 s each and stops early once the callback has run. If
            // it never runs, -2 is returned and the caller's assert fails.
            for (int i = 0; i < 10 && done == -2; i++) EngineHost.Frame(1f / 30f);
            return done;
        }
    }
}
