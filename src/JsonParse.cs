/*
 * Shows a cross-promotion image on a button for the highest-priority listed app that is not
 * installed on the device. ClickLoadMoregame is the entry point. It downloads a JSON array of
 * apps, parses it, picks an app and downloads that app's image. It then swaps the button sprite
 * and shows the install button in place of the loading indicator. Static flags and the cached
 * sprite and path carry state across scene loads and instances, so later clicks can reuse the
 * image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Field names must match the JSON keys, since JsonUtility maps values by field name.
/// </summary>
[System.Serializable]
public class JsonData
{
	public int prio;
	public string title;
	public string id;
	public string app_icon;
	public string pro_img;
}
[System.Serializable]
public class ListJsonData
{
    public List<JsonData> listjsondata;
}
public class JsonParse : MonoBehaviour
{
	public bool home;
	public string url = "http://moregames.example/list/games.txt";
	private ListJsonData listdata;
    public Button othergame;
	Sprite sprite;

	public GameObject circle_loading;
	public GameObject install_button;
	/// <summary>
	/// Stays true until a server load is started or an image has been shown, so the download is not
	/// repeated on every click.
	/// </summary>
	public static bool startreload = true;
	public static bool loaded_image = false;
	/// <summary>
	/// Set when every listed app is already installed.
	/// </summary>
	public static bool nonewapp = false;
	public static string pathimagecache;
	public static string package_name;
	public static Sprite spritemoregame;
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
    void Start()
    {

    }

	public void ClickLoadMoregame()
	{
		
		if (startreload && Application.internetReachability != NetworkReachability.NotReachable)
		{
			StartCoroutine(loadfromserver());
			startreload = false;
		}

		// Once an image has loaded, the in-memory sprite is used if present; otherwise the image
		// is read back from the cached file.
		if (loaded_image) // neu da load hinh tu truoc
		{
			if (spritemoregame != null)
			{
                othergame.GetComponent<Image>().sprite = spritemoregame;
				circle_loading.SetActive(false);
				install_button.SetActive(true);
			}
			else
				StartCoroutine(loadimagefrompath());
		}
		else
		{
            if (Application.internetReachability != NetworkReachability.NotReachable)
                StartCoroutine(loadfromserver());
        }
	}


	IEnumerator loadfromserver()
	{
		// When home is false, nothing is fetched.
		if (home)
		{

            WWW www = new WWW(url);

			yield return www;
			if (www.error == null) 
			{
				string data = www.text;


                // JsonUtility cannot parse a top-level array, so the response is wrapped: [ ... ]
                // becomes {"listjsondata":[ ... ]}.
                yield return StartCoroutine(ProcessData("{\"listjsondata\":" + data+"}"));

              
            }
		}
		
		yield return null;
    }


	IEnumerator ProcessData(string jsonstring)
	{
		listdata = JsonUtility.FromJson<ListJsonData>(jsonstring);

		yield return StartCoroutine(loadimage());
        yield return null;
    }

	IEnumerator loadimage()
	{
		// "1" marks that no candidate app has been found.
		string imageurl = "1";

       

        // Sorts by descending prio, so an app with prio 5 is checked before one with prio 2.
        listdata.listjsondata.Sort((x, y) => y.prio.CompareTo(x.prio));
        foreach (JsonData game in listdata.listjsondata)
        {
            // The first app in priority order that is not installed is chosen, and its id is kept
            // in package_name.
            if (IsAppInstalled(game.id))
                continue;
            package_name = game.id;
            imageurl = game.pro_img;
            break;
        }
       
        if(imageurl != "1")
        {
            nonewapp = false;
            WWW wwwimage = new WWW(imageurl);
            yield return wwwimage;
            if (wwwimage.error == null)
            {
                File.WriteAllBytes(Application.persistentDataPath + "/myimage.png", wwwimage.bytes);
                pathimagecache = "file://" + Application.persistentDataPath + "/myimage.png";
                // The sprite is created only once, so a later download keeps the first sprite.
                if (spritemoregame == null)
                    spritemoregame = Sprite.Create(wwwimage.texture, new Rect(0, 0, wwwimage.texture.width, wwwimage.texture.height), new Vector2(0.5f, 0.5f));
                othergame.GetComponent<Image>().sprite = spritemoregame;
                loaded_image = true;
                circle_loading.SetActive(false);
                install_button.SetActive(true);
                startreload = false;
            }
        }
        else
        {
            nonewapp = true;
        }
		
       

		yield return null;
    }

	IEnumerator loadimagefrompath()
	{
		yield return new WaitForSeconds(0.7f);
		WWW wwwimage = new WWW(pathimagecache);
		yield return wwwimage;
		if (wwwimage.error == null)
		{
           
            // A new sprite is built from the cached file but is not stored in spritemoregame.
            othergame.GetComponent<Image>().sprite = Sprite.Create(wwwimage.texture, new Rect(0, 0, wwwimage.texture.width, wwwimage.texture.height), new Vector2(0.5f, 0.5f));
			loaded_image = true;
			circle_loading.SetActive(false);
			install_button.SetActive(true);
			startreload = false;
		}

		yield return null;
    }

	bool IsAppInstalled(string bundleID)
	{
		// Goes through the Android Java bridge; getLaunchIntentForPackage returns null for a
		// package that is not installed, and a thrown exception is also treated as not installed.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (System.Exception)
		{
		}
		//if null then it is not installed  
		if (launchIntent == null)
		{
			return false;
		}
		//if not null then it is installed  
		return true;
	}

	void Update()
	{

	}
}
