// Stand-in for NGUI (outside code): UIAtlas and UISpriteData. An atlas holds a list of sprite entries
// (names and sizes); there are no textures to cut.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UISpriteData
{
    public string name = "";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in spriteList)
            if (s != null && s.name == name) return s;
        return null;
    }
}
