using UnityEngine;
using System;

// Only look at type BillingInfoObject when in editor or when using Android
#if UNITY_EDITOR || UNITY_ANDROID

/// <summary>
// Billing info object: holds the data which the billing object will use
/// </summary>
public class BillingInfoObject : MonoBehaviour
{
	public static BillingInfoObject Instance { get; private set; }
	// Add to this the public key shown in the Android Developer Console
	// See http://developer.android.com/google/play-services/licensing.html for information about this
	[SerializeField]
	public string publicKey = string.Empty;
	
	void Awake()
	{
		Instance = this;
	}
}

#endif
