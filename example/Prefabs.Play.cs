// The play prefabs: footholds, the character, homing coins and the in-game windows (see Scenes.cs).
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPlayPrefabs()
	{
	}
}
