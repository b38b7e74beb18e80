// Stand-in for the Unity engine's UnityWebRequest and AssetBundle: a real HTTP GET, and bundles
// in this stand-in's own format: a JSON object from each asset's name to its text (TextAssets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset;
	}

	public class AssetBundle : Object
	{
		private readonly Dictionary<string, string> assets;

		private AssetBundle(Dictionary<string, string> assets) { this.assets = assets; }

		public static AssetBundle FromText(string text)
		{
			Dictionary<string, string> assets = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
			return assets == null ? null : new AssetBundle(assets);
		}

		public string[] GetAllAssetNames() { return assets.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

		// An asset is found by its name or by the file name inside its path, case ignored.
		public AssetBundleRequest LoadAssetAsync(string name)
		{
			string key = assets.Keys.FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase))
				?? assets.Keys.FirstOrDefault(k => k.ToLowerInvariant().Contains(name.ToLowerInvariant()));
			TextAsset asset = key == null ? null : new TextAsset(assets[key]) { name = name };
			return new AssetBundleRequest { asset = asset, isDone = true, progress = 1f };
		}
	}
}

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		public byte[] data;
		public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
	}

	public class DownloadHandlerAssetBundle : DownloadHandler
	{
		public AssetBundle assetBundle { get { return data == null ? null : AssetBundle.FromText(text); } }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest;
	}

	public class UnityWebRequest : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url;
		public DownloadHandler downloadHandler;
		public bool isNetworkError;
		public bool isHttpError;
		public long responseCode;
		public string error;

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandler() }; }

		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc)
		{
			return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAssetBundle() };
		}

		// The GET is made at once; the operation is already done when the coroutine yields it.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			try {
				using (HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult()) {
					responseCode = (long)response.StatusCode;
					isHttpError = !response.IsSuccessStatusCode;
					// As in Unity: an error status is no network error, and its body is kept (a bundle has none).
					if (!isHttpError || !(downloadHandler is DownloadHandlerAssetBundle)) { downloadHandler.data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult(); }
				}
			} catch (Exception e) {
				isNetworkError = true;
				error = e.Message;
			}
			StandIns.Record.Add("web request: " + url + (isNetworkError || isHttpError ? " failed" : " ok"));
			return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true, progress = 1f };
		}

		public void Dispose() { }
	}
}
