/*
 * Supplies data tables, fonts, sounds and prefabs to the game. StartDownload builds the expected
 * table file names from the DataTableList enum, then fills assetBundleTableDict in one of two
 * ways. It either fetches a JSON file list and then a versioned, cached data-table bundle from a
 * server, or it reads Resources/DataTables. Either way it reports the outcome through the static
 * OnCompleteAssetBundle action. GetTextAsset returns null for a table until loading has filled the
 * dictionary. Fonts, audio clips and prefabs are loaded from Resources on first request and cached
 * in dictionaries keyed by language, file name and prefab name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class AssetBundleManager : MonoSingleton<AssetBundleManager>
{
	/***********************************************
	 * Define
	 ***********************************************/
	public const string DOMAIN_DEV= "assets.example:8000";
	public const string DOMAIN_REAL = "assets.example:8000";
	public const string ROOT_ASSETBUNDLE_PATH = "http://{0}/ninjaboy/{1}/{2}/{3}";

	public const string MAIN_JSONFILE = "AssetFileList.json";
	public List<string> dataTableNameList = new List<string> ();

	/// <summary>
	/// 각 DB 테이블 선언 On AssetBundle Mode
	/// </summary>
	public Dictionary<DataTableList, TextAsset> assetBundleTableDict = new Dictionary<DataTableList, TextAsset> ();
	public Dictionary<string, AudioClip> soundDict = new Dictionary<string, AudioClip>();
	public Dictionary<PrefabName, UnityEngine.Object> prefabDict = new Dictionary<PrefabName, UnityEngine.Object>();
	public Dictionary<SystemLanguage, Font> fontDict = new Dictionary<SystemLanguage, Font> ();


	private string currentDomain = string.Empty;
	private string currentPlatform = string.Empty;
	/// <summary>
	/// Starts as a no-op so Invoke_Complete can run with no subscriber. The Resources path
	/// completes inside StartDownload, so subscribers must be attached before calling it.
	/// </summary>
	public static Action<bool> OnCompleteAssetBundle = x => {
	};

	// Awake
	void Awake ()
	{
		// Scene 전환시에도 GameObject가 파괴되지 않도록 하는 설정
		DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// Enum member names write the extension with an underscore. For example, a member Stage_xlsx
	/// becomes "Stage.xlsx".
	/// </summary>
	private void CreateTableNames ()
	{
		string[] tables = System.Enum.GetNames (typeof(DataTableList));
		dataTableNameList.Clear ();
		for (int i = 0; i < tables.Length; i++) {
			string target_name = tables [i];
			string table_name = target_name.Replace ("_xlsx", ".xlsx");

			dataTableNameList.Add (table_name);
		}

	}

	// 다운로드 시작
	public void StartDownload ()
	{
		CreateTableNames ();
		// Cleared on every call, so a repeated load starts empty and earlier tables are gone even
		// if this run fails.
		assetBundleTableDict.Clear ();

		if (EventSingleton<GameManager>.Instance.isAssetBundle) {
			string url = string.Empty;

			// Every project type starts with the "android" folder. Only the iPhone runtime
			// switches it to "ios", so the Dev/Real choice changes only the domain.
			if (EventSingleton<GameManager>.Instance.projectType == ProjectType.Dev) {
				currentDomain = DOMAIN_DEV;
				currentPlatform = "android";
			} else if (EventSingleton<GameManager>.Instance.projectType == ProjectType.Real) {
				currentDomain = DOMAIN_REAL;
				currentPlatform = "android";
			} else {
				currentDomain = DOMAIN_DEV;
				currentPlatform = "android";
			}
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				currentPlatform = "ios";
			}

			url = string.Format (ROOT_ASSETBUNDLE_PATH, currentDomain, Application.version, currentPlatform, MAIN_JSONFILE);
			StartCoroutine (DownLoadAssetBundle (url));
		} else {
			bool is_success = true;
			UnityEngine.Object[] tables = Resources.LoadAll ("DataTables");
			// Succeeds only when the folder holds exactly one asset per enum member and each asset
			// is a TextAsset named in the list. The first mismatch stops the loop and reports
			// failure. A duplicate name is skipped, so the count check can pass with a table
			// absent.
			if ((tables != null) && (tables.Length == dataTableNameList.Count)) {
				for (int i = 0; i < tables.Length; i++) {
					TextAsset text_asset = tables [i] as TextAsset;
					if ((text_asset != null) && dataTableNameList.Contains (text_asset.name)) {
						string target_name = text_asset.name.Replace (".xlsx", "_xlsx");
						// Reverses CreateTableNames, turning "Stage.xlsx" back into Stage_xlsx.
						// The name was already matched against the list, so a member with that
						// name exists.
						DataTableList type = (DataTableList)(System.Enum.Parse (typeof(DataTableList), target_name));
						if (assetBundleTableDict.ContainsKey (type) == false) {
							assetBundleTableDict.Add (type, text_asset);
						} else {
						}
					} else {
						is_success = false;
						break;
					}
				}
			} else {
				is_success = false;
			}


			Invoke_Complete (is_success);
		}
	}

	// 파일 다운로드
	private IEnumerator DownLoadAssetBundle (string url)
	{
		bool is_success = true;
		AssetFileListContext list_context = null;
		using (UnityWebRequest www = UnityWebRequest.Get (url)) {
			yield return www.SendWebRequest ();

			// A network or HTTP error fails the run. A body that deserializes to null also fails
			// at the check below.
			if (www.isNetworkError || www.isHttpError) {
				is_success = false;
			} else {
				list_context = JsonConvert.DeserializeObject<AssetFileListContext> (www.downloadHandler.text);
			}
		}

		if ((is_success == false) || (list_context == null)) {
			Invoke_Complete (is_success);
			yield break;
		}

		// Wait for the Caching system to be ready
		while (!Caching.ready)
			yield return null;

		// Only the first datatable entry of the file list is used; its uri and version select the
		// bundle.
		url = string.Format (ROOT_ASSETBUNDLE_PATH, currentDomain, Application.version, currentPlatform, list_context.datatable [0].uri);

		// Passing the list's version lets Unity's cache reuse a bundle already downloaded with
		// that version. A CRC of 0 skips the CRC check.
		using (UnityWebRequest www = UnityWebRequest.GetAssetBundle (url, list_context.datatable [0].version, 0)) {
			// Wait for download to complete
			yield return www.SendWebRequest ();

			if (www.isNetworkError) {
				is_success = false;
			} else {
				AssetBundle tableAssetBundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
				if (tableAssetBundle != null) {
					for (int i = 0; i < dataTableNameList.Count; i++) {
						// For each expected table, takes the first asset path that contains the
						// table name, ignoring case. A table with no match, or one that loads as
						// null, stops the loop and fails the whole download.
						string[] names = tableAssetBundle.GetAllAssetNames ();
						string selected_asset_name = string.Empty;
						for (int j = 0; j < names.Length; j++) {
							if (names [j].ToLower().Contains (dataTableNameList [i].ToLower())) {
								selected_asset_name = names [j];
								break;
							}
						}

						if (string.IsNullOrEmpty (selected_asset_name) == false) {
							// Reading .asset right after LoadAssetAsync makes Unity finish the
							// load synchronously.
							TextAsset text_asset = (TextAsset)tableAssetBundle.LoadAssetAsync (dataTableNameList [i]).asset;
							if (text_asset != null) {
								string target_name = dataTableNameList [i].Replace (".xlsx", "_xlsx");
								DataTableList type = (DataTableList)(System.Enum.Parse (typeof(DataTableList), target_name));
								if (assetBundleTableDict.ContainsKey (type) == false) {
									assetBundleTableDict.Add (type, text_asset);
								}
							} else {
								is_success = false;
								break;
							}
						} else {
							is_success = false;
							break;
						}
					}
				} else {
					is_success = false;
				}
			}
		}

		Invoke_Complete (is_success);
	}

	/// <summary>
	/// Called exactly once per StartDownload on each path, including the early exit after a failed
	/// file list.
	/// </summary>
	void Invoke_Complete (bool isSuccess)
	{
		if (OnCompleteAssetBundle != null) {
			OnCompleteAssetBundle (isSuccess);
		}
	}
		
	/// <summary>
	/// 해당 table의 컨텍스트 파일을 반환
	/// </summary>
	public TextAsset GetTextAsset (DataTableList _type)
	{
		if (assetBundleTableDict.ContainsKey (_type)) {
			return assetBundleTableDict [_type];
		}

		return null;
	}

	/// <summary>
	/// Korean gets the Korean title font, and every other language shares the English one, though
	/// each language gets its own entry. A failed load caches null, and later calls return that
	/// null.
	/// </summary>
	public Font GetFont (SystemLanguage language)
	{
		if (fontDict.ContainsKey (language)) {
			return fontDict [language];
		}

		string path = string.Empty;

		switch (language) {
			case SystemLanguage.Korean:
				path = "Font/KR/Title";
				break;

			default:
				path = "Font/EN/Title"; 
				break;
		}


		Font font = Resources.Load<Font>(path);
		fontDict.Add (language, font);

		return fontDict [language];



	}


	/// <summary>
	/// 사운드를 로드
	/// </summary>
	public bool Load_Audio (TableContext_Sound.Node tableInfo, ref BasicSoundInfo sound_source)
	{
		// The folder and name are joined directly, so file_path must end with its separator.
		string full_path = string.Format ("{0}{1}", tableInfo.file_path, tableInfo.file_name);
		if (!soundDict.ContainsKey (tableInfo.file_name)) {
			soundDict.Add (tableInfo.file_name, Resources.Load<AudioClip> (full_path));
		}			

		// "-" or an empty name marks an alternative clip that does not exist.
		if (!tableInfo.additional_file_name1.Equals ("-") && (string.IsNullOrEmpty (tableInfo.additional_file_name1) == false) &&  (!soundDict.ContainsKey (tableInfo.additional_file_name1))) {
			full_path = string.Format ("{0}{1}", tableInfo.file_path, tableInfo.additional_file_name1);
			soundDict.Add (tableInfo.additional_file_name1, Resources.Load<AudioClip> (full_path));
		}				

		if (!tableInfo.additional_file_name2.Equals ("-") && (string.IsNullOrEmpty (tableInfo.additional_file_name2) == false) && (!soundDict.ContainsKey (tableInfo.additional_file_name2))) {
			full_path = string.Format ("{0}{1}", tableInfo.file_path, tableInfo.additional_file_name2);
			soundDict.Add (tableInfo.additional_file_name2, Resources.Load<AudioClip> (full_path));
		}	

		// A clip that failed to load was cached as null and stays null on later calls. The method
		// returns true only when the main clip is present.
		sound_source.mAudioClip = soundDict[tableInfo.file_name];
		// For a "-" name the key was never added, so the alternative field keeps whatever value it
		// already had.
		if (soundDict.ContainsKey (tableInfo.additional_file_name1)) {
			sound_source.mAdditionalAudioClip1 = soundDict [tableInfo.additional_file_name1];
		}

		if (soundDict.ContainsKey (tableInfo.additional_file_name2)) {
			sound_source.mAdditionalAudioClip2 = soundDict [tableInfo.additional_file_name2];
		}

		return (sound_source.mAudioClip != null);
	}

	/// <summary>
	/// 프리팹을 로드
	/// </summary>
	public GameObject Load_Prefab (PrefabName prefabName)
	{
		if (prefabDict.ContainsKey (prefabName)) {
			return prefabDict [prefabName] as GameObject;
		}

		// The path comes from NJUtil.GetPrefab_Path. The result is cast with as, so an asset that
		// is not a GameObject returns null while still being cached.
		prefabDict.Add (prefabName, Resources.Load (NJUtil.GetPrefab_Path (prefabName)));

		return prefabDict [prefabName] as GameObject;
	}

	public void RemovePrefab(PrefabName prefabName)
	{
		// Dropping this cache's reference lets UnloadUnusedAssets free the prefab if nothing else
		// holds it.
		prefabDict.Remove (prefabName);
		Resources.UnloadUnusedAssets();
	}




}

/// <summary>
/// Holds one sound's table row and up to three clips, and GetClip picks one of them at random.
/// </summary>
public class BasicSoundInfo
{
	public TableContext_Sound.Node mSoundData = null;
	public AudioClip mAudioClip = null;
	public AudioClip mAdditionalAudioClip1 = null;
	public AudioClip mAdditionalAudioClip2 = null;

	public BasicSoundInfo()
	{

	}

	/// <summary>
	/// 3개의 오디오 클립 중 하나를 선택
	/// </summary>
	public AudioClip GetClip()
	{
		if ((mAdditionalAudioClip1 != null) && (mAdditionalAudioClip2 != null))
		{
			// The upper bound of the integer Random.Range is excluded, so Range(0, 3) yields 0, 1
			// or 2 and each clip has a one-in-three chance.
			int i = UnityEngine.Random. Range (0, 3);
			if (i == 0)
			{
				return mAudioClip;
			}
			else if (i == 1)
			{
				return mAdditionalAudioClip1;
			}
			else
			{
				return mAdditionalAudioClip2;
			}
		}
		else
		{
			if ((mAdditionalAudioClip1 == null) && (mAdditionalAudioClip2 == null))
			{
				return mAudioClip;
			}

			// With exactly one alternative present, the main clip and that alternative each have a
			// one-in-two chance.
			int i = UnityEngine.Random. Range (0, 2);
			if (i == 0)
			{
				return mAudioClip;
			}
			else
			{
				if (mAdditionalAudioClip1 != null)
				{
					return mAdditionalAudioClip1;
				}
				else
				{
					return mAdditionalAudioClip2;
				}
			}
		}
	}

	/// <summary>
	/// 배경음인지 확인
	/// </summary>
	public bool IsBGM ()
	{
		if (mSoundData != null ) {
			// Only the exact, case-sensitive text "BGM" counts as background music, and a missing
			// table row counts as not BGM.
			return mSoundData.sound_type.Equals ("BGM");
		} else {
			return false;
		}
			
	}
}
