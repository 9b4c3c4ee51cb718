/*
 * Keeps Kongregate user identity on one tagged component that survives scene loads; either handler
 * parses an "id|name|token" string into the fields and sets IsKongregate.
 */
using UnityEngine;
using System;

public class KongregateAPI: MonoBehaviour
{	
	private static KongregateAPI s_instance = null;
	public static KongregateAPI Instance
	{
	    get 
		{
			// A failed lookup is not cached, so each later call searches again.
			if ( s_instance == null)
			{
				var kong = GameObject.FindWithTag("KongregateAPI");
				if (kong != null)
				{
					s_instance = kong.GetComponent<KongregateAPI>();
				}
			}
			return s_instance;
		}
	}
	
	public string UserName = "Guest";
	public int UserId = 0;
	public string GameAuthToken = "";
	public bool IsKongregate = false;
	
	private void OnKongregateAPILoaded(string pUserInfoString)
	{
		IsKongregate = true;
		// For example "42|Bob|abc" yields UserId 42, UserName "Bob" and GameAuthToken "abc".
		string[] strData = pUserInfoString.Split('|');
		UserId = int.Parse(strData[0]);
		UserName = strData[1];
		GameAuthToken = strData[2];
	}
	
	private void OnKongregateUserSignedIn(string pUserInfoString)
	{
		IsKongregate = true;
		string[] strData = pUserInfoString.Split('|');
		UserId = int.Parse(strData[0]);
		UserName = strData[1];
		GameAuthToken = strData[2];
	}
	
	void Awake()
	{
	    // Keeps the cached Instance reference valid across scene loads.
	    DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
}
