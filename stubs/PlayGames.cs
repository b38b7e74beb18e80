// Stand-in for the Google Play Games plugin (GooglePlayGames), as GameServiceManager calls it.
// Sign-in itself goes through the Social stand-in (Social.cs), which answers as this platform.
namespace GooglePlayGames {
	public class PlayGamesPlatform {
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		// Nothing to do: Social already answers as Play Games here.
		public static void Activate() {
		}

		public void SignOut() {
			UnityEngine.Social.SignOut();
		}
	}
}

// GameServiceManager names these namespaces in using directives but uses none of their types;
// a namespace exists for another assembly only if it holds a type.
namespace GooglePlayGames.BasicApi {
	class NamespaceMarker {
	}
}

namespace GooglePlayGames.BasicApi.SavedGame {
	class NamespaceMarker {
	}
}
