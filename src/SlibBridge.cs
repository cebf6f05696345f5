/*
 * A Unity singleton that forwards static calls to the Java class com.lanrizo.slib.Bridge and
 * preloads promoted game info from it. PreloadSync clears the current info, asks the native side
 * to preload, and starts LoadSyncInfo. That coroutine checks readiness once a second for up to 20
 * seconds, then fetches a JSON string and hands it to DeserealizeAndLoadTexture.
 * DeserealizeAndLoadTexture fills in the default name and texture where values are missing and may
 * start a download of the icon. In the editor the native calls are skipped: bool queries return
 * true, string queries return empty, and void calls do nothing. Failures are reported through
 * SendEvent with numeric codes.
 */
using System;
using UnityEngine;
using System.Collections;

public class SlibBridge : BaseGenericSingleton<SlibBridge> {
	private const float TIME_OUT = 20.0f;

	public string defaultGameName;

	public Texture2D defaultTexture;

	private SyncGameInfo currentSyncInfo;

	private float startLoadTime;

	private bool preloadStoped;

	private static AndroidJavaClass androidJavaClass;

	/// <summary>
	/// The setter copies each non-null value into LastSyncInfo, so clearing the current info in
	/// PreloadSync keeps the last loaded info available.
	/// </summary>
	private SyncGameInfo CurrentSyncInfo {
		get {
			return currentSyncInfo;
		}

		set {
			currentSyncInfo = value;
			if (value != null) {
				LastSyncInfo = value;
			}
		}
	}

	public SyncGameInfo LastSyncInfo {
		get;
		private set;
	}

	protected void Start() {
		if (IsNotificationSync()) {
			IsNeedToShowAdAfterStart = true;
			PreloadSync();
		}
	}

	public bool IsNeedToShowAdAfterStart {
		get;
		private set;
	}

	private static string GetAdditionalSyncInfo() {
		return CallStaticString("GetAdditionalSyncInfo");
	}

	public static string GetConfig() {
		return CallStaticString("GetConfig");
	}

	public static bool IsNotificationSync() {
		return CallStaticBool("IsNotificationSync");
	}

	public static bool IsGoogleTagManagerReady() {
		return CallStaticBool("IsGTMReady");
	}

	public static bool IsSyncReady() {
		return CallStaticBool("IsSyncReady");
	}

	public static void LaunchRater() {
		CallStatic("LaunchRater", true);
	}

	public static void LaunchSync() {
		CallStatic("LaunchSync", true);
	}

	public static void SendEvent(string eventName, long optInfo = 0) {
		CallStatic("SendEvent", false, eventName, optInfo);
	}

	/// <summary>
	/// Passing false accepts info whose icon download is still running.
	/// </summary>
	public bool IsSyncDataReady(bool withTexture = true) {
		if (CurrentSyncInfo != null) {
			if (CurrentSyncInfo.texture != null || !withTexture) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// LoadSyncInfo reads this flag to leave its wait loop and to skip fetching the info.
	/// </summary>
	public void StopPreload() {
		preloadStoped = true;
		startLoadTime = -1.0f;
	}

	public void PreloadSync() {
		Logger.Log("PreloadSync", "ADVERTIZER");
		preloadStoped = false;
		// Until new data arrives, IsSyncDataReady returns false.
		CurrentSyncInfo = null;
		CallStatic("PreloadSync", true);
		StartCoroutine(LoadSyncInfo());
	}

	private IEnumerator LoadSyncInfo() {
		if (!preloadStoped) {
			startLoadTime = Time.time;
			while (!IsSyncReady() && !preloadStoped) {
				// For example, if the start time is 3.0 and the flag is still false at 23.5, then
				// 20.5 > 20 and the preload is stopped with no info fetched.
				if (Time.time - startLoadTime > TIME_OUT) {
					StopPreload();
					break;
				}
				yield return new WaitForSeconds(1.0f);
			}

			if (!preloadStoped) {
				var info = GetAdditionalSyncInfo();
				DeserealizeAndLoadTexture(info);
			}
		}
	}

	/// <summary>
	/// Exceptions are swallowed here. SendEvent passes sendError false, so a failed SendEvent does
	/// not call itself again.
	/// </summary>
	private static void CallStatic(string methodName, bool sendError, params object[] args) {
		if (!Application.isEditor) {
			try {
				AndroidJavaClass.CallStatic(methodName, args);
			}
			catch (Exception e) {
				if (sendError) {
					SendEvent("error during slib bridge function call", 100);
					Logger.LogError(e.Message, "UNGROUPED");
				}
			}
		}
	}

	/// <summary>
	/// The native method returns an int, and any value above zero counts as true.
	/// </summary>
	private static bool CallStaticBool(string methodName, params object[] args) {
		if (!Application.isEditor) {
			try {
				return AndroidJavaClass.CallStatic<int>(methodName) > 0;
			}
			catch (Exception e) {
				SendEvent("error during slib bridge function call", 100);
				Logger.LogError(e.Message, "UNGROUPED");
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Created on first use and cached in the static field for all later calls.
	/// </summary>
	private static AndroidJavaClass AndroidJavaClass {
		get {
			if (androidJavaClass == null) {
				androidJavaClass = new AndroidJavaClass("com.lanrizo.slib.Bridge");
			}
			return androidJavaClass;
		}
		set {
			androidJavaClass = value;
		}
	}

	/// <summary>
	/// An empty result, from the editor or from a failure, is treated as missing info by
	/// DeserealizeAndLoadTexture and reported with code 112.
	/// </summary>
	private static string CallStaticString(string methodName) {
		if (!Application.isEditor) {
			try {
				return AndroidJavaClass.CallStatic<string>(methodName);
			}
			catch (Exception e) {
				SendEvent("error during slib bridge function call", 100);
				Logger.LogError(e.Message, "UNGROUPED");
			}
		}
		return string.Empty;
	}

	private void DeserealizeAndLoadTexture(string info) {
		if (!string.IsNullOrEmpty(info)) {
			var serializer = new JSONSerializer();
			try {
				CurrentSyncInfo = serializer.Deserialize<SyncGameInfo>(info);
			}
			catch (Exception) {
				SendEvent("Failed to deserialize json", 113);
				CurrentSyncInfo = GetDefaultSyncInfo();
			}
			if (string.IsNullOrEmpty(CurrentSyncInfo.name)) {
				SendEvent("Name is null or empty", 114);
				CurrentSyncInfo.name = defaultGameName;
			}

			// The icon download runs in the background, so the texture stays null until
			// LoadTexture finishes.
			if (CurrentSyncInfo.texture == null) {
				if (string.IsNullOrEmpty(CurrentSyncInfo.icon)) {
					SendEvent("Icon is null or empty", 115);
					CurrentSyncInfo.texture = defaultTexture;
				}
				else {
					StartCoroutine(LoadTexture(CurrentSyncInfo.icon));
				}
			}
		}
		else {
			SendEvent("Sync info is null or empty", 112);
			CurrentSyncInfo = GetDefaultSyncInfo();
		}
	}

	private SyncGameInfo GetDefaultSyncInfo() {
		return new SyncGameInfo() {
			texture = defaultTexture,
			name = defaultGameName
		};
	}

	/// <summary>
	/// Before writing, LoadTexture checks CurrentSyncInfo for null because a new PreloadSync may
	/// clear it while the download is in progress. A failed download falls back to the default
	/// texture.
	/// </summary>
	private IEnumerator LoadTexture(string url) {
		var www = new WWW(url);
		yield return www;
		if (www.error == null) {
			if (CurrentSyncInfo != null) {
				CurrentSyncInfo.texture = www.texture;
			}
		}
		else {
			if (CurrentSyncInfo != null) {
				CurrentSyncInfo.texture = defaultTexture;
			}
			SendEvent("Failed to load texture", 116);
		}
		www.Dispose();
	}
}
