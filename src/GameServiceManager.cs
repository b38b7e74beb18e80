/*
 * Wraps Google Play Games sign-in, achievements and the leaderboard behind Unity's Social API.
 * Platform flags are fixed fields here (Android on, iOS off), and every reporting call first
 * checks IsLogin.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GameServiceManager : EventSingleton<GameServiceManager> {

	bool isAndroid = true;
	public bool IsLogin{
		get{
			// True only when the Social user is authenticated and one platform flag is set.
			return Social.localUser.authenticated && ( IsAndroid ||IsIOS) ;
		}
	}

	public bool IsAndroid{
		get{
			return isAndroid;
		}
	}

	bool isIOS = false;
	public bool IsIOS{
		get{
			return isIOS;
		}
	}

	public override void OnDestroy ()
	{
		UnregisterGameEvent ();
		base.OnDestroy ();
	}

	public override void HandleGameEvent (GameEvent ge)
	{
		
	}

	void Awake(){			
		GameObject.DontDestroyOnLoad (this.gameObject);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
	}

	public void Login(System.Action<bool> callBack) {
		// With neither platform flag set, the call reports failure immediately without trying to
		// authenticate.
		if (IsAndroid == false && IsIOS == false) {
			if (callBack != null) {
				callBack (false);
			}
			return;
		}

		Social.localUser.Authenticate ((bool isSuccess) => {


			if(isSuccess){
				if(callBack != null){
					callBack(true);
				}
			}
			else{
				if(callBack != null){
					callBack(false);
				}
			}
		});

	}

	public void LogOut(){
		if (isAndroid) {
			PlayGamesPlatform.Instance.SignOut ();
		} else {

		}
	}

	#region 리더보드 & 업적 

	public void UnlockAchievement(string id){
		if (IsAndroid)
		{
			if (IsLogin) {
				// Reports full completion. On success, the achievement is also recorded locally;
				// when the player is not signed in, nothing happens.
				Social.ReportProgress (id, 100.0, (bool isSuccess) => 
					{
						if(isSuccess){
							DataManager.GetData.achievementInfo.SubmitAchievement(id);
						}
						else{
						}
					});
			} else {
			}
		} else if(IsIOS){
			
			if(IsLogin){
				Social.ReportProgress(id, 100.0, (bool isSuccess) => 
					{
						if(isSuccess){
							DataManager.GetData.achievementInfo.SubmitAchievement(id);
						}
						else {

						}
					});
			}
			else{
			}
		}
		else{
		}
	}

	public void UpdateLeaderBoardScore(int score){
		string id = string.Empty;
		// Uses the first achievement row in the LEADERBOARD group as the leaderboard, choosing its
		// Android or iOS code from the platform flags.
		TableContext_Data.Achievement_Node node = MonoSingleton<TableManager>.Instance.GetData().achievement_list.Find( item => {
			return item.ach_group == TableContext_Data.Achievement_Node.GroupType.LEADERBOARD ;
		});
		if (node != null) {
			if (IsAndroid) {
				id = node.android_code;
			} else if (IsIOS) {
				id = node.ios_code;
			}
		}

		// An empty id, from a missing row or no platform, skips reporting.
		if (!string.IsNullOrEmpty (id)) {
			Social.ReportScore (score, id, null);
		}

	}

	public void ShowLeaderBoardUI(System.Action fail_callBack){
		if (IsLogin) {
			Social.ShowLeaderboardUI ();
		} else {
			// Signs in on demand; fail_callBack runs only if that sign-in fails.
			Login (isSuccess => {
				if (isSuccess) {
					Social.ShowLeaderboardUI ();
				} else {
					if (fail_callBack != null) {
						fail_callBack ();
					}
				}
			});
		}
	}
	#endregion
}
