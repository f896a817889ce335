// Stands in for the game's server: the friend routes (URL_FRIEND_*) and the message routes (URL_MESSAGE_*).
// A friend request waits in the asked user's FriendRequests (its requestId is the asking user's id) until
// accepted or refused; friends are kept on both sides. Friendship points go to a friend once a day as a
// message, which gives its reward when accepted.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The most friends a user may have (FriendObject's cap, ErrorMessage413).</summary>
        public const int MaxFriends = 50;
        /// <summary>How many suggestions URL_FRIEND_SUGGEST gives.</summary>
        public const int SuggestCount = 5;
        /// <summary>The friendship points of one gift.</summary>
        public const int FriendShipPoints = 10;

        partial void AddFriendsRoutes()
        {
            Route("/friend/social", FriendSocial);
            Route("/friend/suggest", FriendSuggest);
            Route("/friend/find", FriendFind);
            Route("/friend/add", FriendAdd);
            Route("/friend/request", FriendRequest);
            Route("/friend/accept", FriendAccept);
            Route("/friend/delete", FriendDelete);
            Route("/message/friend", MessageFriend);
            Route("/message/accept", MessageAccept);
            Route("/message/acceptAll", MessageAcceptAll);
        }

        /// <summary>URL_FRIEND_SOCIAL {userType, friends:[social ids]}: "users", the members among them.</summary>
        Reply FriendSocial(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            List<string> ids = req.Body["friends"] is JArray list ? list.Select(t => (string)t).ToList() : new List<string>();
            return Others(req, a => a.UserType != "guest" && ids.Contains(a.Username));
        }

        /// <summary>URL_FRIEND_SUGGEST {entities}: "users", a few users who are not friends yet.</summary>
        Reply FriendSuggest(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account me = req.User;
            return Others(req, a => !me.Friends.Contains(a.Id) && !me.FriendRequests.Contains(a.Id), SuggestCount);
        }

        /// <summary>URL_FRIEND_FIND {name}: "users" whose nickname holds the name (2 to 12 characters).</summary>
        Reply FriendFind(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            string name = ((string)req.Body["name"] ?? string.Empty).Trim();
            if (name.Length < 2 || name.Length > 12) return Reply.Json(Error(400, "a nickname has 2 to 12 characters"));
            return Others(req, a => a.FullName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>URL_FRIEND_ADD {userId, entities}: a social friend becomes a friend at once.</summary>
        Reply FriendAdd(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account other = FindAccount((int?)req.Body["userId"] ?? -1);
            if (other == null || other == req.User) return Reply.Json(Error(404, "no such user"));
            if (req.User.Friends.Contains(other.Id)) return Reply.Json(Error(409, "already friends"));
            if (req.User.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) return Reply.Json(Error(413, "the friend list is full"));
            MakeFriends(req.User, other);
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_FRIEND_REQUEST {userId}: asks the user to be a friend.</summary>
        Reply FriendRequest(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account other = FindAccount((int?)req.Body["userId"] ?? -1);
            if (other == null || other == req.User) return Reply.Json(Error(404, "no such user"));
            if (req.User.Friends.Contains(other.Id)) return Reply.Json(Error(409, "already friends"));
            if (req.User.Friends.Count >= MaxFriends) return Reply.Json(Error(413, "the friend list is full"));
            if (!other.FriendRequests.Contains(req.User.Id)) other.FriendRequests.Add(req.User.Id);
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_FRIEND_ACCEPT {requestId, accept, entities}: takes a waiting request, or refuses it.</summary>
        Reply FriendAccept(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            int requestId = (int?)req.Body["requestId"] ?? -1;
            Account other = FindAccount(requestId);
            if (other == null || !req.User.FriendRequests.Contains(requestId)) return Reply.Json(Error(404, "no such request"));
            if ((bool?)req.Body["accept"] ?? false)
            {
                if (req.User.Friends.Count >= MaxFriends || other.Friends.Count >= MaxFriends) return Reply.Json(Error(413, "the friend list is full"));
                MakeFriends(req.User, other);
            }
            req.User.FriendRequests.Remove(requestId);
            return Reply.Json(Ok(req));
        }

        /// <summary>URL_FRIEND_DELETE {userId, entities}: ends a friendship on both sides.</summary>
        Reply FriendDelete(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account other = FindAccount((int?)req.Body["userId"] ?? -1);
            if (other == null || !req.User.Friends.Contains(other.Id)) return Reply.Json(Error(404, "not a friend"));
            req.User.Friends.Remove(other.Id);
            other.Friends.Remove(req.User.Id);
            req.User.FriendShipSent.Remove(other.Id);
            other.FriendShipSent.Remove(req.User.Id);
            return Reply.Json(Ok(req));
        }

        /// <summary>
        /// URL_MESSAGE_FRIEND {friendId, entities}: sends the friend a message of friendship points, once in 24
        /// hours a friend (the friend's "lastFriendShip" tells when).
        /// </summary>
        Reply MessageFriend(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            Account friend = FindAccount((int?)req.Body["friendId"] ?? -1);
            if (friend == null || !req.User.Friends.Contains(friend.Id)) return Reply.Json(Error(404, "not a friend"));
            DateTime last;
            if (req.User.FriendShipSent.TryGetValue(friend.Id, out last) && DateTime.UtcNow < last.AddHours(24)) return Reply.Json(Error(429, "friendship points were sent today"));
            req.User.FriendShipSent[friend.Id] = DateTime.UtcNow;
            string text = req.User.FullName + " sent you friendship points.";
            friend.Messages.Add(new MessageState { Id = friend.Messages.Select(m => m.Id).DefaultIfEmpty(0).Max() + 1, Text = text, TextEng = text, SenderId = req.User.Id, TakeType = "friendPoint", TakeNumber = FriendShipPoints });
            JObject answer = Ok(req);
            answer["friendPointOver"] = false;
            return Reply.Json(answer);
        }

        /// <summary>URL_MESSAGE_ACCEPT {messageId, entities}: gives the message's reward and removes it; the answer names the reward.</summary>
        Reply MessageAccept(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            int id = (int?)req.Body["messageId"] ?? -1;
            MessageState message = req.User.Messages.FirstOrDefault(m => m.Id == id);
            if (message == null) return Reply.Json(Error(404, "no such message"));
            JObject take = Take(req.User, message);
            JObject answer = Ok(req);
            foreach (JProperty p in take.Properties()) answer[p.Name] = p.Value;
            return Reply.Json(answer);
        }

        /// <summary>URL_MESSAGE_ACCEPT_ALL {entities}: gives every message's reward and removes them; "takes" lists the rewards.</summary>
        Reply MessageAcceptAll(Request req)
        {
            if (req.User == null) return NotLoggedIn();
            JArray takes = new JArray();
            foreach (MessageState message in req.User.Messages.ToList()) takes.Add(Take(req.User, message));
            JObject answer = Ok(req);
            answer["takes"] = takes;
            return Reply.Json(answer);
        }

        // Gives a message's reward to the user and removes the message.
        static JObject Take(Account a, MessageState m)
        {
            switch (m.TakeType)
            {
                case "gold":
                    a.Gold += m.TakeNumber;
                    foreach (string period in Account.RecordPeriods) a.Record[period]["obtainGold"] += m.TakeNumber;
                    break;
                case "stone": a.Stone += m.TakeNumber; break;
                case "star": a.Star += m.TakeNumber; break;
                case "friendPoint": a.FriendPoint += m.TakeNumber; break;
                case "unit": for (int i = 0; i < Math.Max(1, m.TakeNumber); i++) a.AddUnit(m.TakeId); break;
                case "item":
                    int held;
                    a.Items.TryGetValue(m.TakeId, out held);
                    a.Items[m.TakeId] = held + m.TakeNumber;
                    break;
            }
            a.Messages.Remove(m);
            return new JObject { ["takeType"] = m.TakeType ?? "none", ["takeId"] = m.TakeId, ["takeNumber"] = m.TakeNumber, ["friendPointOver"] = false };
        }

        static void MakeFriends(Account a, Account b)
        {
            if (!a.Friends.Contains(b.Id)) a.Friends.Add(b.Id);
            if (!b.Friends.Contains(a.Id)) b.Friends.Add(a.Id);
            a.FriendRequests.Remove(b.Id);
            b.FriendRequests.Remove(a.Id);
        }

        // "users": the other users that match, each with "requested" when the user has asked them already.
        Reply Others(Request req, Func<Account, bool> match, int max = int.MaxValue)
        {
            JArray users = new JArray();
            foreach (Account a in accounts.Values.Where(a => a != req.User && match(a)).OrderBy(a => a.Id).Take(max))
            {
                JObject o = Entities.User(a, null);
                o["requested"] = a.FriendRequests.Contains(req.User.Id);
                users.Add(o);
            }
            JObject answer = Ok(req);
            answer["users"] = users;
            return Reply.Json(answer);
        }
    }
}
