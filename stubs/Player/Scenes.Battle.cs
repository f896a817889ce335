// Stands in for the Unity player's prefabs of the battle part: the items that the battle's item
// buttons throw (fireball, nuclear, windstorm) with their inspector values, the units' models' colliders,
// the particle that brings a helper in, the camps' and the missile port's thrown weapons, the attack
// button's fail image and the level-up button.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void FillBattle(string path, GameObject prefab)
        {
            switch (path)
            {
                case "ParticleSystem/friend_summon":
                    prefab.AddComponent<ParticleSystem>();
                    break;
                case "Item/FireBall":
                    // Each ball burns the enemies within 2 units of where it falls.
                    prefab.AddComponent<FireBallItemObject>().range = 2f;
                    break;
                case "Item/Nuclear":
                    prefab.AddComponent<NuclearItemObject>().hitHeight = 0f;
                    break;
                case "Item/WindStorm":
                {
                    WindStormObject storm = prefab.AddComponent<WindStormObject>();
                    storm.range = 2f;
                    CircleCollider2D wind = storm.gameObject.AddComponent<CircleCollider2D>();
                    wind.isTrigger = true;
                    wind.radius = 2f;
                    storm.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
                    break;
                }
                case string weapon when weapon.StartsWith("Commander/") && weapon.Contains("commander_Weapon"):
                {
                    // The camp's strike is thrown at the enemy's front on its attack animation's "throw" event; its
                    // bullet's trigger meets the first unit's circle on the way.
                    prefab.GetComponent<WeaponObject>().weaponType = WeaponObject.WeaponType.Throw;
                    CircleCollider2D bullet = prefab.GetComponentInChildren<BulletObject>(true).gameObject.AddComponent<CircleCollider2D>();
                    bullet.isTrigger = true;
                    bullet.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
                    break;
                }
                case "Tower/missile/missile_weapon":
                {
                    // The tower's missile port fires its rider's special attack (a heal, with a healer riding) as a
                    // missile on its attack animation's "throw" event.
                    WeaponObject missile = prefab.AddComponent<WeaponObject>();
                    missile.weaponType = WeaponObject.WeaponType.Throw;
                    Child<BulletObject>(missile, "bullet");
                    break;
                }
                case "IngameUIManager":
                {
                    IngameUIManager ui = prefab.GetComponent<IngameUIManager>();
                    // The fail image shows only while it plays (a second) after a strike short of charge.
                    ui.attackButton.attackFailImg.isDisappear = true;
                    Tap(ui.statusUI, "OnClickLevelUp", ui.statusUI.levelUpButton.gameObject);
                    break;
                }
                case string unit when unit.StartsWith("Unit/") && unit.Split('/')[1] == unit.Split('/')[2]:
                    // A unit's model carries its body's circle, which the wind storm's trigger meets.
                    prefab.AddComponent<CircleCollider2D>();
                    break;
            }
        }
    }
}
