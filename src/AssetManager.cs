/*
 * Downloads, caches and loads game data through one persistent component that handles one queued
 * request at a time. LoadAsset queues a request; DownRequestProgress starts the
 * downloadAssetBundle coroutine only when none is running; each successful finish starts the next.
 * An item is served from the temporary cache folder when its MD5 matches the requested version,
 * otherwise it is fetched again and written back. Table data fills the game tables and language
 * data reloads LangPack. Bundles and unzipped unit bundles are registered in two dictionaries that
 * the static Load, Unload and GetAsset helpers read by lower-cased name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AssetManager : MonoBehaviour
{
	private static AssetManager s_instance;

	/// <summary>
	/// Maps asset name to its registered bundle. Only AssetBundle-type items other than
	/// "prefab_unit" are stored here, so requests for tables, language data and "prefab_unit" are
	/// queued again on every LoadAsset call.
	/// </summary>
	private Dictionary<string, AssetBundleRef> m_assets = new Dictionary<string, AssetBundleRef>();
	/// <summary>
	/// Bundles unzipped from the "prefab_unit" archive, keyed by file name before its first dot.
	/// </summary>
	private Dictionary<string, AssetBundleRef> m_unitAssets = new Dictionary<string, AssetBundleRef>();
	private Queue<AssetBundleRef> m_assetDownQueue = new Queue<AssetBundleRef>();

	private string m_assetPath;

	/// <summary>
	/// Set while a downloadAssetBundle coroutine runs, so DownRequestProgress starts only one at a
	/// time.
	/// </summary>
	private bool m_isDownloading = false;

    public static bool useEncrypt = true;


	/// <summary>
	/// Returns the existing component in the scene, or creates a GameObject with one when none
	/// exists.
	/// </summary>
	public static AssetManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(AssetManager)) as AssetManager;

				if (s_instance == null)
				{
					GameObject assetManagerObject = new GameObject("AssetManager");

					s_instance = assetManagerObject.AddComponent<AssetManager>();
				}
			}

			return s_instance;
		}
	}


	private void Awake()
	{
		DontDestroyOnLoad(this);
		// Cached files live under the temporary cache path in an "Assets" folder, created here if
		// it does not exist.
		m_assetPath	= Application.temporaryCachePath + "/Assets/";

		if (false == Directory.Exists(m_assetPath))
		{
			Directory.CreateDirectory(m_assetPath);
		}
	}


	public enum AssetType
	{
		Table,
		AssetBundle,
		Lang,

		None
	}

	/// <summary>
	/// UnloadAssetBundle(AssetBundleType) unloads ranges by the numeric order of these values, so
	/// inserting or reordering members changes which bundles a group covers.
	/// </summary>
	public enum AssetBundleType
	{
		None,
		Sound,
		Particle,
		Particle_ParticleSystem,
		Prefab,
		Prefab_Commander,
		Prefab_Tower,
		Prefab_Unit,			// 유닛 에셋번들은 별도로 관리
		Prefab_Effect,
		Prefab_Stage,
		Texture,
		Texture_Character,
		Texture_Item,
		
		Texture_Stage,
		Texture_Stage0,
		Texture_Stage1,
		Texture_Stage2,
		Texture_Stage3,
		Texture_Stage4,
		Texture_Stage5,
		Texture_Stage6,
		Texture_Stage7,
		Texture_Stage8,
		Texture_Stage9,
		Texture_Stage10,
		Texture_Stage11,
		Texture_Stage12,
		Texture_Stage13,
		Texture_Stage14,
		Texture_Stage15,
		Texture_Stage16,
		Texture_Stage17,
		Texture_Stage18,
		Texture_Stage19,
		Texture_Stage20,
		Texture_Stage100 = 114,
		Texture_Stage101 = 115,
		OutOfIndex = 116,
	}

	public delegate void CallBack(object result);

	/// <summary>
	/// One requested item: its source URL, expected MD5 version, the local file path once
	/// registered, and the bundle while it is loaded.
	/// </summary>
	public class AssetBundleRef
	{
		public AssetBundle assetBundle;
		public AssetType assetType { get; set; }
		public string assetName { get; set; }
		public string version { get; private set; }
		public string strUrl { get; private set; }
		public string path;

		public CallBack	progress;
		public CallBack complete;

		public bool loaded
		{
			get
			{
				return (assetBundle != null);
			}
		}


		public AssetBundleRef(AssetType assetType, string assetName, string strUrl, string version)
		{
			this.assetType = assetType;
			this.assetName = assetName;
			this.strUrl = strUrl;
			this.version = version;
		}


		/// <summary>
		/// Reads the whole file at path into memory and builds the bundle from those bytes on the
		/// first call; later calls reuse it until UnloadAssetBundle clears it. path must be set,
		/// which only happens when the item is registered as a bundle.
		/// </summary>
		public AssetBundle LoadAssetBundle()
		{
			if (false == loaded)
			{
                FileStream fileStreem = File.OpenRead(path);
				byte[] localBytes = new byte[fileStreem.Length];
				fileStreem.Read(localBytes, 0, (int)fileStreem.Length);
				fileStreem.Close();

				assetBundle = AssetBundle.CreateFromMemoryImmediate(localBytes);                
			}

			return assetBundle;
		}

		public void UnloadAssetBundle(bool unloadAllLoadedObjects = false)
		{
			if (true == loaded)
			{
				assetBundle.Unload(unloadAllLoadedObjects);
				// Clearing the reference makes loaded false, so the next LoadAssetBundle reads the
				// file again.
				assetBundle = null;
			}
		}
	}

	/// <summary>
	/// An item already registered in m_assets completes at once with status 1. Otherwise it joins
	/// the queue, and waitingTime becomes the stall limit for the download that is started.
	/// </summary>
	public static void LoadAsset(AssetBundleRef assetBundleRef, CallBack progress, CallBack complete, float waitingTime = 30)
	{
		assetBundleRef.progress = progress;
		assetBundleRef.complete = complete;

		if (Instance.m_assets.ContainsKey(assetBundleRef.assetName))
		{
			if (null != assetBundleRef.complete)
			{
				complete(1);
			}
		}
		else
		{
			Instance.m_assetDownQueue.Enqueue(assetBundleRef);
			Instance.DownRequestProgress(waitingTime);
		}
	}

	public void DownRequestProgress(float waitingTime)
	{
		// Checks the flag and dequeues in one step so only one coroutine is started per free slot.
		lock(this)
		{
			if (false == m_isDownloading && 0 < m_assetDownQueue.Count)
			{
				StartCoroutine(downloadAssetBundle(m_assetDownQueue.Dequeue(), waitingTime));
			}
		}
	}

	void OnGUI()
	{
		GUILayout.BeginHorizontal();

		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Status passed to complete is 1 on success, 0 on a network error or an empty or undecodable
	/// table, and -1 on a timeout.
	/// </summary>
	public IEnumerator downloadAssetBundle(AssetBundleRef assetRef, float waitingTime)
	{
		m_isDownloading = true;

		float prevProgress = 0f;
		float waitingTimer = 0f;
		bool timeOut = false;

		int successStatus = 0;

		bool loadLocalData = true;
		System.Text.StringBuilder fullPath = new System.Text.StringBuilder();
		// Builds the cache file name. For example, "lang" becomes "lang.csv", a bundle "stage"
		// becomes "stage.unity3d", and "prefab_unit" becomes "prefab_unit.zip".
		fullPath.Append(m_assetPath);
		fullPath.Append(assetRef.assetName);

		if (assetRef.assetName == "lang")
		{
			fullPath.Append(".csv");
		}

		if (assetRef.assetName == "lang" || assetRef.assetName == "lang.csv")
		{
			assetRef.assetType = AssetManager.AssetType.Lang;
		}

		if (assetRef.assetType == AssetManager.AssetType.AssetBundle)
		{
			if (!assetRef.assetName.Contains("prefab_unit"))
			{
				fullPath.Append(".unity3d");
			}
			else
			{
				fullPath.Append(".zip");
			}
		}

		if (!File.Exists(fullPath.ToString()))
		{
			loadLocalData = false;
		}

		else if (Util.MD5File (fullPath.ToString ()) != assetRef.version)
		{
			File.Delete(fullPath.ToString());

			if (assetRef.assetName == "prefab_unit")
			{
				PlayerPrefsManager.IsUnzipUnitAsset = false;
				string unitPath = Path.Combine(m_assetPath, assetRef.assetName);
				if (Directory.Exists (unitPath))
				{
					string[] fileNames = Directory.GetFiles (unitPath);
					for (int i = 0; i < fileNames.Length; i++)
					{
						File.Delete (fileNames [i]);
					}
				}
			}

			loadLocalData = false;
		}


		if (!loadLocalData)
		{
			string url = assetRef.strUrl;
			// A random query value gives each request a distinct URL, using "&" when the URL
			// already has a query string.
			if (url.Contains ("?"))
				url += "&rnd=" + Util.Rand ();
			else
				url += "?rnd=" + Util.Rand ();


			using (WWW www = new WWW(url))
			{
				while (!www.isDone)
				{
					if (null != assetRef.progress)
					{
						assetRef.progress(www.progress);
					}

					// The timer measures time without progress change, not total time. With
					// waitingTime 30, progress stuck at 0.4 for over 30 seconds ends the loop as a
					// timeout.
					if (prevProgress != www.progress)
					{
						prevProgress = www.progress;
						waitingTimer = 0f;
					}
					else
					{
						waitingTimer += Time.deltaTime;

						if (waitingTimer > waitingTime)
						{
							timeOut = true;
							break;
						}
					}

					yield return null;
				}

				if (null != www.error)
				{
					successStatus = 0;
				}
				else if (timeOut)
				{
					successStatus = -1;
				}
				else
				{	
					bool isSuccess = true;

					switch (assetRef.assetType)
					{
						case AssetManager.AssetType.AssetBundle:
							assetRef.path = fullPath.ToString();
							break;

						// Table text is Base64 of AES data when useEncrypt is set. A
						// FormatException leaves stringData empty, which counts as a failure.
						case AssetManager.AssetType.Table:
						{
							string stringData = string.Empty;
							if (useEncrypt)
							{
								byte[] decryptResult; 
								try
								{
									if (Aes.Decrypt(System.Convert.FromBase64String(www.text), Aes.Type.Simple, out decryptResult))
									{
										stringData = System.Text.Encoding.UTF8.GetString(decryptResult);
									}
								}
								catch (System.FormatException)
								{
								}
							}
							else
							{
								stringData = www.text;
							}

							if (string.Empty != stringData)
							{
								// Each top-level list present in the JSON initialises its table;
								// absent keys leave that table untouched.
								JSONObject data = new JSONObject(stringData);

								if (null != data.Get("items"))
								{
									ItemTable.InitTable(data.GetJSONList("items"));
								}

								if (null != data.Get("units"))
								{
									UnitTable.InitTable(data.GetJSONList("units"));
								}

								if (null != data.Get("stages"))
								{
									StageTable.InitTable(data.GetJSONList("stages"));
								}

								if (null != data.Get("achievements"))
								{
									AchievementTable.InitTable(data.GetJSONList("achievements"));
								}

								if (null != data.Get("tactics"))
								{
									CommanderTable.InitTable(data.GetJSONList("tactics"));
								}

								if (null != data.Get("unitGrowths"))
								{
									UnitGrowthTable.InitTable(data.GetJSONList("unitGrowths"));
								}

								if (null != data.Get("collects"))
								{
									CollectTable.InitTable(data.GetJSONList("collects"));
								}

								if (null != data.Get("products"))
								{
									ProductTable.InitTable(data.GetJSONList("products"));
								}

								if (null != data.Get("slotMachine"))
								{
									SlotMachineTable.InitTable(data.GetJSONList("slotMachine"));
								}
							}
							else
							{
								isSuccess = false;
								successStatus = 0;
							}

							break;
						}
					}

					if (true == isSuccess)
					{	
						// The raw downloaded bytes are written, so a table file stays in its
						// encoded form and is decoded again on each local load.
						FileStream sourceStreem = File.Open(fullPath.ToString(), FileMode.Create);
						BinaryWriter bw = new BinaryWriter(sourceStreem);
						bw.Write(www.bytes);
						bw.Close();
						sourceStreem.Close();

						if (assetRef.assetType == AssetManager.AssetType.AssetBundle)
						{
							if (assetRef.assetName == "prefab_unit")
							{
								string unitPath = Path.Combine(m_assetPath, assetRef.assetName);

								// Unzips into a folder named after the asset. Every file whose
								// name contains "unity3d" is registered by the part before its
								// first dot. For example, ".../prefab_unit/archer.unity3d" becomes
								// key "archer".
								Util.Unzip(fullPath.ToString(), unitPath);
								PlayerPrefsManager.IsUnzipUnitAsset = true;

								string[] fileNames = Directory.GetFiles(unitPath);

								foreach (string fileName in fileNames)
								{
									if (Path.GetFileName(fileName).Contains("unity3d"))
									{
										// Splitting on both separators takes the file name whether
										// the platform returns '\\' or '/'.
										string[] paths = fileName.Split(new char[] { '\\', '/' });

										string[] lastNames = paths[paths.Length - 1].Split('.');
										if (lastNames.Length > 1)
										{
											paths[paths.Length - 1] = lastNames[0];
										}

										AssetBundleRef unitAssetRef = new AssetBundleRef(AssetManager.AssetType.AssetBundle, paths[paths.Length - 1], string.Empty, string.Empty);
										unitAssetRef.path = fileName;

										if (m_unitAssets.ContainsKey(unitAssetRef.assetName))
										{
											m_unitAssets[unitAssetRef.assetName] = unitAssetRef;
										}
										else
										{
											m_unitAssets.Add(unitAssetRef.assetName, unitAssetRef);
										}
									}
								}
							}
							else
							{
								if (m_assets.ContainsKey(assetRef.assetName))
								{
									m_assets[assetRef.assetName] = assetRef;	
								}
								else
								{
									m_assets.Add(assetRef.assetName, assetRef);	
								}
							}

						}
						successStatus = 1;

						if (assetRef.assetType == AssetManager.AssetType.Lang)
						{
							// The language file is written before LangPack.LoadTable runs.
							LangPack.LoadTable();
						}
					}

					Resources.UnloadUnusedAssets();
					System.GC.Collect();
				}
			}
		}
		else
		{
			bool isSuccess = true;

			switch (assetRef.assetType)
			{
				case AssetManager.AssetType.AssetBundle:
				{
					if (assetRef.assetName == "prefab_unit")
					{
						string unitPath = Path.Combine(m_assetPath, assetRef.assetName);

						// The archive is unzipped only when the flag says the folder is not
						// current; stale files are removed first.
						if (!PlayerPrefsManager.IsUnzipUnitAsset)
						{
							if (Directory.Exists(unitPath))
							{
								string[] oldfileNames = Directory.GetFiles(unitPath);
								for (int i = 0; i < oldfileNames.Length; i++)
								{
									File.Delete(oldfileNames[i]);
								}
							}

							Util.Unzip(fullPath.ToString(), unitPath);
							PlayerPrefsManager.IsUnzipUnitAsset = true;
						}

						string[] fileNames = Directory.GetFiles(unitPath);
						foreach (string fileName in fileNames)
						{
							if (Path.GetFileName(fileName).Contains("unity3d"))
							{
								string[] paths = fileName.Split(new char[] { '\\', '/' });

								string[] lastNames = paths[paths.Length - 1].Split('.');
								if (lastNames.Length > 1)
								{
									paths[paths.Length - 1] = lastNames[0];
								}

								AssetBundleRef unitAssetRef = new AssetBundleRef(AssetManager.AssetType.AssetBundle, paths[paths.Length - 1], string.Empty, string.Empty);
								unitAssetRef.path = fileName;

								if (m_unitAssets.ContainsKey(unitAssetRef.assetName))
								{
									m_unitAssets[unitAssetRef.assetName] = unitAssetRef;
								}
								else
								{
									m_unitAssets.Add(unitAssetRef.assetName, unitAssetRef);
								}
							}
						}
					}
					else
					{
						assetRef.path = fullPath.ToString();
						if (m_assets.ContainsKey(assetRef.assetName))
						{
							m_assets[assetRef.assetName] = assetRef;	
						}
						else
						{
							m_assets.Add(assetRef.assetName, assetRef);	
						}
					}

					

					break;
				}

				case AssetManager.AssetType.Table:
				{	
					FileStream fileStreem = File.OpenRead(fullPath.ToString());
					StreamReader sr = new StreamReader(fileStreem, System.Text.Encoding.UTF8);

					string text = sr.ReadToEnd();
					string stringData = string.Empty;
					if (useEncrypt)
					{
						byte[] decryptResult; 
						// Unlike the download branch, no FormatException is caught around the
						// Base64 decode here.
						if (Aes.Decrypt(System.Convert.FromBase64String(text), Aes.Type.Simple, out decryptResult))
						{
							stringData = System.Text.Encoding.UTF8.GetString(decryptResult);
						}
					}
					else
					{
						stringData = text;
					}

					if (string.Empty != stringData)
					{
						JSONObject data = new JSONObject(stringData);

						if (null != data.Get("items"))
						{
							ItemTable.InitTable(data.GetJSONList("items"));
						}

						if (null != data.Get("units"))
						{
							UnitTable.InitTable(data.GetJSONList("units"));
						}

						if (null != data.Get("stages"))
						{
							StageTable.InitTable(data.GetJSONList("stages"));
						}

						if (null != data.Get("achievements"))
						{
							AchievementTable.InitTable(data.GetJSONList("achievements"));
						}

						if (null != data.Get("tactics"))
						{
							CommanderTable.InitTable(data.GetJSONList("tactics"));
						}

						if (null != data.Get("unitGrowths"))
						{
							UnitGrowthTable.InitTable(data.GetJSONList("unitGrowths"));
						}

						if (null != data.Get("collects"))
						{
							CollectTable.InitTable(data.GetJSONList("collects"));
						}

						if (null != data.Get("products"))
						{
							ProductTable.InitTable(data.GetJSONList("products"));
						}

						if (null != data.Get("slotMachine"))
						{
							SlotMachineTable.InitTable(data.GetJSONList("slotMachine"));
						}
					}
					else
					{
						isSuccess = false;
						successStatus = 0;
					}

					sr.Close ();
					fileStreem.Close();
					break;
				}

				case AssetManager.AssetType.Lang:
				{
					LangPack.LoadTable();
					break;
				}
			}

			if (isSuccess)
			{
				successStatus = 1;
			}
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		// The flag is cleared before the next request starts. StartCoroutine runs the next item up
		// to its first yield, so a next item served from cache completes, callback included,
		// before this item's complete callback runs.
		m_isDownloading = false;

		if (1 == successStatus)
		{
			DownRequestProgress(waitingTime);
		}

		if (null != assetRef.complete)
		{
			assetRef.complete(successStatus);
		}
	}

	public static AssetBundle LoadAssetBundle(string key)
    {
		AssetBundleRef assetRef;
		// Keys are lower-cased, so names stored in m_assets must be lower case to be found.
		if (Instance.m_assets.TryGetValue(key.ToLower(), out assetRef))
		{
			return assetRef.LoadAssetBundle();
		}

		return null;
	}

	public static void UnloadAssetBundle(string key, bool unloadAllLoadedObjects = false)
	{
		AssetBundleRef assetRef;
		if (Instance.m_assets.TryGetValue(key.ToLower(), out assetRef))
		{
			assetRef.UnloadAssetBundle(unloadAllLoadedObjects);
		}
	}
		
	public static AssetBundle LoadUnitAssetBundle(string unitName)
    {
		AssetBundleRef assetRef;
		if (Instance.m_unitAssets.TryGetValue(unitName.ToLower(), out assetRef))
		{
			return assetRef.LoadAssetBundle();
		}

		return null;
	}

	public static void UnloadUnitAssetBundle(bool unloadAllLoadedObjects = false)
	{
		foreach (AssetBundleRef assetRef in Instance.m_unitAssets.Values)
		{
			assetRef.UnloadAssetBundle(unloadAllLoadedObjects);
		}
	}

	/// <summary>
	/// Group values unload every value from fromType up to, not including, toType. For example,
	/// Prefab covers Prefab through Prefab_Stage. Unnamed values in a range give numeric strings to
	/// the lookup. Any other value unloads only itself, and Prefab_Unit unloads all unit bundles.
	/// </summary>
	public static void UnloadAssetBundle(AssetBundleType assetType, bool unloadAllLoadedObjects = false)
	{
		AssetBundleType fromType = AssetBundleType.None;
		AssetBundleType toType = AssetBundleType.None;

		switch(assetType)
		{
			case AssetBundleType.Particle:
				fromType = AssetBundleType.Particle;
				toType = AssetBundleType.Prefab;
				break;

			case AssetBundleType.Prefab:
				fromType = AssetBundleType.Prefab;
				toType = AssetBundleType.Texture;
				break;

			case AssetBundleType.Texture:
				fromType = AssetBundleType.Texture;
				toType = AssetBundleType.OutOfIndex;
				break;

			case AssetBundleType.None:
				fromType = AssetBundleType.None;
				toType = AssetBundleType.OutOfIndex;
				break;

			case AssetBundleType.Texture_Stage:
				fromType = AssetBundleType.Texture_Stage;
				toType = AssetBundleType.Texture_Stage101;
				break;

			default:
				fromType = assetType;
				toType = assetType;
				break;
		}

		if (fromType == toType)
		{
			if (fromType == AssetBundleType.Prefab_Unit)
			{
				AssetManager.UnloadUnitAssetBundle(unloadAllLoadedObjects);
			}
			else
			{
				AssetManager.UnloadAssetBundle(fromType.ToString(), unloadAllLoadedObjects);
			}
		}
		else
		{
			for (AssetBundleType type = fromType; type < toType; ++type)
			{
				if (type == AssetBundleType.Prefab_Unit)
				{
					AssetManager.UnloadUnitAssetBundle(unloadAllLoadedObjects);
				}
				else
				{
					AssetManager.UnloadAssetBundle(type.ToString(), unloadAllLoadedObjects);
				}
			}
		}
	}

	/// <summary>
	/// The enum name is the bundle key, for example Prefab_Tower looks up "prefab_tower".
	/// Backslashes in assetName become '/'. Materials get their shader looked up again by name. Any
	/// exception is swallowed, leaving asset null.
	/// </summary>
	public static T GetAsset<T>(AssetBundleType key, string assetName)
	{
	    assetName = assetName.Replace('\\', '/');
		object asset = null;
		try
		{
			AssetBundle assetBundle = LoadAssetBundle (key.ToString ());
			if (null != assetBundle)
			{
				asset = assetBundle.Load (assetName, typeof(T));

				if (typeof(T) == typeof(Material)) 
				{
					(asset as Material).shader = Shader.Find ((asset as Material).shader.name);
				}
			}
		}
		catch
		{
		}

		return (T)asset;
	}

	/// <summary>
	/// Same lookup as GetAsset, but from the unit bundle registered under unitName.
	/// </summary>
	public static T GetUnitAsset<T>(string unitName, string assetName)
	{
		assetName = assetName.Replace('\\', '/');
		object asset = null;
		try
		{
			AssetBundle assetBundle = LoadUnitAssetBundle (unitName);
			if (null != assetBundle)
			{
				asset = assetBundle.Load(assetName, typeof(T));

				if (typeof(T) == typeof(Material)) 
				{
					(asset as Material).shader = UnityEngine.Shader.Find((asset as Material).shader.name);
				}
			}
		}
		catch
		{
		}

		return (T)asset;
	}

	void OnDestroy()
	{
		// Lets the next Instance access find or create a new component.
		s_instance = null;
	}

	void OnApplicationQuit()
	{
		s_instance = null;

		ResourcesManager.CleanCached(AssetBundleType.None);

		// Unloads every registered bundle with its loaded objects; unit bundles in m_unitAssets
		// are not part of this loop.
		foreach(AssetBundleRef assetRef in m_assets.Values)
		{
			assetRef.UnloadAssetBundle(true);
		}
	}
}
