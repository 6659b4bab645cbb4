// Stands in for code from outside the project: DragonBones' UnityArmatureComponent, the ad
// scripts (no ad is ever loaded or shown, so no rewarded video ever pays out), SimplePool, and the Android device that
// AndroidJavaClass/AndroidJavaObject ask (only the calls of JsonParse.IsAppInstalled).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : Behaviour
    {
        [NonSerialized] public Animation animation = new Animation();
    }

    public class Animation
    {
        public float timeScale = 1f;
        public void Play(string animationName, int playTimes = -1) { }
    }
}

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public bool FullBannerLoaded;
    public void ShowInterstitial() => Debug.Log("Ads stand-in: no interstitial is shown.");
}

public class AdsMobManager : MonoBehaviour
{
    public static bool isShowBannerTop;
    public void ShowInterstitial() => Debug.Log("Ads stand-in: no interstitial is shown.");
}

public static class SimplePool
{
    static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    // Reuses an inactive instance of the prefab, else instantiates one; destroyed instances are dropped.
    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        if (!pools.TryGetValue(prefab, out var pool)) pools[prefab] = pool = new List<GameObject>();
        pool.RemoveAll(o => o == null);
        foreach (var o in pool)
            if (!o.activeSelf)
            {
                o.transform.position = pos;
                o.transform.rotation = rot;
                o.SetActive(true);
                return o;
            }
        var made = UnityEngine.Object.Instantiate(prefab, pos, rot);
        pool.Add(made);
        return made;
    }

    public static void Despawn(GameObject obj) => obj.SetActive(false);
    internal static void Clear() => pools.Clear();
}

public static class Device
{
    // The packages installed on the device: getLaunchIntentForPackage answers null for any other.
    public static List<string> InstalledPackages = new List<string>();
}

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject() { }

        public T Call<T>(string methodName, params object[] args) => methodName switch
        {
            "getPackageManager" => (T)(object)new AndroidJavaObject(),
            "getLaunchIntentForPackage" => Device.InstalledPackages.Contains((string)args[0]) ? (T)(object)new AndroidJavaObject() : default,
            _ => throw new NotSupportedException("AndroidJavaObject stand-in: " + methodName),
        };
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) =>
            fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject() : throw new NotSupportedException("AndroidJavaClass stand-in: " + fieldName);
    }
}
