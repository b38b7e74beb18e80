using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameManager : EventSingleton<GameManager> {

	public ProjectType projectType;
	public bool isAssetBundle = false;
	public bool isCacheClear = false;
	public bool useLog_BUILD = false;
	bool isAssetBundleInit = false;
	public bool IsAssetBundleInit{
		get{
			return isAssetBundleInit;
		}
	}

	public ResolutionType currentResolution;

	void Awake(){
		Application.targetFrameRate = 60;
		GameObject.DontDestroyOnLoad (this.gameObject);

		MonoSingleton<ADManager> .Instance.Init_Admob ();
	}

	// Use this for initialization
	void Start () {
		if(SceneManager.GetActiveScene().name == "Title" ){
			CheckResolution ();
			DownloadAssetBundle ();
		}
	}


	private void OnApplicationPause(bool pause)
	{
#if UNITY_EDITOR
		return;
#endif
		if (DataManager.IsNull == false && pause) {
			DataManager.SetUserData ();
		} else {
		}
	}

	private void OnApplicationQuit()
	{
		#if UNITY_EDITOR
		return;
		#endif
		DataManager.SetUserData ();
	}

	public override void OnDestroy ()
	{
		UnregisterGameEvent ();
		base.OnDestroy ();
	}

	public override void HandleGameEvent (GameEvent ge)
	{
		
	}

	void CheckResolution(){
		if (UICamera.mainCamera.aspect < 0.47f) { //9:19.5
			currentResolution = ResolutionType.resolution_9v19_5;
		}
		else if (UICamera.mainCamera.aspect < 0.49f) { //9:18.5
			currentResolution = ResolutionType.resolution_9v18_5;
		}
		else if (UICamera.mainCamera.aspect <= 0.5f) {//9:18

			currentResolution = ResolutionType.resolution_9v18;
		}
		else if (UICamera.mainCamera.aspect < 0.57f) { //9:16
			currentResolution = ResolutionType.resolution_9v16;
		}
		else if (UICamera.mainCamera.aspect < 0.63f) {//10:16
			currentResolution = ResolutionType.resolution_10v16;
		}
		else if (UICamera.mainCamera.aspect <= 0.75f) {//3:4
			currentResolution = ResolutionType.resolution_3v4;
		}
		else {
			currentResolution = ResolutionType.resolution_9v16;
		}
	}

	void DownloadAssetBundle(){
		AssetBundleManager.OnCompleteAssetBundle += OnCompleteAssetBundle;
		MonoSingleton<AssetBundleManager>.Instance.StartDownload ();
	}

	void OnCompleteAssetBundle(bool isSuccess){
		AssetBundleManager.OnCompleteAssetBundle -= OnCompleteAssetBundle;

		isAssetBundleInit = isSuccess;
		if (isSuccess) {
			MonoSingleton<TableManager>.Instance.Init ();		
			EventSingleton<AudioManager> .Instance .Init ();		
			if (Application.isMobilePlatform) {
				MonoSingleton<PaymentManager>.Instance.InitializePurchasing();
			}
			EventSingleton<AnalyticsManager> .Instance.AppStart ();
			MonoSingleton<NotificationManager>.Instance.Init_LocalPush ();
			StartCoroutine (LoadMainScene ());
		} else {
		}
	}

	IEnumerator LoadMainScene(){
		AsyncOperation async = SceneManager.LoadSceneAsync ("Main");
		async.allowSceneActivation = false;
		while (async.isDone == false && async.progress < 0.9f) {
			yield return null;
		}
		async.allowSceneActivation = true;
		yield return async;
	}
}
