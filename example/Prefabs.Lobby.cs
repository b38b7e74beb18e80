// The lobby's window prefabs (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterLobbyPrefabs()
	{
	}
}
