using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Keeps each downloaded URL as a file in persistentDataPath named by the MD5 of the URL.
/// </summary>
public class AssetDownloader : Singleton<AssetDownloader>
{
	/// <summary>
	/// The local file kept for url, or "" when there is none.
	/// </summary>
	public string GetCachedAssetFilePath(string url)
	{
		string path = GetAssetFilePath(url);
		return File.Exists(path) ? path : "";
	}

	/// <summary>
	/// Fetches url, keeps its bytes and calls back with the local path; on an error it only logs.
	/// </summary>
	public void StartDownload(string url, Callback<string> cb)
	{
		StartCoroutine(DoDownload(url, cb));
	}

	IEnumerator DoDownload(string url, Callback<string> cb)
	{
		WWW www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("AssetDownloader " + url + " error: " + www.error);
			yield break;
		}

		string path = GetAssetFilePath(url);
		File.WriteAllBytes(path, www.bytes);
		if (cb != null)
		{
			cb(path);
		}
	}

	string GetAssetFilePath(string url)
	{
		StringBuilder sb = new StringBuilder();
		using (MD5 md5 = MD5.Create())
		{
			foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(url)))
			{
				sb.Append(b.ToString("x2"));
			}
		}
		return Path.Combine(Application.persistentDataPath, sb.ToString());
	}
}
