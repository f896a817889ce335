/*
 * Holds tutorial data set in the Inspector: a titile string and a list of sub-textures, each with
 * name, position, rotation, slice values and size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TutorialDesc : MonoBehaviour
{
    public List<TutorialDesc.SubTextureInfo> subTextureNameList = new List<TutorialDesc.SubTextureInfo>();
    public string titile = string.Empty;

    [Serializable]
    public class SubTextureInfo
    {
        public string textureName;
        public Vector3 texturePosition;
        public Vector3 textureRotate = Vector3.zero;
        public Vector4 sliceValue = Vector4.zero;
        public Vector2 textureSize = Vector2.zero;
    }
}
