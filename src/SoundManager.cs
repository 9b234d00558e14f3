using UnityEngine;

/// <summary>
/// Plays the looping background music; it starts muted when the saved music setting is off.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
	public const string BGM_MENU = "bgm_menu";
	AudioSource audioSource;

	void Awake()
	{
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.mute = !Singleton<DataSetting>.Instance.GetSettingData().BGAudio;
	}

	/// <summary>
	/// Loops Resources/Sounds/name.
	/// </summary>
	public void PlayMusic(string name)
	{
		audioSource.clip = Resources.Load("Sounds/" + name) as AudioClip;
		audioSource.loop = true;
		audioSource.Play();
	}

	public void SetMute(bool isMute)
	{
		audioSource.mute = isMute;
	}
}
