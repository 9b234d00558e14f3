/*
 * Lobs a shell in an arc to its target point. Init pitches it up 30 degrees, and each physics step
 * adds downward pitch in step with the ground distance covered. At a height of 0.5 or less it
 * dies, and KillRange takes one HP from each opposing tank or crystal found within range.
 */
using UnityEngine;

/// <summary>
/// 导航炮弹
/// </summary>
public class ShellNavigation : Shell
{
    private float mRotate;
    private float mBeginToTargetDistance; //炮弹从出生到目标点的距离
    void Awake()
    {
        mMaxHP = 1;
        if (mSide == Define.Side.player)
        {
            mName = "Shell_Navigation_Player";
        }
        else
        {
            mName = "Shell_Navigation";
            if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero)
            {
                mSpeed += 0.05f;
            }
        }
    }

    public override void Init(Vector3 position, Vector3 rotation, float direction, Color tailColor, Define.Side side)
    {
        base.Init(position, rotation, direction, tailColor, side);

        transform.Rotate(new Vector3(-30F, 0F, 0F));

        mRotate = 0f;

        // Measured on the ground plane only; FixedUpdate divides by it to get the share of the way
        // covered.
        float tempX = mshellTargetPosition.x - mshellBeginPosition.x;
        float tempZ = mshellTargetPosition.z - mshellBeginPosition.z;
        mBeginToTargetDistance = Mathf.Sqrt(tempX * tempX + tempZ * tempZ);
    }

    void FixedUpdate()
    {
        if (!mIsPause)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(0F, 0F, 0F);

            if (transform.position.y <= 0.5)
            {
                Dead();
                KillRange();
            }

            transform.position = transform.position + transform.forward * mSpeed;

            //计算剩余的距离，转向
            float tempX = mshellTargetPosition.x - transform.position.x;
            float tempZ = mshellTargetPosition.z - transform.position.z;
            float remainDistance = Mathf.Sqrt(tempX * tempX + tempZ * tempZ);

            // For example, a begin distance of 10 with 5 left gives ratio 0.5 and a net pitch of
            // 30 - 30 = 0, level at mid-flight; at the target the net pitch is 30 degrees down.
            float ratio = 1 - remainDistance / mBeginToTargetDistance;

            float realRotate = 60 * ratio;
            if (realRotate < 0)
            {
                realRotate = -realRotate;
            }
            // Only the change since the last step is applied, so the total pitch added equals
            // realRotate.
            transform.Rotate(new Vector3(realRotate - mRotate, 0F, 0F));
            mRotate = realRotate;
        }
    }

    /// <summary>
    /// 范围伤害判断
    /// </summary>
    public void KillRange()
    {
        // A range of zero or less falls back to 1 unit.
        if (mShellKillRange <= 0)
        {
            mShellKillRange = 1F;
        }

        Collider[] cols;

        cols = Physics.OverlapSphere(transform.localPosition, mShellKillRange);
        foreach (Collider col in cols)
        {
            Debug.Log(col.name);
            if (col.gameObject.GetComponent<TankAbstracts>() != null && col.gameObject.GetComponent<TankAbstracts>().mSide != mSide)
            {
                col.gameObject.GetComponent<TankAbstracts>().ReduceHP(1);
            }
            if (col.gameObject.GetComponentInParent<Crystal>() != null && col.gameObject.GetComponentInParent<Crystal>().mSide != mSide)
            {
                col.gameObject.GetComponentInParent<Crystal>().ReduceHP(1);
            }
        }
    }
}
