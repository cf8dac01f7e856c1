/*
 * Persists across scene loads, keeps a rewarded video requested, and limits interstitials with a
 * turn counter kept in stored prefs. GetAds requests an interstitial once the counter reaches the
 * threshold and then increments it. ShowAds shows one under the same test, and a close, complete
 * or skip callback resets the counter to zero.
 */
using UnityEngine;

using ZKWCryptoPlayerPrefs;

public class AdsController : MonoBehaviour {

	/// <summary>
	/// With 5, the interstitial is requested and shown on the sixth GetAds after a reset, the first
	/// call where the stored count is already 5.
	/// </summary>
	private int showInterstitialAdTurn = 5;

	private float updateAdRequestTimer = 5f;
	private float requestTimer = 1f;

	void Awake ()
	{
        DontDestroyOnLoad(this);
	}
	
    void Start () 
    {
        BoolitAdsMediation.BoolitMediationStart();
		BoolitAdsMediation.BoolitMeditationTest();
	}
	
	void Update () 
	{
		// While no rewarded video is ready, a new request goes out once per second of scaled time,
		// with the first one after five seconds.
		if(!BoolitAdsMediation.BoolitAdsIsRewardedVideoReady())
		{
			updateAdRequestTimer -= Time.deltaTime;
			if (updateAdRequestTimer <= 0f)
			{
				BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
				
				updateAdRequestTimer = requestTimer;
			}
		}
		else
		{
			updateAdRequestTimer = requestTimer;
		}
	}
	
	public void GetAds ()
	{
		if(AdTurn() >= showInterstitialAdTurn)
		{
		    BoolitAdsMediation.BoolitAdsInterstitialRequest(null);
		}
		
		SetAdTurn(AdTurn() + 1);
	}
	
	public void ShowAds ()
	{
		if(AdTurn() >= showInterstitialAdTurn)
		{
	        BoolitAdsMediation.BoolitAdsInterstitialShow
            (new BoolitAdsMediation.BoolitAdsListner(InterstitialListner));
		}
	}
	
    void InterstitialListner(string adState)
	{
	    if(adState == "Closed")
	    {
            ResetAdTurn();
	    }

	    if(adState == "Complete")
	    {
            ResetAdTurn();
	    }

	    if(adState == "Skipped")
	    {
            ResetAdTurn();
	    }
	}
	 
	//
	// PlayerPrefs functions to save/load ad counter
	//
	public int AdTurn ()
	{
		return PlayerPrefs.GetInt("AdTurn");
	}
	
	public static void ResetAdTurn ()
	{
		PlayerPrefs.SetInt("AdTurn", 0);
	}
	
	public static void SetAdTurn (int value)
	{
		PlayerPrefs.SetInt("AdTurn", value);
	}

}
