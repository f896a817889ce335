// Stands in for the Unity player's prefabs of the story part: the item prefabs that the story battle's
// fixed lineup loads, and the PVP set-up that a DebugPVPSetter on the stage manager holds in the scene.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The other user whose team the next Ingame scene's PVP battle is fought against (none: a stage battle).</summary>
        public static User.FriendInfo pvpOpponent;

        static partial void FillStory(string path, GameObject prefab)
        {
            switch (path)
            {
                case "StageManager":
                    prefab.AddComponent<PVPMatch>();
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
            // The scene's objects read the chosen stage as they wake: the PVP stage is the setter's.
            Stage.SelectStage(setter.GetStageData());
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
}
