/*
 * Shows a friend's face photo on a renderer, using the object's own Renderer when none is
 * assigned, and loads a static default photo texture once for all instances.
 */
using UnityEngine;

public class FBPhoto : MonoBehaviour {
    public Renderer m_photoRenderer;
    public int size = 128;
    static Texture2D defaultPhoto;

    public void Awake() {
        if (m_photoRenderer == null) {
            m_photoRenderer = GetComponent<Renderer>();
        }
        if (defaultPhoto == null) {
            defaultPhoto = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, "UITexture/photo_default");
        }
    }

    public void SetUserInfo(User.FriendInfo user) {
        if (m_photoRenderer != null) {
			ImageLoader.DisplayImage (m_photoRenderer, user.GetImgURL((int)User.Image_Type.FacePhoto), 0.5f);
        }
    }
}
