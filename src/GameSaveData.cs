/*
 * Persists values in PlayerPrefs as JSON. Save serializes with Newtonsoft and writes to disk at
 * once, Load deserializes the stored string, and GetData and Exist return the raw string and
 * whether the key is set.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;

public class GameSaveData :Singleton<GameSaveData> {
    public void Save<T>(string name, T data)
    {
        string jsonStr = JsonConvert.SerializeObject(data);
		PlayerPrefs.SetString (name, jsonStr);
        PlayerPrefs.Save();
    }

    public T Load<T>(string name)
    {
		string jsonStr = PlayerPrefs.GetString (name);
		return JsonConvert.DeserializeObject<T> (jsonStr);
    }

    public string GetData(string name){
        return PlayerPrefs.GetString (name);
    }

    public bool Exist(string name){
        return PlayerPrefs.HasKey(name);
    }

}
