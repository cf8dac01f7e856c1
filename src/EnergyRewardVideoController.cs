/*
 * Offers a rewarded video that refills game energy. The button is visible only while energy is
 * below the maximum and a video is ready, and a completed video adds 3 energy, capped at the
 * maximum.
 */
using UnityEngine;
using UnityEngine.UI;

using ZKWCryptoPlayerPrefs;

public class EnergyRewardVideoController : MonoBehaviour
{
	public Button energyButton;

	void Update ()
	{
		if (DataManager.GetGameEnergy() < DataManager.maxGameEnergy)
		{
			energyButton.gameObject.SetActive(BoolitAdsMediation.BoolitAdsIsRewardedVideoReady());
		}
		else
		{
			energyButton.gameObject.SetActive(false);
		}
	}

	public void PlayEnergyBonusRewardVideo ()
	{
        BoolitAdsMediation.BoolitAdsRewardedVideoShow(new BoolitAdsMediation.BoolitAdsListner(Listner));
	}

    void Listner(string adState)
    {
        if(adState == "Complete")
        {
			int energyBonus = 3;
			
			// Example with a maximum of 10: energy 8 plus 3 is not below 10, so energy becomes 10,
			// while energy 5 becomes 8.
			if(DataManager.GetGameEnergy() + energyBonus < DataManager.maxGameEnergy)
			{
				DataManager.SetGameEnergy(DataManager.GetGameEnergy() + energyBonus);
			}
			else
			{
				DataManager.SetGameEnergy(DataManager.maxGameEnergy);
			}
			
			BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
			BattleText.TriggerBonusPopUp("Energy Bonus!");
        }
        
        if(adState == "Closed")
        {
        	if(!BoolitAdsMediation.BoolitAdsIsInterstitialReady())
        	{
				BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
			}
        }
    }	
}
