// Stands in for the Unity player's prefabs of the story part: the item prefabs that the story battle's
// fixed lineup loads, and the PVP set-up that a DebugPVPSetter on the stage manager holds in the scene, started
// by the --pvp option.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The other user whose team the next Ingame scene's PVP battle is fought against (none: a stage battle).</summary>
        public static User.FriendInfo pvpOpponent;

        /// <summary>The nickname that the --pvp option names: the user whose team a PVP battle is fought against once this user is on the main screen.</summary>
        public static string pvpOpponentName;

        static partial void FillStory(string path, GameObject prefab)
        {
            switch (path)
            {
                case "StageManager":
                    prefab.AddComponent<PVPMatch>();
                    break;
                case "LobbyUIManager":
                    prefab.AddComponent<PVPStart>();
                    break;
            }
        }
    }

    /// <summary>
    /// Stands in for a PVP scene's DebugPVPSetter as its inspector sets it: while an opponent is chosen, the
    /// stage manager gets one, the player's team from the own unit slots and the enemy's from the opponent's.
    /// </summary>
    public class PVPMatch : MonoBehaviour
    {
        void Awake()
        {
            if (Scenes.pvpOpponent == null) return;
            DebugPVPSetter setter = gameObject.AddComponent<DebugPVPSetter>();
            setter.playerUnitInfos = Team(User.myInfo.equipSlot.unitSlots);
            setter.enemyUnitInfos = Team(Scenes.pvpOpponent.equipSlot.unitSlots);
            setter.playerItemInfos = NoItems();
            setter.enemyItemInfos = NoItems();
            // Each camp holds as much as stage 1's, so that a battle is over in a few minutes.
            setter.commandCenterHP = 3000;
            // The scene's objects read the chosen stage as they wake: the PVP stage is the setter's.
            Stage.SelectStage(setter.GetStageData());
            Scenes.pvpOpponent = null;
        }

        static DebugPVPSetter.DebugUnitInfos[] Team(Unit[] slots)
        {
            DebugPVPSetter.DebugUnitInfos[] team = new DebugPVPSetter.DebugUnitInfos[15];
            for (int i = 0; i < team.Length; i++)
            {
                Unit unit = i < slots.Length ? slots[i] : null;
                team[i] = new DebugPVPSetter.DebugUnitInfos { unitId = unit != null ? unit.unitID : 0, unitLv = unit != null ? unit.level : 0, reinforce = unit != null ? unit.reinforcement : 0 };
            }
            return team;
        }

        static DebugPVPSetter.DebugItemInfos[] NoItems()
        {
            DebugPVPSetter.DebugItemInfos[] items = new DebugPVPSetter.DebugItemInfos[6];
            for (int i = 0; i < items.Length; i++) items[i] = new DebugPVPSetter.DebugItemInfos();
            return items;
        }
    }

    /// <summary>
    /// Stands in for a debug start of the PVP battle: once this user is on the lobby's main screen, the
    /// user that the --pvp option names is found by nickname, its unit slots are fetched, and the Ingame
    /// scene loads with that user as the PVP opponent.
    /// </summary>
    public class PVPStart : MonoBehaviour
    {
        void Update()
        {
            string name = Scenes.pvpOpponentName;
            if (name == null || User.myInfo == null || LobbyUIManager.Instance.currentState != LobbyUIManager.LobbyState.Main) return;
            Scenes.pvpOpponentName = null;
            OtherUserManager.GetSearchUser(name, () =>
            {
                foreach (User.FriendInfo user in OtherUserManager.findUsers.Values)
                {
                    if (user.fullname != name) continue;
                    user.UpdateDetailInfo(ok =>
                    {
                        Scenes.pvpOpponent = user;
                        SceneManager.LoadIngameScene();
                    }, true);
                    return;
                }
                Debug.LogError("PVP: no user named " + name);
            });
        }
    }
}
