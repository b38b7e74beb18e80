// Stand-in for Unity Ads (UnityEngine.Advertisements), as ADManager calls it: the rewarded video
// is always ready, showing it is written to StandIns.Record, and it finishes at once.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement {
		public static bool IsReady(string placementId) {
			return true;
		}

		public static void Show(string placementId, ShowOptions showOptions) {
			StandIns.Record.Add("ad: video shown: " + placementId);
			showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
