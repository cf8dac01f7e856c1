/*
 * The instance without isUI persists across scenes, loads the saved total play time, adds scaled
 * frame time and saves it every three seconds. UI instances find that instance by tag and show its
 * total each frame. ParseToTime formats seconds as hours:mm:ss.
 */
using UnityEngine;

using UnityEngine.UI;

using ZKWCryptoPlayerPrefs;

public class TotalGameTime : MonoBehaviour 
{

	//
	// TotalGameTimeController
	//
	public bool isUI = false;
	public Text textTotalGameTime;
	public float totalGameTime;
	private TotalGameTime totalGameTimeController;
	
	private float timeToUpdate = 3f;
	
	
	void Awake ()
	{
		if(!isUI)
		{
    		DontDestroyOnLoad(this);
		}
	}

	// Use this for initialization
	void Start () 
	{
		//
		// TotalGameTimeController
		//
		if(!isUI)
		{
            totalGameTime = DataManager.GetStat("Total Game Time");
		}
		else
		{
			totalGameTimeController = 
				GameObject.FindWithTag("TotalGameTime").GetComponent<TotalGameTime>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!isUI)
		{
			// Uses scaled time, so time spent paused isn't counted.
			totalGameTime += Time.deltaTime;
		
			timeToUpdate -= Time.deltaTime;
			if(timeToUpdate <= 0f)
			{
		        SaveTotalGameTime(totalGameTime);
				timeToUpdate = 3f;
			}
		}
		else
		{
			textTotalGameTime.text = ParseToTime(totalGameTimeController.totalGameTime);
		}
	}
	
	public static void SaveTotalGameTime(float value)
	{
		DataManager.SetStat("Total Game Time", value);
	}
	
	public static string ParseToTime(float value)
	{
		// Example: 3725.9 seconds truncates to 3725, giving 02:05 for minutes and seconds and 1
		// hour, so the result is 1:02:05. Hours are unpadded and aren't capped at 24.
		System.TimeSpan time = System.TimeSpan.FromSeconds((int)value);
		string parsedTime = string.Format("{0:D2}:{1:D2}",
                                          time.Minutes,
                                          time.Seconds);
        float hours = (long)(value / 3600f);
        
        return hours + ":" + parsedTime;
	}
}
