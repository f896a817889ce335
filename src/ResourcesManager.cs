/*
 * Loads assets from asset bundles through AssetManager, falling back to Resources, and keeps every
 * loaded object in a static two-level cache keyed first by bundle type and then by the path with
 * backslashes turned into forward slashes. LoadAsset and LoadUnitAsset share one lookup order: a
 * non-null cache entry wins, then the bundle, then Resources, and whichever source succeeds is
 * written back to the cache. CleanCached and CleanCachedOverNumberOf empty buckets of that cache
 * and unload the unit bundle when its bucket is cleared. LoadAtlas, CreateUnit and CreateWeapon
 * build asset paths on top of these loaders.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

/// <summary>
/// AssetManager와 Resoucres로 부터 에셋을 추출해내고 그러한 에셋들을 관리한다.
/// </summary>
public class ResourcesManager {

    /// <summary>
    /// 캐싱해둔 에셋들을 보관하는 멤버
    /// </summary>
    static Dictionary<AssetManager.AssetBundleType, Dictionary<string, System.Object>> m_cachedAsset = new Dictionary<AssetManager.AssetBundleType, Dictionary<string, System.Object>>();

    /// <summary>
    /// Atlas를 로드해온다
    /// </summary>
    /// <returns>The atlas.</returns>
    /// <param name="atlasName">Atlas name.</param>
    public static UIAtlas LoadAtlas(string atlasName, string atlasType) {
        // Only the atlas folder name "LobbyText" is remapped, to "LobbyAtlas"; any other name is
        // used as given.
        switch (atlasName)
        {
        case "LobbyText":
            atlasName = "LobbyAtlas";
            break;
        }

        // Known atlas types become a language-specific asset name built from the current LangPack
        // language in lower case; unknown types pass through unchanged. For example
        // LoadAtlas("LobbyText", "LobbyText") loads Atlas/LobbyAtlas/lobby_text_ followed by that
        // language name.
        switch (atlasType)
        {
            case "LobbyAtlas":
            case "LobbyText":
                atlasType = string.Format("lobby_text_{0}", LangPack.langType.ToString().ToLower());
                break;
            case "IngameAtlas":
                atlasType = string.Format("ingame_text_{0}", LangPack.langType.ToString().ToLower());
                break;
            case "PublicAtlas":
                atlasType = string.Format("public_text_{0}", LangPack.langType.ToString().ToLower());
                break;
        }

        var builder = new System.Text.StringBuilder();
        builder.AppendFormat("Atlas/{0}/{1}", atlasName, atlasType);
        // Loads straight from Resources, bypassing the cache, and returns null when no UIAtlas
        // exists at the path.
        return Resources.Load(builder.ToString(), typeof(UIAtlas)) as UIAtlas;
    }

    /// <summary>
    /// Exposes the live cache itself, so a caller that modifies it changes what LoadAsset and
    /// LoadUnitAsset return afterwards.
    /// </summary>
    public static Dictionary<AssetManager.AssetBundleType, Dictionary<string, System.Object>> cachedAsset {
        get { return m_cachedAsset; }
    }

    /// <summary>
    /// 유닛을 생성한다
    /// </summary>
    /// <returns>The unit.</returns>
    public static SkeletonAnimation CreateUnit(UnitData unitData, int sortOrder, Transform parent = null, bool isGrayScale = false)
    {
        // Unit prefabs live at Unit/<model>/<model>, with a _gray suffix for the grayscale
        // variant; a missing asset makes the method return null before anything is instantiated.
        GameObject obj = null;
        if (isGrayScale)
        {
            obj = LoadUnitAsset<GameObject>(unitData.model, string.Format("Unit/{0}/{1}_gray", unitData.model, unitData.model));
        }
        else
        {
            obj = LoadUnitAsset<GameObject>(unitData.model, string.Format("Unit/{0}/{1}", unitData.model, unitData.model));
        }

        if (!obj)
        {
            return null;
        }

        var unitObject = UnityEngine.Object.Instantiate(obj) as GameObject;
        // Parenting before resetting local position and scale places the unit exactly at the
        // parent's origin at unit scale; a null parent leaves it at the scene root.
        unitObject.transform.parent = parent;
        unitObject.transform.localPosition = Vector3.zero;
        unitObject.transform.localScale = Vector3.one;

        MeshRenderer meshRenderer = unitObject.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // Sorting order is applied only when the prefab has a MeshRenderer.
            meshRenderer.sortingOrder = sortOrder;
        }

        SkeletonAnimation skeletonAnimation = unitObject.GetComponent<SkeletonAnimation>();
        // The skin from unitData is set before Reset so the rebuilt skeleton uses it, and
        // ClearTracks leaves the returned animation with nothing playing.
        skeletonAnimation.initialSkinName = unitData.skin;
        skeletonAnimation.Reset();
        skeletonAnimation.state.ClearTracks();

        return skeletonAnimation;
    }

    /// <summary>
    /// 무기류를 생성한다. (병사의 손에 쥐여질 열쇠류 프리팹)
    /// </summary>
    /// <returns>The weapon.</returns>
    /// <param name="unit">Unit.</param>
    /// <param name="weaponName">Weapon name.</param>
    public static GameObject CreateWeapon(Unit unit, string weaponName)
    {
        // Weapon prefabs share the unit's model folder, named <model>_<weaponName>; the instance
        // is returned unparented, or null when the prefab is missing.
        GameObject obj = LoadUnitAsset<GameObject>(unit.unitData.model, string.Format("Unit/{0}/{1}_{2}", unit.unitData.model, unit.unitData.model, weaponName));

        if (!obj) {
            return null;
        }

        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    /// <summary>
    /// Same lookup as LoadAsset but always in the Prefab_Unit bucket and through
    /// AssetManager.GetUnitAsset, which receives the unit name and the path as passed in rather
    /// than the normalized one.
    /// </summary>
    public static T LoadUnitAsset<T>(string unitName, string path)
    {
        AssetManager.AssetBundleType assetBundleType = AssetManager.AssetBundleType.Prefab_Unit;

        string _path = path.Replace('\\', '/');
        object o = null;
        // An entry that is present but null counts as a miss, which is why the store steps below
        // overwrite an existing key instead of only adding one.
        if (m_cachedAsset.ContainsKey(assetBundleType) && m_cachedAsset[assetBundleType] != null && m_cachedAsset[assetBundleType].ContainsKey(_path) && m_cachedAsset[assetBundleType][_path] != null)
        {
            o = m_cachedAsset[assetBundleType][_path];
        }
        else
        {
            if (assetBundleType != default(AssetManager.AssetBundleType) && (o = AssetManager.GetUnitAsset<T>(unitName, path)) != null)
            {
                if (!m_cachedAsset.ContainsKey(assetBundleType))
                {
                    m_cachedAsset.Add(assetBundleType, new Dictionary<string, object>());
                }

                if (!m_cachedAsset[assetBundleType].ContainsKey(_path))
                {
                    m_cachedAsset[assetBundleType].Add(_path, o);
                }
                else
                {
                    m_cachedAsset[assetBundleType][_path] = o;
                }
            }
            else
            {
                // Resources fallback; when it also fails nothing is cached and null is returned,
                // so the next call tries both sources again.
                if ((o = Resources.Load(_path, typeof (T))) != null)
                {
                    if (!m_cachedAsset.ContainsKey(assetBundleType))
                    {
                        m_cachedAsset.Add(assetBundleType, new Dictionary<string, object>());
                    }

                    if (!m_cachedAsset[assetBundleType].ContainsKey(_path))
                    {
                        m_cachedAsset[assetBundleType].Add(_path, o);
                    }
                    else
                    {
                        m_cachedAsset[assetBundleType][_path] = o;
                    }
                }
            }
        }

        return (T)o;
    }

    /// <summary>
    /// 원하는 에셋을 로드한다.
    /// 에셋번들 사용 여부에 따라 번들 or Resources로 로드하며 지속적으로 캐시한다.
    /// AssetManager와 Resources에서 Cache하고 있는 에셋이 있다면 우선적으로 가져온다.
    /// </summary>
    /// <returns>The asset.</returns>
    /// <param name="path">Path.</param>
    /// <typeparam name="T">Data type.</typeparam>
    public static T LoadAsset<T>(AssetManager.AssetBundleType assetType, string path) {
        // The cache key uses the slash-normalized path, while AssetManager.GetAsset is given the
        // path exactly as passed in.
        string _path = path.Replace('\\', '/');
        object o = null;

        // 이미 캐싱하고 있으면 캐시에서 가져온다.
        if (m_cachedAsset.ContainsKey(assetType) && m_cachedAsset[assetType] != null && m_cachedAsset[assetType].ContainsKey(_path) && m_cachedAsset[assetType][_path] != null) {
            o = m_cachedAsset[assetType][_path];
        }
        else {

            // Asset을 끌어오면서 캐시한다.
            if (assetType != default(AssetManager.AssetBundleType) && (o = AssetManager.GetAsset<T>(assetType, path)) != null) {
                if (!m_cachedAsset.ContainsKey(assetType)) {
                    m_cachedAsset.Add(assetType, new Dictionary<string, object>());
                }

                if (!m_cachedAsset[assetType].ContainsKey(_path)) {
                    m_cachedAsset[assetType].Add(_path, o);
                }
                else {
                    m_cachedAsset[assetType][_path] = o;
                }
            }
            else {
                // Resources 폴더의 데이터를 가져올 때
                if ((o = Resources.Load(_path, typeof (T))) != null) {
                    if (!m_cachedAsset.ContainsKey(assetType)) {
                        m_cachedAsset.Add(assetType, new Dictionary<string, object>());
                    }

                    if (!m_cachedAsset[assetType].ContainsKey(_path)) {
                        m_cachedAsset[assetType].Add(_path, o);
                    }
                    else {
                        m_cachedAsset[assetType][_path] = o;
                    }
                }
            }
        }

        return (T)o;
    }

    /// <summary>
    /// 원하는 캐시의 갯수를 넘겼을 때 해당 캐시에 담긴 에셋들을 날려버린다.
    /// </summary>
    /// <param name="assetType">Asset type.</param>
    /// <param name="number">Number.</param>
    public static bool CleanCachedOverNumberOf(AssetManager.AssetBundleType assetType, int number) {
        // Clears the bucket once it holds at least number entries: with number 20, a bucket of 20
        // is cleared and true returned, while one of 19 is left alone and false returned. A type
        // never cached also returns false.
        if (m_cachedAsset.ContainsKey(assetType) && m_cachedAsset[assetType].Count >= number) {
            // Only the unit bucket has its bundle unloaded as well; other types just drop the
            // cached references.
            if (assetType == AssetManager.AssetBundleType.Prefab_Unit) {
                AssetManager.UnloadAssetBundle(assetType);
            }

            m_cachedAsset[assetType].Clear();

            return true;
        }

        return false;
    }

    /// <summary>
    /// 원하는 캐시타입을 날려버린다.
    /// 
    /// Particle 만 날리고 싶다면 AssetType.Particle
    /// Particle부터 Texture까지 날리고 싶다면 AssetType.Particle ~ AssetType.Texture 을 하면된다.
    /// </summary>
    /// <param name="assetType">Asset type.</param>
    public static void CleanCached(AssetManager.AssetBundleType assetType) {
        // The switch turns assetType into a range from start up to, but not including, end in enum
        // declaration order; types not listed give start equal to end and are cleared alone.
        // Whichever branch runs, Resources.UnloadUnusedAssets and GC.Collect follow on every call.
        AssetManager.AssetBundleType start = AssetManager.AssetBundleType.None, end = AssetManager.AssetBundleType.None;

        // begin
        switch (assetType) {
            case AssetManager.AssetBundleType.Particle:
                start = AssetManager.AssetBundleType.Particle;
                end = AssetManager.AssetBundleType.Prefab;
                break;
            case AssetManager.AssetBundleType.Prefab:
                start = AssetManager.AssetBundleType.Prefab;
                end = AssetManager.AssetBundleType.Texture;
                break;
            case AssetManager.AssetBundleType.Texture:
                start = AssetManager.AssetBundleType.Texture;
                end = AssetManager.AssetBundleType.OutOfIndex;
                break;
            // None reaches up to OutOfIndex, so it clears every bucket in between.
            case AssetManager.AssetBundleType.None:
                start = AssetManager.AssetBundleType.None;
                end = AssetManager.AssetBundleType.OutOfIndex;
                break;
            case AssetManager.AssetBundleType.Texture_Stage0:
                start = AssetManager.AssetBundleType.Texture_Stage0;
                end = AssetManager.AssetBundleType.Texture_Stage101;
                break;
            default:
                start = assetType;
                end = assetType;
                break;
        }
        // end

        if (start == end)
        {
            // Cleaning ResourcesManager
            if (m_cachedAsset.ContainsKey(assetType))
            {
                m_cachedAsset[assetType].Clear();
            }

            if (assetType == AssetManager.AssetBundleType.Prefab_Unit)
            {
                AssetManager.UnloadAssetBundle(assetType);
            }
        }
        else
        {
            // End is excluded, so clearing Particle stops before Prefab and Texture_Stage0 stops
            // before Texture_Stage101; the Prefab_Unit bundle is unloaded whenever that type falls
            // inside the range.
            for (AssetManager.AssetBundleType type = start; type < end; type++) {

                // Cleaning ResourcesManager
                if (m_cachedAsset.ContainsKey(type)) {
                    m_cachedAsset[type].Clear();
                }

                if (type == AssetManager.AssetBundleType.Prefab_Unit)
                {
                    AssetManager.UnloadAssetBundle(type);
                }
            }
        }

        // Cleaning Resources
        Resources.UnloadUnusedAssets();

        // Clearing Memory
        GC.Collect();
    }
}
