// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms), as
// GameServiceManager calls it: sign-in succeeds (unless a test sets Social.SignInFails),
// achievements and scores are written to StandIns.Record and their callbacks get true,
// and the leaderboard is recorded as shown.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine {
	public static class Social {
		// Test switch: true makes sign-in fail (default false: sign-in succeeds).
		public static bool SignInFails = false;

		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser {
			get {
				return user;
			}
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			StandIns.Record.Add("achievement: " + achievementID + " " + progress + "%");
			callback(true);
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			StandIns.Record.Add("score: " + score + " on " + board);
			if (callback != null) {
				callback(true);
			}
		}

		public static void ShowLeaderboardUI() {
			StandIns.Record.Add("leaderboard shown");
		}

		internal static void SignOut() {
			user.authenticated = false;
			StandIns.Record.Add("sign-in: signed out");
		}

		class LocalUser : ILocalUser {
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback) {
				authenticated = SignInFails == false;
				StandIns.Record.Add(authenticated ? "sign-in: succeeded" : "sign-in: failed");
				callback(authenticated);
			}
		}
	}
}
