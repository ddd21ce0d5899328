/*
 * Holds ad settings: interstitial and banner ids, an interstitial break counter and limit,
 * references to the player and platform managers, and a static Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour {
	public Text debuggerText;

	public PlayerManager aPlayerManager;
	public PlatformManager aPlatformManager;

	public string interstitialId = string.Empty;
	public string bannerId = string.Empty;

	public bool interstatialAdBreaks = true;
	public int interstatialBreakCounter = 1;
	public int interstatialBreakLimit = 2;

	string logPrefix = "<AdsManager>";

	public static AdsManager Instance { get; set; }

}
