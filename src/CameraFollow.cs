using UnityEngine;

/// <summary>
/// On the battle camera: keeps the offset it had from the player's tank when it first saw one,
/// and shakes for a moment after SetIsShake.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	static CameraFollow gCameraFollow;
	const float shakeSeconds = 0.3f;
	const float shakeRange = 0.2f;

	Transform mTarget;
	Vector3 mOffset;
	bool mIsOffsetSet;
	Vector3 mFollowPosition;
	float mShakeTime;

	void Awake()
	{
		gCameraFollow = this;
		mFollowPosition = transform.position;
	}

	public static void SetIsShake()
	{
		if (gCameraFollow != null)
		{
			gCameraFollow.mShakeTime = shakeSeconds;
		}
	}

	void LateUpdate()
	{
		if (mTarget == null)
		{
			MyTank tank = FindObjectOfType<MyTank>();
			if (tank != null)
			{
				mTarget = tank.transform;
				if (!mIsOffsetSet)
				{
					mOffset = transform.position - mTarget.position;
					mIsOffsetSet = true;
				}
			}
		}
		if (mTarget != null)
		{
			mFollowPosition = mTarget.position + mOffset;
		}

		Vector3 position = mFollowPosition;
		if (mShakeTime > 0)
		{
			mShakeTime -= Time.deltaTime;
			position += new Vector3(Random.Range(-shakeRange, shakeRange), 0, Random.Range(-shakeRange, shakeRange));
		}
		transform.position = position;
	}
}
