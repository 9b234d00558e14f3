/*
 * Moves a shell straight ahead by mSpeed each physics step. Once it is within one unit of its
 * target point, it looks for an opposing tank in line of sight. The first sighted tank's hit point
 * becomes a turn angle, and DoRotate applies that turn after a short delay. GetTank stops
 * searching after a lock and the hit point is cleared once used, so each flight turns at most once
 * until OnEnable resets the state.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 探路炮弹
/// </summary>
public class ShellAutoTurn : Shell
{
    /// <summary>
    /// Offsets from the shell to the collider being checked, used as the horizontal ray direction.
    /// </summary>
    private float mVertical;
    private float mHorizontal;

    /// <summary>
    /// Hit point of the locked tank; both zero means there is nothing to turn toward.
    /// </summary>
    private float mTankX;
    private float mTankZ;

    private bool mGetTank = false;//是否获取到坦克
    private bool mIsReady;
    /// <summary>
    /// Turn in degrees about the y axis, despite the name.
    /// </summary>
    private float mRotateRad = 0F;
    private float mBeginSpeed;

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        mMaxHP = 1;
        if (mSide == Define.Side.player)
        {
            mName = "Shell_AutoTurn_Player";
        }
        else
        {
            mName = "Shell_AutoTurn";
            if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero)
            {
                mSpeed += 0.05f;
            }
        }
        // Taken after the hero-mode bonus, so OnEnable also undoes the tripling done by DoRotate.
        mBeginSpeed = mSpeed;
    }

    /// <summary>
    /// A pooled shell is switched on for each flight, which starts afresh.
    /// </summary>
    void OnEnable()
    {
        mTankX = 0F;
        mTankZ = 0F;
        mGetTank = false;
        mIsReady = false;
        mRotateRad = 0F;
        mSpeed = mBeginSpeed;
    }

    void FixedUpdate()
    {
        if (!mIsPause)
        {
            // Velocity is zeroed so that only the manual step below moves the shell.
            GetComponent<Rigidbody>().velocity = new Vector3(0F, 0F, 0F);
            transform.position = transform.position + transform.forward * mSpeed;
            if (!mIsReady)
            {
                float tempX = mshellTargetPosition.x - transform.position.x;
                float tempZ = mshellTargetPosition.z - transform.position.z;
                // A squared distance below 1 means closer than one unit on the ground plane; from
                // then on searching is allowed.
                if ((tempX * tempX + tempZ * tempZ) < 1F)
                {
                    mIsReady = true;
                }
            }

            GetTank();
            if (mTankX == 0F && mTankZ == 0F)
            {
                return;
            }

            float z = mTankZ - transform.position.z;
            float x = mTankX - transform.position.x;
            // Target heading measured from +z in radians; with mDirection 0 and a target along +x,
            // Atan2 gives 0, spin is -1.57 and the turn is about +90 degrees, toward +x.
            float spin = Mathf.Atan2(z, x) - 1.57F;
            mRotateRad = mDirection - Mathf.Rad2Deg * spin;
            mTankX = 0F;
            mTankZ = 0F;
            StartCoroutine(DoRotate());
        }
    }

    /// <summary>
    /// 获取目标方向
    /// </summary>
    public void GetTank()
    {
        if (mIsReady && !mGetTank)
        {
            Collider[] cols;

            // Candidates lie within 100 units; a ray at shell height must hit the opposing tag
            // first, so a tank with another collider in the way is skipped.
            cols = Physics.OverlapSphere(transform.position, 100F);
            foreach (Collider roundCol in cols)
            {
                if (mSide == Define.Side.player && !mGetTank && roundCol.tag.Equals("Enemy"))
                {
                    mVertical = roundCol.transform.position.z - transform.position.z;
                    mHorizontal = roundCol.transform.position.x - transform.position.x;
                    Ray ray = new Ray(new Vector3(transform.position.x, 0.8F, transform.position.z), new Vector3(mHorizontal, 0, mVertical));
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag.Equals("Enemy"))
                    {
                        mTankX = hit.point.x;
                        mTankZ = hit.point.z;
                        mGetTank = true;
                        break;
                    }
                }

                if (mSide == Define.Side.enemy && !mGetTank && roundCol.tag.Equals("Player"))
                {
                    mVertical = roundCol.transform.position.z - transform.position.z;
                    mHorizontal = roundCol.transform.position.x - transform.position.x;
                    Ray ray = new Ray(new Vector3(transform.position.x, 1F, transform.position.z), new Vector3(mHorizontal, 0, mVertical));
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag.Equals("Player"))
                    {
                        mTankX = hit.point.x;
                        mTankZ = hit.point.z;
                        mGetTank = true;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// After 0.1 s the shell turns by the offset and triples its speed, once per flight.
    /// </summary>
    IEnumerator DoRotate()
    {
        yield return new WaitForSeconds(0.1f);
        transform.Rotate(new Vector3(0F, mRotateRad, 0F));
        mSpeed = 3 * mSpeed;
    }
}
