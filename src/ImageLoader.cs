/*
 * Loads remote images into UITexture widgets or mesh Renderers, keeping the loaded textures in a
 * static in-memory map keyed by URL and in a disk folder under the app's temporary cache path,
 * with file names from Util.MD5 of the URL. DisplayImage requests go into one first-in, first-out
 * list and are drawn one at a time: doDisplay starts _display for the head item only when none is
 * running, and _display calls doDisplay again when it finishes. CacheImages instead preloads a
 * batch by spreading URLs round-robin over five worker coroutines; Update polls their finish flags
 * each frame and fires the batch callback once all are done. The lazily created singleton survives
 * scene loads and, on its first init, deletes cached files not accessed for more than seven days.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

public class ImageLoader : MonoBehaviour
{
    /// <summary>
    /// One display request. Each constructor sets exactly one target, uiTexture or renderer, and
    /// the rest of the code branches on which one is non-null.
    /// </summary>
    private class PhotoQueue
    {
        public Renderer renderer;
        public UITexture uiTexture;
        public string url;
        public bool useDefaultImage;
        public float roundedCorner;
        public bool isPixelPerfect;
        public Action<bool> callback;

        public PhotoQueue(UITexture texture, string url, float round = 0, bool useDefaultImage = true, bool isPixelPerfect = false, Action<bool> callback = null)
        {
            this.url = url;
            uiTexture = texture;
            roundedCorner = round;
            this.useDefaultImage = useDefaultImage;
            this.isPixelPerfect = isPixelPerfect;
            this.callback = callback;
        }

        public PhotoQueue(Renderer renderer, string url, float round = 0, bool useDefaultImage = false, bool isPixelPerfect = false, Action<bool> callback = null)
        {
            this.url = url;
            this.renderer = renderer;
            roundedCorner = round;
            this.useDefaultImage = useDefaultImage;
            this.isPixelPerfect = isPixelPerfect;
            this.callback = callback;
        }
    }

    /// <summary>
    /// Age in days, measured from the last access time; checkOldPhoto deletes older files at
    /// startup.
    /// </summary>
    private const int IMAGE_AGE = 7;
    /// <summary>
    /// Only the initial size of new textures; Texture2D.LoadImage resizes a texture to the decoded
    /// image, so loaded images keep their own size.
    /// </summary>
    private const int IMAGE_HEIGHT = 100;
    private const int IMAGE_WIDTH = 100;
    public const string TAG = "ImageLoader";
    public static Texture2D defaultPhoto;
    /// <summary>
    /// Names of the files on disk. It is built once by checkOldPhoto, grows in saveFile, and
    /// decides whether a URL is downloaded or read from disk.
    /// </summary>
    private static List<string> localFileHashList;
    private string m_appTempCachePath;
    /// <summary>
    /// Keyed by the source texture alone, not by roundedCorner, so the first radius applied to a
    /// texture is the one every later request gets back.
    /// </summary>
    private static Dictionary<Texture2D, Texture2D> m_cachedRoundTexture;
    private static Dictionary<string, Texture2D> m_cachedTexture;
    private static Action m_cacheImageCallback;
    /// <summary>
    /// Its length, five, sets the number of cache workers; entry i turns true when worker i empties
    /// its queue.
    /// </summary>
    private bool[] m_cacheThreadFinish = new bool[5];
    private Queue<string>[] m_cacheImageUrls;
    private List<PhotoQueue> m_downloadQueue = new List<PhotoQueue>();
    /// <summary>
    /// The request _display is drawing. Dequeue has already removed it from m_downloadQueue.
    /// </summary>
    private PhotoQueue m_currentQueue;
    private static ImageLoader m_instance;
    /// <summary>
    /// True from the start of _display until it ends; doDisplay starts nothing while it is set,
    /// which keeps drawing one request at a time.
    /// </summary>
    private bool m_isDisplaying;
    private bool m_isInit;

    [DebuggerHidden]
    private IEnumerator _cacheImages(int threadIndex)
    {
        Loading.Enable("[" + threadIndex + "] ImageLoaderCacheing");
        while (  m_cacheImageUrls[threadIndex].Count > 0  )
        {
            string url = m_cacheImageUrls[threadIndex].Dequeue();
            if (!string.IsNullOrEmpty(url))
            {
                if (!m_cachedTexture.ContainsKey(url))
                {
                    string fileName = getName(url);
                    if (!localFileHashList.Contains(fileName))
                    {
                        using (WWW www = new WWW(url))
                        {
                            yield return www;
                            // Checked again after the yield because another worker or _display may
                            // have added the same URL during the download, and Dictionary.Add
                            // throws on a duplicate key.
                            if ((www.error == null) && !m_cachedTexture.ContainsKey(url))
                            {
                                m_cachedTexture.Add(url, saveFile(url, www.texture));
                            }
                        }
                        // Skips the disk read below, which is only for names already on disk.
                        continue;
                    }
                    m_cachedTexture.Add(url, loadLocalFile(url));
                }
            }
        }
        // Read by Update; a worker stopped by a newer CacheImages call never gets here, and its
        // flag is reset there instead.
        m_cacheThreadFinish[threadIndex] = true;
        Loading.Disable("[" + threadIndex + "] ImageLoaderCacheing");
    }

    private IEnumerator _display(PhotoQueue queue)
    {
        string url = queue.url;
        string fileName = getName(url);
        Texture2D tex = null;
        // Picks the placeholder: the default photo when requested, otherwise whatever texture the
        // target already shows, so the target does not go blank while loading.
        if (queue.useDefaultImage)
        {
            tex = defaultPhoto;
        }
        else if ((queue.uiTexture != null) && (queue.uiTexture.mainTexture is Texture2D))
        {
            tex = (Texture2D) queue.uiTexture.mainTexture;
        }
        else if (((queue.renderer != null) && ((queue.renderer.material != null) && (queue.renderer.material.mainTexture is Texture2D))))
        {
            tex = (Texture2D) queue.renderer.material.mainTexture;
        }
        // Set before any yield, so DisplayImage calls made during the download only add to the
        // list.
        m_isDisplaying = true;
        if ((queue.uiTexture != null) || (queue.renderer != null))
        {
            if (!m_cachedTexture.ContainsKey(url))
            {
                if (queue.uiTexture != null)
                {
                    queue.uiTexture.mainTexture = tex;
                    if (queue.isPixelPerfect)
                    {
                        queue.uiTexture.MakePixelPerfect();
                    }
                }
                else if (((queue.renderer != null) && (queue.renderer.material != null)))
                {
                    Material mat = new Material(queue.renderer.material);
                    mat.mainTexture = tex;
                    queue.renderer.material = mat;
                }
                if (!localFileHashList.Contains(fileName))
                {
                    using (WWW www = new WWW(url))
                    {
                        yield return www;
                        // Same duplicate check as in _cacheImages, since a worker may have stored
                        // this URL while the download ran.
                        if ((www.error == null) && !m_cachedTexture.ContainsKey(url))
                        {
                            m_cachedTexture.Add(url, saveFile(url, www.texture));
                        }
                    }
                }
                else
                {
                    m_cachedTexture.Add(url, loadLocalFile(url));
                }
            }
            // Three outcomes: nothing cached with useDefaultImage set gives the default photo; a
            // cached texture is used and perhaps rounded; otherwise the placeholder picked above
            // stays.
            if (!m_cachedTexture.ContainsKey(url) && queue.useDefaultImage)
            {
                tex = defaultPhoto;
            }
            else if (m_cachedTexture.ContainsKey(url) && (m_cachedTexture[url] != null))
            {
                tex = m_cachedTexture[url];
                // The implicit conversion to Color32 gives white with alpha 0, i.e. (255, 255,
                // 255, 0).
                Color32 transparent = new Color(1f, 1f, 1f, 0f);
                // Radii of 0.01 or less count as no rounding.
                if (queue.roundedCorner > 0.01f)
                {
                    if (m_cachedRoundTexture.ContainsKey(tex))
                    {
                        tex = m_cachedRoundTexture[tex];
                    }
                    else
                    {
                        float w = tex.width;
                        float h = tex.height;
                        // The copy goes through PNG encode and decode, so the cached source
                        // texture is never painted; LoadImage resizes the copy to the source size.
                        Texture2D roundedTex = new Texture2D(IMAGE_WIDTH, IMAGE_HEIGHT, TextureFormat.ARGB32, false, false);
                        roundedTex.LoadImage(tex.EncodeToPNG());
                        // The radius is a fraction of each side: with w = h = 100 and
                        // roundedCorner 0.2, each corner is cut by an arc of radius 20 pixels.
                        float roundedSizeW = w * queue.roundedCorner;
                        float roundedSizeH = h * queue.roundedCorner;
                        // The angle sweeps one full turn as a fraction from 0 to 1 in steps of
                        // 1/(10·w); for w = 100 that is about 1000 steps, about 250 per corner,
                        // dense enough to reach every pixel column of the arc.
                        for (float angle = 0f; angle <= 1f; angle += (1f / w) / 10f)
                        {
                            float x;
                            float y;
                            // Each quarter of the turn handles one corner, with y measured down
                            // from the top and written to row h - y - 1, since Unity's row 0 is
                            // the bottom. Example for this quarter at angle 0.125 with w = h = 100
                            // and radius 20: x = 94.14 and minY = 94.14, so rows 4 down to 0 of
                            // column 94 turn transparent, which is the bottom-right corner.
                            if ((0f <= angle) && (angle <= 0.25f))
                            {
                                x = (Mathf.Cos((angle * 3.141593f) * 2f) * roundedSizeW) + (w - roundedSizeW);
                                float minY = (Mathf.Sin((angle * 3.141593f) * 2f) * roundedSizeH) + (h - roundedSizeH);
                                for (y = minY; y <= h; y += 1f)
                                {
                                    roundedTex.SetPixel((int) x, (int) ((h - y) - 1f), transparent);
                                }
                            }
                            // Cosine is negative here, so x falls in the left band and this
                            // quarter clears the bottom-left corner.
                            if ((0.25f <= angle) && (angle <= 0.5f))
                            {
                                x = (Mathf.Cos((angle * 3.141593f) * 2f) * roundedSizeW) + roundedSizeW;
                                float minY = (Mathf.Sin((angle * 3.141593f) * 2f) * roundedSizeH) + (h - roundedSizeH);
                                for (y = minY; y <= h; y += 1f)
                                {
                                    roundedTex.SetPixel((int) x, (int) ((h - y) - 1f), transparent);
                                }
                            }
                            // Sine is also negative here, so maxY stays below the radius and this
                            // quarter clears the top rows of the left corner.
                            if ((0.5f <= angle) && (angle <= 0.75f))
                            {
                                x = (Mathf.Cos((angle * 3.141593f) * 2f) * roundedSizeW) + roundedSizeW;
                                float maxY = (Mathf.Sin((angle * 3.141593f) * 2f) * roundedSizeH) + roundedSizeH;
                                for (y = 0f; y <= maxY; y += 1f)
                                {
                                    roundedTex.SetPixel((int) x, (int) ((h - y) - 1f), transparent);
                                }
                            }
                            // The last quarter clears the top-right corner; quarter boundaries
                            // such as 0.25 match two branches and are simply drawn twice.
                            if ((0.75f <= angle) && (angle <= 1f))
                            {
                                x = (Mathf.Cos((angle * 3.141593f) * 2f) * roundedSizeW) + (w - roundedSizeW);
                                float maxY = (Mathf.Sin((angle * 3.141593f) * 2f) * roundedSizeH) + roundedSizeH;
                                for (y = 0f; y <= maxY; y += 1f)
                                {
                                    roundedTex.SetPixel((int) x, (int) ((h - y) - 1f), transparent);
                                }
                            }
                        }
                        // SetPixel changes take effect on the texture only after Apply.
                        roundedTex.Apply();
                        m_cachedRoundTexture.Add(tex, roundedTex);
                        tex = roundedTex;
                    }
                }
            }
            else if (queue.useDefaultImage)
            {
                tex = defaultPhoto;
            }
        }
        // A request with neither target assigns nothing, yet its callback still runs.
        if (queue.uiTexture != null)
        {
            queue.uiTexture.mainTexture = tex;
            if (queue.isPixelPerfect)
            {
                queue.uiTexture.MakePixelPerfect();
            }
        }
        else if (((queue.renderer != null) && (queue.renderer.material != null)))
        {
            Material mat = new Material(queue.renderer.material);
            mat.mainTexture = tex;
            queue.renderer.material = mat;
        }
        if (queue.callback != null)
        {
            // The callback always receives true, even when the download failed; a request whose
            // coroutine is stopped gets no callback at all.
            queue.callback(true);
        }
        m_isDisplaying = false;
        // Chains to the next waiting request, so the list drains without any outside call.
        doDisplay();
    }

    /// <summary>
    /// Runs once per component; Awake and the Instance getter both call it. The dictionaries are
    /// static and kept if already built, while the download list is new for each component.
    /// </summary>
    private void _init()
    {
        if (!m_isInit)
        {
            m_isInit = true;
            if (m_cachedTexture == null)
            {
                m_cachedTexture = new Dictionary<string, Texture2D>();
            }
            if (m_cachedRoundTexture == null)
            {
                m_cachedRoundTexture = new Dictionary<Texture2D, Texture2D>();
            }
            m_downloadQueue = new List<PhotoQueue>();
            checkOldPhoto();
        }
    }

    private void Awake()
    {
        _init();
        // Keeps the loader and its running coroutines alive across scene loads.
        DontDestroyOnLoad(this);
    }

    public static void CacheImages(string[] urls, Action callback)
    {
        // An empty or null batch calls the callback at once, synchronously.
        if ((urls == null) || (urls.Length == 0))
        {
            callback();
        }
        else
        {
            // Replaces any earlier batch's callback, so a batch whose workers were still running
            // never gets its callback.
            m_cacheImageCallback = callback;
            // Stopping by name only affects coroutines started with the string overload. The
            // workers are started by name below, so an earlier batch's workers stop here, while
            // _display is started from an IEnumerator instance and keeps running.
            Instance.StopCoroutine("_display");
            Instance.StopCoroutine("_cacheImages");
            // Stopped workers skip the Loading.Disable at the end of _cacheImages, so it is done
            // here for each unfinished one before the flags are reset.
            int threadCount = Instance.m_cacheThreadFinish.Length;
            for (int k = 0; k < threadCount; k++)
            {
                if ((Instance.m_cacheImageUrls != null) && !Instance.m_cacheThreadFinish[k])
                {
                    Loading.Disable("[" + k + "] ImageLoaderCacheing");
                }
                Instance.m_cacheThreadFinish[k] = false;
            }
            Instance.m_cacheImageUrls = new Queue<string>[threadCount];
            for (int i = 0; i < threadCount; i++)
            {
                Instance.m_cacheImageUrls[i] = new Queue<string>();
            }
            for (int j = 0; j < urls.Length; j++)
            {
                // Round-robin: with 7 URLs and 5 workers, worker 0 gets URLs 0 and 5, worker 1
                // gets 1 and 6, and workers 2 to 4 get one each. With fewer URLs than workers, the
                // idle workers finish at once.
                Instance.m_cacheImageUrls[j % threadCount].Enqueue(urls[j]);
            }
            for (int i = 0; i < threadCount; i++)
            {
                // Started by name with the index as the single argument, which is what lets the
                // name-based StopCoroutine above reach these workers.
                Instance.StartCoroutine("_cacheImages", i);
            }
        }
    }

    /// <summary>
    /// Finds the first waiting request for this widget; the request being drawn is no longer in the
    /// list, so it is not found here. With no match, Cancel(null) does nothing.
    /// </summary>
    public static void Cancel(UITexture uiTexture)
    {
        List<PhotoQueue> queue = Instance.m_downloadQueue;
        PhotoQueue item = null;
        for (int i = 0; i < queue.Count; i++)
        {
            if (queue[i].uiTexture == uiTexture)
            {
                item = queue[i];
                break;
            }
        }
        Instance.Cancel(item);
    }

    public static void Cancel(Renderer renderer)
    {
        List<PhotoQueue> queue = Instance.m_downloadQueue;
        PhotoQueue item = null;
        for (int i = 0; i < queue.Count; i++)
        {
            if (queue[i].renderer == renderer)
            {
                item = queue[i];
                break;
            }
        }
        Instance.Cancel(item);
    }

    private void Cancel(PhotoQueue item)
    {
        if (item != null)
        {
            m_downloadQueue.Remove(item);
            // A removed waiting request that shares its target with the one being drawn also stops
            // the current drawing.
            if ((item.uiTexture == m_instance.m_currentQueue.uiTexture) || (item.renderer == m_instance.m_currentQueue.renderer))
            {
                base.StopCoroutine("_display");
            }
        }
    }

    /// <summary>
    /// Runs once per process, since the list is static. A file last accessed 7.5 days ago is
    /// deleted (7.5 &gt; 7), while one accessed 6 days ago is kept and recorded.
    /// </summary>
    private void checkOldPhoto()
    {
        if (localFileHashList == null)
        {
            localFileHashList = new List<string>();
            DateTime now = DateTime.Now;
            foreach (string file in Directory.GetFiles(getPath()))
            {
                TimeSpan span = now - File.GetLastAccessTime(file);
                if (span.TotalDays > IMAGE_AGE)
                {
                    File.Delete(file);
                }
                else
                {
                    // getPath builds the folder with '/', so the last '/'-separated segment is the
                    // bare file name that getName produces.
                    string[] split = file.Split(new char[] { '/' });
                    string fileName = split[split.Length - 1];
                    localFileHashList.Add(fileName);
                }
            }
        }
    }

    /// <summary>
    /// Takes requests in arrival order and returns null when the list is empty.
    /// </summary>
    private PhotoQueue Dequeue()
    {
        PhotoQueue item = null;
        if (m_downloadQueue.Count > 0)
        {
            item = m_downloadQueue[0];
            m_downloadQueue.RemoveAt(0);
        }
        return item;
    }

    /// <summary>
    /// A new request for the same widget first drops any waiting one, so only the latest URL is
    /// drawn. A null or empty URL queues nothing and never calls the callback.
    /// </summary>
    public static void DisplayImage(UITexture uiTexture, string url, float rounded = 0, bool UseDefaultPhoto = true, bool isPixelPerfect = false, Action<bool> callback = null)
    {
        Cancel(uiTexture);
        if ((uiTexture != null) && UseDefaultPhoto)
        {
            uiTexture.mainTexture = defaultPhoto;
        }
        if (!string.IsNullOrEmpty(url) && (url != string.Empty))
        {
            Instance.Enqueue(new PhotoQueue(uiTexture, url, rounded, UseDefaultPhoto, isPixelPerfect, callback));
            Instance.doDisplay();
        }
    }

    public static void DisplayImage(Renderer renderer, string url, float rounded = 0, bool UseDefaultPhoto = true, bool isPixelPerfect = false, Action<bool> callback = null)
    {
        Cancel(renderer);
        // Renderers without a material get no default photo.
        if (((renderer != null) && UseDefaultPhoto) && (renderer.material != null))
        {
            renderer.material = new Material(renderer.material);
            renderer.material.mainTexture = defaultPhoto;
        }
        if (!string.IsNullOrEmpty(url) && (url != string.Empty))
        {
            Instance.Enqueue(new PhotoQueue(renderer, url, rounded, UseDefaultPhoto, isPixelPerfect, callback));
            Instance.doDisplay();
        }
    }

    private void doDisplay()
    {
        if (!m_isDisplaying && (m_downloadQueue.Count > 0))
        {
            m_currentQueue = Dequeue();
            base.StartCoroutine(_display(m_currentQueue));
        }
    }

    private void Enqueue(PhotoQueue queue)
    {
        m_downloadQueue.Add(queue);
    }

    private static Material getMaterial()
    {
        return new Material(Shader.Find("Unlit/Transparent Colored"));
    }

    /// <summary>
    /// The same URL always maps to the same file name, so a file saved in one run is found by a
    /// later run.
    /// </summary>
    private string getName(string url)
    {
        return Util.MD5(url);
    }

    /// <summary>
    /// The temporary cache path is read once, but the folder is recreated whenever it is missing.
    /// </summary>
    private string getPath()
    {
        if (m_appTempCachePath == null)
        {
            m_appTempCachePath = Application.temporaryCachePath;
        }
        string dir = m_appTempCachePath + "/fb_photo_cache/";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        return dir;
    }

    /// <summary>
    /// Reads the whole file and decodes it. If the file has gone since checkOldPhoto listed it,
    /// File.OpenRead throws and the calling coroutine ends there.
    /// </summary>
    public Texture2D loadLocalFile(string url)
    {
        Texture2D tex = new Texture2D(IMAGE_WIDTH, IMAGE_HEIGHT, TextureFormat.ARGB32, false, false);
        using (FileStream fs = File.OpenRead(getPath() + getName(url)))
        {
            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, (int) fs.Length);
            tex.LoadImage(buffer);
        }
        return tex;
    }

    /// <summary>
    /// Writes a PNG only when the name is neither listed nor present on disk, and returns the same
    /// texture it was given, so memory holds the downloaded texture rather than a disk reload.
    /// </summary>
    public Texture2D saveFile(string url, Texture2D tex)
    {
        string fileName = getName(url);
        string path = getPath() + fileName;
        if (!localFileHashList.Contains(fileName))
        {
            byte[] bytes = tex.EncodeToPNG();
            if (!File.Exists(path))
            {
                FileStream file = File.Open(path, FileMode.OpenOrCreate);
                new BinaryWriter(file).Write(bytes);
                file.Close();
                localFileHashList.Add(fileName);
            }
        }
        return tex;
    }

    /// <summary>
    /// Polls every frame while a batch is pending, returning at the first unfinished worker; once
    /// all five are done it calls the callback once and clears it.
    /// </summary>
    private void Update()
    {
        if (m_cacheImageCallback != null)
        {
            for (int i = 0; i < m_cacheThreadFinish.Length; i++)
            {
                if (!m_cacheThreadFinish[i])
                {
                    return;
                }
            }
            m_cacheImageCallback();
            m_cacheImageCallback = null;
        }
    }

    /// <summary>
    /// m_instance is assigned only here. AddComponent runs Awake straight away, which calls _init
    /// and DontDestroyOnLoad, so the _init call after it returns at once. The default photo is
    /// loaded only if it is still unset.
    /// </summary>
    public static ImageLoader Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("ImageLoader").AddComponent<ImageLoader>();
                m_instance._init();              
                
                if (defaultPhoto == null)
                {
                    defaultPhoto = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.None, "UITexture/photo_default");
                }
            }
            return m_instance;
        }
    }
}
