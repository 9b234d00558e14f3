/*
 * Moves a shell straight ahead each physics step and, once it reaches its target point, locks onto
 * the first opposing tank in line of sight. While locked, and for up to four seconds after each
 * enable, it keeps steering part of the way toward that object's current position. In this way it
 * follows a moving target.
 */
using UnityEngine;
using System.Collections;

public class ShellFollowing : Shell
{
    private float mVertical;
    private float mHorizontal;
    /// <summary>
    /// Set by GetTarget, which runs only once per flight, when the shell first gets within one unit
    /// of its target point.
    /// </summary>
    private bool mGetTarget;
    private bool mIsReady;
    /// <summary>
    /// The object itself is kept rather than a point, so the steering tracks where it is now.
    /// </summary>
    private GameObject mFireTarget;

    private bool mIsFollowing;

    void Awake()
    {
        mMaxHP = 1;
        if (mSide == Define.Side.player)
        {
            mName = "Shell_Following_Player";
        }
        else
        {
            mName = "Shell_Following";
            if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero)
            {
                mSpeed += 0.05f;
            }
        }
    }

    void OnEnable()
    {
        mGetTarget = false;
        mIsReady = false;
        mIsFollowing = true;
        // The shell follows for at most four seconds of each flight.
        StartCoroutine(GiveUpFollowing());
    }

    void FixedUpdate()
    {
        if(!mIsPause)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(0F, 0F, 0F);
            transform.position = transform.position + transform.forward * mSpeed;
            if (!mIsReady)
            {
                float tempX = mshellTargetPosition.x - transform.position.x;
                float tempZ = mshellTargetPosition.z - transform.position.z;
                if ((tempX * tempX + tempZ * tempZ) < 1F)
                {
                    mIsReady = true;
                    GetTarget();
                }
            }

            // A destroyed target compares equal to null in Unity, which ends the steering.
            if (mGetTarget && mIsFollowing && mFireTarget != null)
            {
                float z = mFireTarget.transform.position.z - transform.position.z;
                float x = mFireTarget.transform.position.x - transform.position.x;
                float spin = Mathf.Atan2(z, x) - 1.57F;
                // C# % keeps the sign and leaves a value in (-360, 360), and the checks below
                // bring it into [-180, 180]; for example mDirection 350 and a target heading of 10
                // give 340, wrapped to -20.
                float rotate = (mDirection - Mathf.Rad2Deg * spin) % 360F;
                if (rotate < -180F)
                {
                    rotate += 360F;
                }
                else if (rotate > 180F)
                {
                    rotate -= 360F;
                }
                // Turns 20% of the gap per step; with a gap of 100 degrees it turns 20, and
                // mDirection is set so that a gap of 80 remains.
                transform.Rotate(new Vector3(0f, 0.2f * rotate, 0f));
                mDirection = Mathf.Rad2Deg * spin + 0.8F * rotate;
            }
        }
    }

    /// <summary>
    /// 找目标
    /// </summary>
    public void GetTarget()
    {
        if (mIsReady && !mGetTarget)
        {
            // Same search as in ShellAutoTurn: a ray at height 0.8 for player shells and 1 for
            // enemy shells, and the first clear hit wins.
            Collider[] cols = Physics.OverlapSphere(transform.position, 100F);
            foreach (Collider roundCol in cols)
            {
                if (mSide == Define.Side.player && !mGetTarget && roundCol.tag.Equals("Enemy"))
                {
                    mVertical = roundCol.transform.position.z - transform.position.z;
                    mHorizontal = roundCol.transform.position.x - transform.position.x;
                    Ray ray = new Ray(new Vector3(transform.position.x, 0.8F, transform.position.z), new Vector3(mHorizontal, 0, mVertical));
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag.Equals("Enemy"))
                    {
                        mGetTarget = true;
                        mFireTarget = hit.collider.gameObject;
                        break;
                    }
                }

                if (mSide == Define.Side.enemy && !mGetTarget && roundCol.tag.Equals("Player"))
                {
                    mVertical = roundCol.transform.position.z - transform.position.z;
                    mHorizontal = roundCol.transform.position.x - transform.position.x;
                    Ray ray = new Ray(new Vector3(transform.position.x, 1F, transform.position.z), new Vector3(mHorizontal, 0, mVertical));
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.tag.Equals("Player"))
                    {
                        mGetTarget = true;
                        mFireTarget = hit.collider.gameObject;
                        break;
                    }
                }
            }
        }
    }

    IEnumerator GiveUpFollowing()
    {
        // Each enable starts a new timer; after four seconds the shell flies straight on its last
        // heading.
        yield return new WaitForSeconds(4f);
        mIsFollowing = false;
    }
}
