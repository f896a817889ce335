// Stands in for the Unity player's prefabs of the battle part: the items that the battle's item
// buttons throw (fireball, nuclear, windstorm) with their inspector values, the units' models' colliders,
// and the particle that brings a helper in.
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
                case string unit when unit.StartsWith("Unit/") && unit.Split('/')[1] == unit.Split('/')[2]:
                    // A unit's model carries its body's circle, which the wind storm's trigger meets.
                    prefab.AddComponent<CircleCollider2D>();
                    break;
            }
        }
    }
}
