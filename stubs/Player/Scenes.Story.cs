// Stands in for the Unity player's prefabs of the story part: the item prefabs that the story battle's
// fixed lineup loads.
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static partial void FillStory(string path, GameObject prefab)
        {
            switch (path)
            {
                // The story battle's lineup carries a fire ball, whose prefab holds the fire ball's script.
                case "Item/FireBall" when prefab.GetComponent<ItemObject>() == null:
                    prefab.AddComponent<FireBallItemObject>();
                    break;
            }
        }
    }
}
