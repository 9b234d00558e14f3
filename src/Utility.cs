using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class Utility : Singleton<Utility>
{
	/// <summary>
	/// Whole seconds since 1970-01-01 UTC.
	/// </summary>
	public int GetUnixTime()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// The local time of a GetUnixTime value.
	/// </summary>
	public DateTime UnixTimeStampToDateTime(int unixTimeStamp)
	{
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTimeStamp).ToLocalTime();
	}

	public bool IsSameDay(DateTime a, DateTime b)
	{
		return a.Date == b.Date;
	}

	/// <summary>
	/// From 0 to max - 1.
	/// </summary>
	public int GetRandomInt(int max)
	{
		return UnityEngine.Random.Range(0, max);
	}

	public bool isFileExists(string path)
	{
		return File.Exists(path);
	}

	/// <summary>
	/// Shows the image file at path as the image's sprite.
	/// </summary>
	public void SetTexture(Image img, string path)
	{
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(path));
		img.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
