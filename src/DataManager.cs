/*
 * Loads, caches and saves the player's UserData, stored encrypted in PlayerPrefs with the device's
 * unique identifier as the key. GetData loads lazily on first access.
 */
using UnityEngine;

public static class DataManager {

	static UserData gameData;
	public static  UserData GetData{
		get{ 
			if (gameData == null) {
				GetUserData ();
			}
			return gameData;
		}
	}

	public static bool IsNull{
		get{
			return gameData == null;
		}
	}

	static string GetPW(){
		return SystemInfo.deviceUniqueIdentifier;
	}

	public static void GetUserData(){
		gameData = null;
		string userDataString = NJUtil.PlayerPrefs_Get (PlayerPrefsKey.UserData , string.Empty);
		if(!string.IsNullOrEmpty(userDataString)){
			string pw = GetPW ();
			// Any decrypt or parse failure is swallowed and falls back to fresh data from the
			// table below, so unreadable saves or saves from another device start over.
			try{
				string decodeString =  NJUtil.DecryptString (userDataString , pw);
				gameData = Newtonsoft.Json.JsonConvert.DeserializeObject<UserData>(decodeString);
			}
			catch (System.Exception) {
			}

			if (gameData == null) {
				gameData = new UserData (MonoSingleton<TableManager>.Instance.GetData ());
			}
		}
		else{
			gameData = new UserData (MonoSingleton<TableManager>.Instance.GetData ());
		}
	}

	public static void SetUserData(){
		// Nothing is written when data was never loaded.
		if (gameData != null) {
			string pw = GetPW ();
			string serializeString =  Newtonsoft.Json.JsonConvert.SerializeObject (gameData);
			string encodeString = NJUtil.EncryptString (serializeString , pw);
			NJUtil.PlayerPrefs_Set (PlayerPrefsKey.UserData, encodeString);
		} else {
		}
	}
}
