// Stands in for the game's server: its routes, GameConfig's URL_* paths, one method a route. A route is
// matched at the end of the URL path, so the client's BASE_URL may carry a path of its own.
// To add one: a Route(...) line in AddRoutes and its method.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The one table asset's name, as the version list gives it to AssetManager.</summary>
        public const string TableAssetName = "table";

        void AddRoutes()
        {
            Route("/static/versions", VersionCheck);
            Route("/static/" + TableAssetName, TableAsset);
            Route("/user/register", Register);
            Route("/user/login", Login);
            Route("/user/logout", Logout);
            Route("/entity", Entity);
            Route("/user/update", UserUpdate);
            Route("/user/setup", UserSetup);
            Route("/log", Log);
            AddTeamRoutes();
            AddRecruitRoutes();
            AddFriendsRoutes();
            AddMissionsRoutes();
            AddShopRoutes();
            AddStageRoutes();
            AddAssetsRoutes();
            AddStoryRoutes();
        }

        // The routes of each part of the game, one file each (Routes.<Part>.cs).
        partial void AddTeamRoutes();
        partial void AddRecruitRoutes();
        partial void AddFriendsRoutes();
        partial void AddMissionsRoutes();
        partial void AddShopRoutes();
        partial void AddStageRoutes();
        partial void AddAssetsRoutes();
        partial void AddStoryRoutes();

        /// <summary>
        /// URL_VERSION_CHECK: the assets to load, each as AssetManager.AssetBundleRef takes it:
        /// {"versions":[{"name":"table","type":"Table","url":".../static/table","version":MD5 of the file},
        /// {"name":"prefab_unit","type":"AssetBundle",...} (the unit asset bundle, Routes.Assets.cs)]}.
        /// </summary>
        Reply VersionCheck(Request req)
        {
            JObject table = new JObject
            {
                ["name"] = TableAssetName,
                ["type"] = "Table",
                ["url"] = req.Origin + req.Prefix + "/static/" + TableAssetName,
                ["version"] = Tables.Md5,
            };
            JObject units = new JObject
            {
                ["name"] = UnitAssetName,
                ["type"] = "AssetBundle",
                ["url"] = req.Origin + req.Prefix + "/static/" + UnitAssetName,
                ["version"] = UnitAssetMd5,
            };
            JObject answer = new JObject { ["success"] = true, ["status"] = 200, ["versions"] = new JArray(table, units) };
            return Reply.Json(answer);
        }

        /// <summary>The table asset (GET): base64 text of the tables' JSON encrypted with Aes Simple.</summary>
        Reply TableAsset(Request req)
        {
            return new Reply { ContentType = "text/plain; charset=us-ascii", Body = Tables.Asset };
        }

        /// <summary>
        /// URL_USER_REGISTER {userType, username, deviceId, password, osType, lang}: stores a new user and
        /// logs it in. 409 when the key is taken, 400 without a key.
        /// </summary>
        Reply Register(Request req)
        {
            string key = Account.MakeKey((string)req.Body["userType"], (string)req.Body["username"], (string)req.Body["deviceId"]);
            if (key.EndsWith("/", StringComparison.Ordinal)) return Reply.Json(Error(400, "username or deviceId needed"));
            if (accounts.ContainsKey(key)) return Reply.Json(Error(409, "already registered"));

            Account a = Account.Create(nextAccountId++, key, Tables);
            if (StartState != null) StartState.ApplyTo(a, Tables);
            a.UserType = (string)req.Body["userType"] ?? "guest";
            a.Username = (string)req.Body["username"] ?? string.Empty;
            a.DeviceId = (string)req.Body["deviceId"];
            a.Password = (string)req.Body["password"] ?? string.Empty;
            a.OsType = (string)req.Body["osType"];
            a.Lang = (string)req.Body["lang"];
            accounts[key] = a;

            req.User = a;
            req.NewSession = OpenSession(a);
            JObject answer = Ok(req);
            if (answer["user"] == null) answer["user"] = Entities.User(a, null);
            return Reply.Json(answer);
        }

        /// <summary>
        /// URL_USER_LOGIN {userType, username, deviceId, password, osType, currentVersion, deviceToken,
        /// profileURL, lang, entities}: opens a session. 404 for an unknown user, 401 for a wrong password.
        /// </summary>
        Reply Login(Request req)
        {
            string key = Account.MakeKey((string)req.Body["userType"], (string)req.Body["username"], (string)req.Body["deviceId"]);
            Account a;
            if (!accounts.TryGetValue(key, out a)) return Reply.Json(Error(404, "not registered"));
            if (a.Password != ((string)req.Body["password"] ?? string.Empty)) return Reply.Json(Error(401, "wrong password"));

            if (req.Body["deviceId"] != null) a.DeviceId = (string)req.Body["deviceId"];
            if (req.Body["osType"] != null) a.OsType = (string)req.Body["osType"];
            if (req.Body["lang"] != null) a.Lang = (string)req.Body["lang"];
            if (req.Body["deviceToken"] != null) a.DeviceToken = (string)req.Body["deviceToken"];
            if (!string.IsNullOrEmpty((string)req.Body["profileURL"])) a.ProfileUrl = (string)req.Body["profileURL"];

            if (req.Session != null) sessions.Remove(req.Session);
            a.LastLogin = DateTime.UtcNow;
            a.ChargeStars(a.LastLogin);
            req.User = a;
            req.NewSession = OpenSession(a);
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_USER_LOOUT {}: ends the session.</summary>
        Reply Logout(Request req)
        {
            if (req.Session != null) sessions.Remove(req.Session);
            req.NewSession = string.Empty;
            return Reply.Json(new JObject { ["success"] = true, ["status"] = 200 });
        }

        /// <summary>URL_ENTITY {entities}: the asked entities of the logged-in user.</summary>
        Reply Entity(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_USER_UPDATE {fullName?, profileUnitId?, entities}: renames the user (2 to 12 characters, not taken).</summary>
        Reply UserUpdate(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            if (req.Body["fullName"] != null)
            {
                string name = ((string)req.Body["fullName"]).Trim();
                if (name.Length < 2 || name.Length > 12) return Reply.Json(Error(400, "a name has 2 to 12 characters"));
                foreach (Account other in accounts.Values)
                {
                    if (other != req.User && other.FullName == name) return Reply.Json(Error(409, "the name is taken"));
                }
                req.User.FullName = name;
            }
            if (req.Body["profileUnitId"] != null) req.User.ProfileUnitId = (int)req.Body["profileUnitId"];
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_USER_SETUP {push? | lang?, entities}: the push and language settings.</summary>
        Reply UserSetup(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            foreach (JProperty p in req.Body.Properties())
            {
                // User.LangSetting sends its key as "lang " (with a space).
                string name = p.Name.Trim();
                if (name == "push") req.User.Push = (bool)p.Value;
                else if (name == "lang") req.User.Lang = (string)p.Value;
            }
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_LOG: the client's play log (SendLog); taken and dropped.</summary>
        Reply Log(Request req)
        {
            return Reply.Json(new JObject { ["success"] = true, ["status"] = 200 });
        }

        static Reply NotLoggedIn()
        {
            return Reply.Json(Error(401, "not logged in"));
        }
    }
}
