// Stand-ins for the two ad SDKs the game uses: i-mobile (IMobileSdkAdsUnityPlugin, IMobileNativeAdObject) and
// Adfurikun's reward movie (AdfurikunMovieRewardUtility). Not the real SDKs and no ad network: shown ads are recorded
// and printed, and the callbacks the SDKs would send come on later frames through a small runner object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Runs the ad stand-ins' callbacks on later frames (created on demand, kept across scene loads).</summary>
public class AdsStandInRunner : MonoBehaviour
{
	static AdsStandInRunner instance_;
	readonly List<(int frame, Action action)> queue_ = new List<(int, Action)>();

	/// <summary>Runs the action in the Update of the frame that comes the given number of frames from now (at least the next).</summary>
	public static AdsStandInRunner Later(int frames, Action action)
	{
		if (instance_ == null)
		{
			var go = new GameObject("AdsStandInRunner");
			DontDestroyOnLoad(go);
			instance_ = go.AddComponent<AdsStandInRunner>();
		}
		instance_.queue_.Add((Time.frameCount + Math.Max(1, frames), action));
		return instance_;
	}

	void Update()
	{
		foreach (var item in queue_.ToArray())
		{
			if (item.frame > Time.frameCount) continue;
			queue_.Remove(item);
			item.action();
		}
	}
}

//------------------------------------------------------------------ i-mobile

public class IMobileSdkAdsUnityPlugin
{
	public enum AdType { BANNER, BIG_BANNER, MEDIUM_RECTANGLE, BIG_RECTANGLE, ICON }
	public enum AdAlignPosition { CENTER }
	public enum AdValignPosition { TOP, BOTTOM }

	/// <summary>What the stand-in was asked to show, newest last (nothing is drawn).</summary>
	public static readonly List<string> Shown = new List<string>();
	static readonly List<string> observers_ = new List<string>();
	static readonly Dictionary<string, string> spots_ = new Dictionary<string, string>();
	static readonly Dictionary<int, string> views_ = new Dictionary<int, string>();
	static int nextView_;
	static bool testMode_;

	static void log(string s) { UnityEngine.Debug.Log("[i-mobile] " + s + (testMode_ ? " (test mode)" : "")); }
	/// <summary>Sends a spot notification to the observer objects by name on a later frame, as the SDK does.</summary>
	static void notify(string method, string value)
	{
		string[] names = observers_.ToArray();
		AdsStandInRunner.Later(1, () =>
		{
			foreach (string n in names) GameObject.Find(n)?.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		});
	}

	public static void setTestMode(bool testMode) { testMode_ = testMode; }
	public static void addObserver(string gameObjectName) { if (!observers_.Contains(gameObjectName)) observers_.Add(gameObjectName); }
	public static void registerInline(string publisherId, string mediaId, string spotId) { spots_[spotId] = "inline"; log("registered inline spot " + spotId); }
	public static void registerFullScreen(string publisherId, string mediaId, string spotId) { spots_[spotId] = "full screen"; log("registered full-screen spot " + spotId); }
	public static void start(string spotId)
	{
		if (!spots_.ContainsKey(spotId)) { log("start: spot " + spotId + " is not registered"); notify("imobileSdkAdsSpotDidFail", spotId + ",NOT_REGISTERED"); return; }
		notify("imobileSdkAdsSpotDidReady", spotId);
	}

	/// <summary>Shows the full-screen ad of the spot (recorded and printed), which the player then closes.</summary>
	public static void show(string spotId)
	{
		record("full-screen ad, spot " + spotId);
		notify("imobileSdkAdsSpotDidShow", spotId);
		notify("imobileSdkAdsSpotDidClose", spotId);
	}
	/// <summary>Shows an inline ad and answers its view id.</summary>
	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition)
	{
		return show(spotId, adType, alignPosition, valignPosition, false);
	}
	public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition, bool sizeAdjust)
	{
		int id = ++nextView_;
		views_[id] = spotId;
		record(adType + " ad, spot " + spotId + ", " + alignPosition + " " + valignPosition + ", view " + id);
		notify("imobileSdkAdsSpotDidShow", spotId);
		return id;
	}
	static void record(string s) { Shown.Add(s); log("show " + s); }

	public static void setVisibility(int adViewId, bool visible) { }

	/// <summary>Asks for native ad data: the callback gets one placeholder ad on a later frame. Answers the view id.</summary>
	public static int getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> callback, bool sendImpression)
	{
		int id = ++nextView_;
		views_[id] = spotId;
		log("native ad data asked for spot " + spotId + ", view " + id);
		string receiver = observers_.Count > 0 ? observers_[observers_.Count - 1] : "";
		AdsStandInRunner.Later(2, () =>
		{
			if (!views_.ContainsKey(id)) return;
			var tex = new Texture2D(4, 4) { name = "native_ad_" + id };
			var ad = new IMobileNativeAdObject
			{
				AdTitle = "Stand-in ad", AdDescription = "No ad network in this build.", AdSponserd = "stand-in",
				AdImage = tex, RecieverGameObjectName = receiver, adViewId = id, NativeAdObjectIndex = 0,
			};
			callback?.Invoke(new[] { ad });
		});
		return id;
	}
	public static void destroyNativeAd(int adViewId) { views_.Remove(adViewId); log("native ad view " + adViewId + " destroyed"); }
	public static void destroyReciever(int adViewId) { log("native ad receiver of view " + adViewId + " destroyed"); }

	internal static void clicked(string receiver, int adViewId, int index)
	{
		string spotId = views_.TryGetValue(adViewId, out var v) ? v : "";
		log("native ad clicked: view " + adViewId + ", ad " + index);
		if (string.IsNullOrEmpty(receiver)) return;
		AdsStandInRunner.Later(1, () => GameObject.Find(receiver)?.SendMessage("imobileSdkAdsSpotDidClick", spotId, SendMessageOptions.DontRequireReceiver));
	}
}

/// <summary>One native ad's data, as getNativeAdData hands it out.</summary>
public class IMobileNativeAdObject
{
	public string AdTitle = "";
	public string AdDescription = "";
	public string AdSponserd = "";
	public Texture2D AdImage;
	public string RecieverGameObjectName = "";
	public int adViewId;
	public int NativeAdObjectIndex;

	/// <summary>Reports a click on the ad (printed; the receiver object gets imobileSdkAdsSpotDidClick).</summary>
	public static void sendClick(string recieverGameObjectName, int adViewId, int nativeAdObjectIndex)
	{
		IMobileSdkAdsUnityPlugin.clicked(recieverGameObjectName, adViewId, nativeAdObjectIndex);
	}
}

//------------------------------------------------------------------ Adfurikun

/// <summary>
/// The reward movie. After playMovieReward, the object set by setMovieRewardSrcObject gets MovieRewardCallback with
/// an ArrayList (status as int, ad network key, message) for PrepareSuccess, StartPlaying, FinishedPlaying and
/// AdClose in turn, FramesPerState frames apart.
/// </summary>
public class AdfurikunMovieRewardUtility
{
	public enum ADF_MovieStatus { PrepareSuccess, StartPlaying, FinishedPlaying, FailedPlaying, AdClose }

	static AdfurikunMovieRewardUtility instance_;
	public static AdfurikunMovieRewardUtility instance { get { return instance_ ?? (instance_ = new AdfurikunMovieRewardUtility()); } }

	/// <summary>Frames between two reported states.</summary>
	const int FramesPerState = 10;

	GameObject src_;
	AdsStandInRunner runner_;
	int endFrame_;
	/// <summary>True while a movie's states are still to be reported (a reset engine drops them).</summary>
	bool isPlaying { get { return runner_ != null && Time.frameCount < endFrame_; } }

	public void setMovieRewardSrcObject(GameObject obj) { src_ = obj; }

	public void playMovieReward()
	{
		if (isPlaying) { UnityEngine.Debug.Log("[Adfurikun] a reward movie is already playing"); return; }
		UnityEngine.Debug.Log("[Adfurikun] reward movie played");
		var states = new[] { ADF_MovieStatus.PrepareSuccess, ADF_MovieStatus.StartPlaying, ADF_MovieStatus.FinishedPlaying, ADF_MovieStatus.AdClose };
		for (int i = 0; i < states.Length; i++)
		{
			ADF_MovieStatus s = states[i];
			runner_ = AdsStandInRunner.Later(FramesPerState * (i + 1), () => report(s));
		}
		endFrame_ = Time.frameCount + FramesPerState * states.Length;
	}

	void report(ADF_MovieStatus status)
	{
		UnityEngine.Debug.Log("[Adfurikun] " + status);
		if (src_ == null) return;
		src_.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "stand-in", status.ToString() }, SendMessageOptions.DontRequireReceiver);
	}
}
