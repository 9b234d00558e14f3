using UnityEngine;

/// <summary>
/// The base the player defends; it explodes and is gone from the battle at no HP, and each battle
/// begins with it standing whole again.
/// </summary>
public class Crystal : MonoBehaviour
{
	public Define.Side mSide = Define.Side.player;
	public int mHP = 10;
	// The HP the level gives it, taken again at the start of each battle.
	int mFullHP;

	void Awake()
	{
		mFullHP = mHP;
	}

	public void Restore()
	{
		mHP = mFullHP;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Damage is ignored unless the game is playing.
	/// </summary>
	public void ReduceHP(int hpNum)
	{
		if (!CtrlGameController.gGameController.GetIsPlaying())
			return;

		mHP -= hpNum;
		if (mHP <= 0)
		{
			SelfDestroyParticle sdp = Singleton<WidgetPool>.Instance.GetPartical("Explosion");
			sdp.SetActive(true);
			sdp.Play();
			sdp.SetPosition(transform.position);
			gameObject.SetActive(false);
		}
	}

	public int GetHP()
	{
		return mHP;
	}
}
