/*
 * Puts a friend's profile picture on a UITexture or a Renderer. If the friend has no texture, a
 * supplied default or a lazily loaded one is used instead. With a corner ratio above 0.01, the
 * picture is copied, its four corners are cut to transparent along elliptical arcs, and the result
 * is cached per source texture.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProfilImageLoader
{
    const int IMAGE_AGE = 7;
    const int IMAGE_HEIGHT = 100;
    const int IMAGE_WIDTH = 100;
    /// <summary>
    /// Keyed by the source texture only, so the first corner ratio used for a texture is reused for
    /// any later ratio; entries are not removed here.
    /// </summary>
    static Dictionary<Texture2D, Texture2D> m_cachedRoundTexture = new Dictionary<Texture2D, Texture2D>();
    static Texture2D defaultPhoto;

    static Action m_cacheImageCallback = null;

    public static Texture2D GetDefaultTexture()
    {
        if(defaultPhoto == null)
        {
            defaultPhoto = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, "UITexture/photo_default");
        }

        return defaultPhoto;
    }

    /// <summary>
    /// Each public overload passes only one target, so _SetImgae writes to exactly that one.
    /// </summary>
    public static void SetImgae(User.FriendInfo userInfo, Renderer renderer, float roundCorner = 0, Texture2D defaultTexture = null)
    {
        _SetImgae(userInfo, renderer, null, roundCorner, defaultTexture);
    }

    public static void SetImgae(User.FriendInfo userInfo, UITexture uiTexture, float roundCorner = 0, Texture2D defaultTexture = null)
    {
        _SetImgae(userInfo, null, uiTexture, roundCorner, defaultTexture);
    }

    static void _SetImgae(User.FriendInfo userInfo, Renderer renderer, UITexture uiTexture, float roundCorner, Texture2D defaultTexture = null)
    {
        if (userInfo == null) return;

        Texture2D loadTexture = userInfo.GetProfilTexture();
        
        // Fallback textures skip corner rounding, which applies only to a real profile texture.
        if (loadTexture == null)
        {
            if(defaultTexture != null)
            {
                loadTexture = defaultTexture;
            }
            else
            {
                loadTexture = GetDefaultTexture();
            }
        }
        else if (roundCorner > 0.01f)
        {
            if (!m_cachedRoundTexture.ContainsKey(loadTexture))
            {
                Color32 trans = new Color(1, 1, 1, 0);

                float width = loadTexture.width;
                float height = loadTexture.height;
                // LoadImage resizes the texture to the decoded PNG, so the source's own size
                // replaces the 100 by 100 given here.
                Texture2D texturePNG = new Texture2D(IMAGE_HEIGHT, IMAGE_WIDTH, TextureFormat.RGBA32, false);
                texturePNG.LoadImage(loadTexture.EncodeToPNG());

                // Radii are fractions of each side; 0.2 on a 100-pixel-wide texture gives a
                // 20-pixel horizontal radius.
                float corX = width * roundCorner;
                float corY = height * roundCorner;

                // Sweeps one full turn in steps of 1/(10 × width) turns, about 1000 steps for
                // width 100. Each quarter turn traces one corner's arc and clears the pixels in
                // that column between the arc and the texture edge.
                for (float time = 0; time <= 1; time += (1f / width / 10))
                {
                    if (0f <= time && time <= 0.25f)
                    {
                        float X = Mathf.Cos(time * Mathf.PI * 2) * corX + (width - corX);
                        float Y = Mathf.Sin(time * Mathf.PI * 2) * corY + (height - corY);
                        for (float y = Y; y <= height; y++)
                        {
                            // Rows are written at height - y - 1, so the arc's y is counted from
                            // the opposite edge of the pixel rows.
                            texturePNG.SetPixel((int)X, (int)(height - y - 1), trans);
                        }
                    }
                    if (0.25f <= time && time <= 0.5f)
                    {
                        float X = Mathf.Cos(time * Mathf.PI * 2) * corX + corX;
                        float Y = Mathf.Sin(time * Mathf.PI * 2) * corY + (height - corY);
                        for (float y = Y; y <= height; y++)
                        {
                            texturePNG.SetPixel((int)X, (int)(height - y - 1), trans);
                        }
                    }
                    if (0.5f <= time && time <= 0.75f)
                    {
                        float X = Mathf.Cos(time * Mathf.PI * 2) * corX + corX;
                        float Y = Mathf.Sin(time * Mathf.PI * 2) * corY + corY;
                        for (float y = 0; y <= Y; y++)
                        {
                            texturePNG.SetPixel((int)X, (int)(height - y - 1), trans);
                        }
                    }
                    if (0.75f <= time && time <= 1f)
                    {
                        float X = Mathf.Cos(time * Mathf.PI * 2) * corX + (width - corX);
                        float Y = Mathf.Sin(time * Mathf.PI * 2) * corY + corY;
                        for (float y = 0; y <= Y; y++)
                        {
                            texturePNG.SetPixel((int)X, (int)(height - y - 1), trans);
                        }
                    }
                }
                // Apply uploads the edited pixels; without it the cleared corners would not show.
                texturePNG.Apply();
                m_cachedRoundTexture.Add(loadTexture, texturePNG);
                loadTexture = texturePNG;
            }
            else
            {
                loadTexture = m_cachedRoundTexture[loadTexture];
            }
        }
        
        if (uiTexture != null)
        {
            uiTexture.mainTexture = loadTexture;
        }
        else if (renderer != null && renderer.material != null)
        {
            // A new Material copied from the current one receives the texture and becomes the
            // renderer's material.
            Material mat = new Material(renderer.material);
            mat.mainTexture = loadTexture;
            renderer.material = mat;
        }
    }
}
