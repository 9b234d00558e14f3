using UnityEngine;

public class UserItem{
	public string _id;
	public string _picture;
	public string _name;

	public UserItem(){

	}

    public UserItem(string id, string name, string picture)
    {
		this._id = id;
		// Every "https" in the picture link is replaced with "http".
		this._picture = picture.Replace ("https", "http");
		this._name = name;

		Debug.Log ("UserItem construtor id = " + id + ", name = " + name + ", picture = " + picture);
	}

	public string ToString(){
		return "UserItem: id = " + _id + ", name = " + _name + ", pic = " + _picture;
	}

	/// <summary>
	/// _picture is replaced by the local file path, at once when the picture is cached, else once it
	/// is downloaded, so it may hold a URL or a path.
	/// </summary>
	public void FetchPicture(){
		if (!string.IsNullOrEmpty (_picture)) {
			string localCachedPath = Singleton<AssetDownloader>.Instance.GetCachedAssetFilePath (_picture);
			if (string.IsNullOrEmpty (localCachedPath)) {
				Singleton<AssetDownloader>.Instance.StartDownload (_picture, (localSavePath) => {
					Debug.Log ("FetchPicture _picture = " + _picture + ", localSavePath = " + localSavePath);
					_picture = localSavePath;
				});
			} else {
				_picture = localCachedPath;
			}
		}
	}

	public bool IsPictureCached(){
		bool isCached = false;
		Debug.Log ("UserItem IsPictureCached _picture = " + _picture);
		if (!string.IsNullOrEmpty (_picture)) {
			// Throws if _picture is not an absolute URI.
			System.Uri uri = new System.Uri (_picture);
			isCached = uri.IsFile && Singleton<Utility>.Instance.isFileExists (_picture);

			Debug.Log ("UserItem IsPictureCached uri.IsFile = " + uri.IsFile);
		}

		return isCached;
	}
}
