/*
 * Checks the game's plumbing below the screens: table download and its local cache, language pack
 * lookups, the user data filled in by registration, and the error path of a refused login. The
 * tests call the game's static APIs directly, then advance frames through GameRun so the pending
 * requests can finish. The shared server's stored Account gives the expected values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NetworkAndTablesTests
    {
        [Fact]
        public void TableAssetIsDownloadedDecryptedAndThenReadFromTheCache()
        {
            // This prefs folder is kept so that a second GameRun can read the cache the first one
            // wrote.
            string prefs = GameRun.NewPrefs();
            GameRun run = new GameRun(prefs);
            run.Host.Start("Lobby");
            // Thirty frames let the lobby fetch and load every table before their lists are
            // counted.
            run.Run("frames 30");
            Assert.True(ItemTable.itemDataList.Count > 0);
            Assert.True(UnitTable.playerUnitDataList.Count > 0);
            Assert.True(StageTable.stageDataList.Count > 0);
            Assert.True(SlotMachineTable.itemDataList.Count > 0);

            // The same MD5 from a server that no longer serves the file: the cached copy is read.
            string versions = new System.Net.Http.HttpClient().PostAsync(GameRun.Server.BaseUrl + "/static/versions", new System.Net.Http.StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
            // The first listed version is handed to the load, so it matches what the first run
            // stored.
            string md5 = new JSONObject(versions).GetJSONList("versions")[0].GetString("version");
            // Emptying the unit table makes the final count prove the load below refilled it.
            UnitTable.UnLoadTable();
            Assert.Empty(UnitTable.playerUnitDataList);
            GameRun cached = new GameRun(prefs);
            // -2 means the callback never ran.
            int done = -2;
            // The URL is not the test server's, so units can only come back from the copy kept
            // under prefs.
            AssetManager.LoadAsset(new AssetManager.AssetBundleRef(AssetManager.AssetType.Table, "table", "http://127.0.0.1:9/static/table", md5), null, r => done = (int)r);
            cached.Run("frames 10");
            Assert.Equal(1, done);
            Assert.True(UnitTable.playerUnitDataList.Count > 0);
        }

        [Fact]
        public void LanguagePackGivesEachKeyInTheChosenLanguage()
        {
            // Only the engine reset matters here; the run itself is unused.
            new GameRun();
            LangPack.ChangeLangType(LangPack.LangType.ENG);
            // The same key yields each language's text once the language is switched.
            Assert.Equal("Buy a new unit slot?", LangPack.Get("BuySlot"));
            LangPack.ChangeLangType(LangPack.LangType.KOR);
            Assert.Equal("유닛 슬롯을 구매하시겠습니까?", LangPack.Get("BuySlot"));
        }

        [Fact]
        public void RegisteredGuestHoldsWhatTheServerSent()
        {
            GameRun run = new GameRun();
            run.RegisterGuest("Mira");
            GameServer.Account stored = GameRun.Server.Users.Single(u => u.FullName == "Mira");
            User.UserInfo me = User.myInfo;
            Assert.Equal("Mira", me.fullname);
            Assert.Equal(stored.Level, me.level);
            Assert.Equal(stored.Gold, me.wealth.gold);
            Assert.Equal(stored.Stone, me.wealth.stone);
            Assert.Equal(stored.Units.Count, me.hasUnits.Count);
            // Both sides are sorted, so only the set of unit ids is compared, not their order.
            Assert.Equal(stored.Units.Select(u => u.Id).OrderBy(i => i), me.hasUnits.Keys.OrderBy(i => i));
            // An empty client slot (null) must match a 0 in the server's slot array.
            for (int i = 0; i < stored.Slots.Length; i++)
                Assert.Equal(stored.Slots[i], me.equipSlot.unitSlots[i] == null ? 0 : me.equipSlot.unitSlots[i].id);
        }

        [Fact]
        public void RefusedLoginReachesTheCallersErrorPathWithTheServersMessage()
        {
            GameRun run = new GameRun();
            run.Host.Start("Lobby");
            // The lobby starts without registering anyone, so this device has no account.
            run.Run("frames 30");
            bool? success = null;
            string error = null;
            // No user was registered from this device: the login is refused.
            User.Login((status, data) => { success = data.GetBoolean("success"); error = data.GetString("error"); });
            run.Run("frames 2");
            Assert.False(success);
            Assert.False(string.IsNullOrEmpty(error));
            // A refused login leaves no user info behind.
            Assert.Null(User.myInfo);
        }
    }
}
