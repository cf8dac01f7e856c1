// Replacements for the game's plug-ins: ZKWCryptoPlayerPrefs.CryptoPlayerPrefs (encrypted prefs, here
// stored through PlayerPrefs under hashed keys with XOR-scrambled values) and
// UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager (the virtual axes and buttons that
// the on-screen controls set). Stand-ins for the services: BoolitAdsMediation (ad mediation: a
// requested ad becomes ready; showing a ready one calls the listener with "Complete", then "Closed")
// and GoogleAnalytics (screens are only logged).
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ZKWCryptoPlayerPrefs
{
    public static class CryptoPlayerPrefs
    {
        static byte[] Pad(string key) => SHA256.HashData(Encoding.UTF8.GetBytes("pad:" + key));
        static string Key(string key) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key)));

        static string Scramble(string key, byte[] data)
        {
            byte[] pad = Pad(key);
            return Convert.ToBase64String(data.Select((b, i) => (byte)(b ^ pad[i % pad.Length])).ToArray());
        }

        public static void SetString(string key, string value) =>
            PlayerPrefs.SetString(Key(key), Scramble(key, Encoding.UTF8.GetBytes(value ?? "")));

        public static string GetString(string key)
        {
            string stored = PlayerPrefs.GetString(Key(key));
            byte[] pad = Pad(key);
            return Encoding.UTF8.GetString(Convert.FromBase64String(stored).Select((b, i) => (byte)(b ^ pad[i % pad.Length])).ToArray());
        }

        public static void SetFloat(string key, float value) => SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static float GetFloat(string key) =>
            float.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0f;
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Key(key));
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static VirtualInput virtualInput = new VirtualInput();
        public static float GetAxis(string name) => virtualInput.GetAxis(name);
        public static bool GetButtonDown(string name) => virtualInput.GetButtonDown(name);
        public static bool GetButtonUp(string name) => virtualInput.GetButtonUp(name);
        public static void SetAxis(string name, float value) => virtualInput.SetAxis(name, value);
        public static void SetButtonDown(string name) => virtualInput.SetButtonDown(name);
        public static void SetButtonUp(string name) => virtualInput.SetButtonUp(name);
    }
}

public static class BoolitAdsMediation
{
    public delegate void BoolitAdsListner(string adState);

    internal static bool rewardedVideoReady, interstitialReady;

    static void Show(ref bool ready, BoolitAdsListner listener)
    {
        if (!ready) return;
        ready = false;
        listener?.Invoke("Complete");
        listener?.Invoke("Closed");
    }

    public static void BoolitMediationStart() => Debug.Log("Ads mediation started");
    public static void BoolitMeditationTest() => Debug.Log("Ads mediation test mode");
    public static bool BoolitAdsIsRewardedVideoReady() => rewardedVideoReady;
    public static bool BoolitAdsIsInterstitialReady() => interstitialReady;
    public static void BoolitAdsRewardedVideoRequest(BoolitAdsListner listener) => rewardedVideoReady = true;
    public static void BoolitAdsInterstitialRequest(BoolitAdsListner listener) => interstitialReady = true;
    public static void BoolitAdsRewardedVideoShow(BoolitAdsListner listener) => Show(ref rewardedVideoReady, listener);
    public static void BoolitAdsInterstitialShow(BoolitAdsListner listener) => Show(ref interstitialReady, listener);
}

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake() => instance = this;

    public void LogScreen(string title) => Debug.Log("Analytics screen: " + title);
}
