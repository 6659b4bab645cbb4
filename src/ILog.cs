/*
 * Holds ad display flags and routes debug messages to Unity's console.
 */
using UnityEngine;

public class ILog
{
	private const bool IS_DEBUG = true;

	public static bool SHOW_BANNER = true;

	public static bool SHOW_INTERSTITIAL = true;

	public static void d(string msg)
	{
		Debug.Log(msg);
	}
}
