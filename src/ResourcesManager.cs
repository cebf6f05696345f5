/*
 * Singleton that loads configuration, localization and prefabs from Resources, and hands asset
 * bundle work to an AssetsBundlesManager, including its load events. On awake it parses the game
 * flow XML into GameContext.CurrentGameFlow. It initializes the bundle manager from the JSON
 * config only in the editor with debug on, or when local bundles are enabled. In every other case,
 * bundle work needs an explicit Initialize call with a config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Controllers.AssetBundles;
using UnityEngine;

public class ResourcesManager : BaseGenericSingleton<ResourcesManager> {
	[SerializeField]
	protected AssetsBundlesManager assetsBundlesManager;

	/// <summary>
	/// Subscriptions go straight to the serialized bundle manager, so handlers receive that manager
	/// as the sender.
	/// </summary>
	public event EventHandler<LoadAssetBundleEventArgs> AssetBundleLoaded {
		add {
			assetsBundlesManager.AssetBundleLoaded += value;
		}

		remove {
			assetsBundlesManager.AssetBundleLoaded -= value;
		}
	}

	public event EventHandler<LoadAssetBundleProgressEventArgs> AssetBundleLoadProgress {
		add {
			assetsBundlesManager.AssetBundleLoadProgress += value;
		}

		remove {
			assetsBundlesManager.AssetBundleLoadProgress -= value;
		}
	}

	public void UnloadBundles() {
		assetsBundlesManager.UnloadBundles();
	}

	public void SaveAssetBundlesVersion(AssetBundleData data) {
		assetsBundlesManager.SaveAssetBundlesVersion(data);
	}

	public string GetAssetBundlesLocalVersion(AssetBundleData data) {
		return assetsBundlesManager.GetAssetBundlesLocalVersion(data);
	}

	public GlobalGameFlow LoadGlobalGameFlow() {
		var data = (GameFlowData)LoadDataFromXml("Configuration/GameFlow", typeof(GameFlowData));
		return data.ToGlobalGameFlow();
	}

	public bool IsAssetBundleLoaded(string assetBundleName) {
		return assetsBundlesManager.IsAssetBundleLoaded(assetBundleName);
	}

	public bool IsAssetBundleNeedToBeLoaded(string assetBundleName, LoadBundleMode mode) {
		return assetsBundlesManager.IsAssetBundleNeedToBeLoaded(assetBundleName, mode);
	}

	public void LoadAssetBundle(string assetBundleName, LoadBundleMode mode) {
		Logger.Log("LoadAssetBundle " + assetBundleName, "ASSET_BUNDLES");
		assetsBundlesManager.LoadAssetBundle(assetBundleName, mode);
	}

	public List<LocalizationFile> LoadCommonLocalizationFiles(Language language) {
		// The folder name is the language's string form, placed under Localization.
		var relativePath = string.Format("Localization/{0}", language);
		var localizationFiles = LoadLocalizationFilesFromFolder(relativePath);
		return localizationFiles;
	}

	public GameObject LoadMinigame(string minigameName) {
		// The loaded bundle asset is cast to GameObject, so an asset of any other type throws an
		// InvalidCastException.
		return (GameObject)assetsBundlesManager.LoadAssetFromAssetBundle(minigameName);
	}

	public GameObject LoadLocalizePrefab(string prefab) {
		// Localized prefabs always come from the EN folder in Resources, whatever the language.
		return (GameObject)Resources.Load(string.Format("Localization/EN/Prefabs/{0}", prefab));
	}

	public GameObject LoadSkinItem(string skin, string prefab) {
		// Skin items are looked up in the bundles by the path GameSkins/skin/prefab.
		return (GameObject)assetsBundlesManager.LoadAssetFromAssetBundle(string.Format("GameSkins/{0}/{1}", skin, prefab));
	}

	protected override void UniqueAwake() {
		GameContext.CurrentGameFlow = LoadGlobalGameFlow();
		// && binds tighter than ||, so useLocalBundles alone is enough, even outside the editor.
		if (Application.isEditor && Configuration.Instance.debug || Configuration.Instance.useLocalBundles) {
			var data = LoadDataFromJson<AssetBundlesConfigData>("Configuration/AssetBundlesConfig");
			Initialize(data);
		}
	}

	public void Initialize(AssetBundlesConfigData config) {
		assetsBundlesManager.Initialize(config);
	}

	public static T LoadDataFromJson<T>(string path) {
		var textAsset = (TextAsset)Resources.Load(path);
		var serializer = new JSONSerializer();
		// Every backslash-quote pair becomes a plain quote before parsing, so text like {\"a\":1}
		// is read as {"a":1}.
		var data = serializer.Deserialize<T>(textAsset.text.Replace("\\\"", "\""));
		// The text asset is released right after parsing, because only the parsed object is kept.
		// If nothing exists at the path, the cast gives null and reading its text throws.
		Resources.UnloadAsset(textAsset);
		return data;
	}

	private static object LoadDataFromXml(string path, Type type) {
		var textAsset = (TextAsset)Resources.Load(path);
		var serializer = new XmlSerializer(type);
		// XmlSerializer builds the object of the requested type, and the caller casts the result
		// back to that type.
		var data = serializer.Deserialize(new StringReader(textAsset.text));
		Resources.UnloadAsset(textAsset);
		return data;
	}

	private List<LocalizationFile> LoadLocalizationFilesFromFolder(string path) {
		// LoadAll returns every text asset in the folder. An empty or missing folder gives an
		// empty list.
		var textAssets = Resources.LoadAll<TextAsset>(path);
		var dataList = new List<LocalizationFile>();
		foreach (var textAsset in textAssets) {
			var textData = textAsset.text;
			// The text is copied before the asset is unloaded, so each reader works from that copy
			// after release.
			Resources.UnloadAsset(textAsset);
			dataList.Add(new LocalizationFile(new StringReader(textData)));
		}
		return dataList;
	}
}
