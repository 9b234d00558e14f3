using UnityEngine;

/// <summary>
/// The base the player defends; it explodes and is gone at no HP.
/// </summary>
public class Crystal : MonoBehaviour
{
	public Define.Side mSide = Define.Side.player;
	public int mHP = 10;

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
			Destroy(gameObject);
		}
	}

	public int GetHP()
	{
		return mHP;
	}
}
