/*
 * Holds a serializable list of asset entries, each pairing a version number with an asset name and
 * a URI.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetFileListContext
{
	#region constructer

	public List<AssetFileInfo> datatable = new List<AssetFileInfo>();

	#endregion

	#region 참조형 객체

	public class AssetFileInfo
	{
		public uint version;
		public string assetname;
		public string uri;
	}

	#endregion
}
