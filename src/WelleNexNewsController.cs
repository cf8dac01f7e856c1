/*
 * Shows the news panel only while at least one feed button is still enabled. Start hides the
 * panel. Update recounts the enabled Button components, first after 0.5 seconds and then every
 * second, and toggles the panel from that count.
 */
using UnityEngine;

using UnityEngine.UI;

using ZKWCryptoPlayerPrefs;

public class WelleNexNewsController : MonoBehaviour 
{
    public GameObject newsPanel;
    public GameObject[] feeds;
    public int activeFeeds;
    private float updateTimer = 0.5f;
    
    void Start ()
    {
        newsPanel.SetActive(false);
        activeFeeds = feeds.Length;
    }

    void Update ()
    {
        updateTimer -= Time.deltaTime;
        if(updateTimer <= 0f)
        {
            activeFeeds = feeds.Length;
            for(int i = 0; i < feeds.Length; i++)
            {
                // Every feed object must carry a Button component for this check.
                if(!feeds[i].GetComponent<Button>().enabled)
                {
                    activeFeeds--;
                    
                    Debug.Log(activeFeeds);
                }
            }

            if(activeFeeds <= 0)
            {
                newsPanel.SetActive(false);
            }
            else
            {
                newsPanel.SetActive(true);
            }
            
            updateTimer = 1f;
        }
    }
}
