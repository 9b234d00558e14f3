/*
 * Runs an enemy tank's AI on top of inherited movement, firing and pause state. Each physics step,
 * AIMove converts the direction code mAIDirection into a Move call and scans a 100-unit sphere for
 * the player tank and the crystal to pick mTarget. AIFire then aims the turret at that target and
 * starts WaitForFire coroutines that call Fire after a distance-based delay. Separately, a
 * one-second AlMoveDelay loop calls AIEnemyAndEnemyDistance to steer away from nearby stones and
 * enemy tanks. It then picks a random mAIDirection biased by mAIMoveDirection, so AIMove and the
 * loop share these two fields.
 */
using UnityEngine;
using System.Collections;

public class EnemyTank : TankAbstracts {

    //Tank
    protected float mTankVertical;
    protected float mTankHorizontal;
    //Tank Turret
    protected float mTurretVertical;
    protected float mTurretHorizontal;

    //AI
    protected int mAIDirection;
    /// <summary>
    /// Quadrant code, one of 0, 1, 2, -1 or -2. AIMove sets it toward the target and
    /// AIEnemyAndEnemyDistance may override it before AlMoveDelay turns it into a random
    /// mAIDirection.
    /// </summary>
    protected int mAIMoveDirection;
    protected float mAIMoveSphere;
    protected float mAIEnemyAndEnemySphere;
    /// <summary>
    /// Candidate quadrant codes. AIEnemyAndEnemyDistance removes blocked ones and refills all four
    /// at the end of each call.
    /// </summary>
    protected ArrayList enemyGoDirection;

    private GameObject mTarget;
    private float mToTargetDistance;
    /// <summary>
    /// Whether the last AIFire found a shot; it is read again when a WaitForFire finishes.
    /// </summary>
    private bool mFire;
    /// <summary>
    /// True while a volley is pending, so AIFire starts no more WaitForFire coroutines until a
    /// pending one completes.
    /// </summary>
    private bool mIsWaitForFire;

    /// <summary>
    /// Last found player tank and crystal, with their flat x-z distances. They are never set back
    /// to null here, so an object found once stays remembered after it leaves the sphere.
    /// </summary>
    private GameObject mTargetPlayer;
    private GameObject mTargetCrystal;
    private float mToPlayerDistance;
    private float mToCrystalDistance;

    //Function
    void Awake()
    {
        this.mSide = Define.Side.enemy;
    }

    void Start()
    {
        // Target-scan radius and the smaller obstacle-avoidance radius.
        this.mAIMoveSphere = 100.0f;
        this.mAIEnemyAndEnemySphere = 5.0f;
        enemyGoDirection = new ArrayList();
        enemyGoDirection.Add(1);
        enemyGoDirection.Add(2);
        enemyGoDirection.Add(-1);
        enemyGoDirection.Add(-2);
        // Started by name, so StopCoroutine with the same string can end the loop.
        StartCoroutine("AlMoveDelay");
    }

    void FixedUpdate()
    {    
        if (mIsPause == false)
        {
            // Velocity is zeroed each physics step before the AI runs, so velocity from collisions
            // or earlier steps does not carry over.
            this.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            this.AIMove();
            this.AIFire();
        }
    }

    //move component
    public void AIMove(){
        if (this.mAIDirection == 0) {
            this.mTankVertical = 0.0f;
            this.mTankHorizontal = 0.0f;
        } else if (this.mAIDirection == 1) {
            this.mTankVertical = 1.0f;
            this.mTankHorizontal = 0.0f;
        } else if (this.mAIDirection == 2) {
            this.mTankVertical = 0.707f;
            this.mTankHorizontal = 0.707f;
        } else if (this.mAIDirection == 3) {
            this.mTankVertical = 0.0f;
            this.mTankHorizontal = 1.0f;
        } else if (this.mAIDirection == 4) {
            this.mTankVertical = -0.707f;
            this.mTankHorizontal = 0.707f;
        } else if (this.mAIDirection == -1) {
            this.mTankVertical = -1.0f;
            this.mTankHorizontal = 0.0f;
        } else if (this.mAIDirection == -2) {
            this.mTankVertical = -0.707f;
            this.mTankHorizontal = -0.707f;
        } else if (this.mAIDirection == -3) {
            this.mTankVertical = 0.0f;
            this.mTankHorizontal = -1.0f;
        } else if (this.mAIDirection == -4) {
            this.mTankVertical = 0.707f;
            this.mTankHorizontal = -0.707f;       
        }
        // For codes outside -4 to 4, no branch matches and the inputs from the previous step are
        // reused.
        Move(this.mTankVertical, this.mTankHorizontal);

        // Every collider in range is tested, and for each kind the last matching collider wins.
        // Distances ignore height because y is set to 0 on both points.
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, this.mAIMoveSphere);
        int i = 0;
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].gameObject.GetComponentInParent<MyTank>() != null)
            {
				Vector3 transformPostion = new Vector3 (this.transform.position.x, 0, this.transform.position.z);  
				Vector3 findPosition = new Vector3 (hitColliders[i].transform.position.x, 0, hitColliders[i].transform.position.z);  
                mTargetPlayer = hitColliders[i].gameObject;
                mToPlayerDistance = Vector3.Distance(transformPostion,  findPosition);
            }
            if (hitColliders[i].gameObject.GetComponentInParent<Crystal>() != null)
            {
				Vector3 transformPostion = new Vector3 (this.transform.position.x, 0, this.transform.position.z);  
				Vector3 findPosition = new Vector3 (hitColliders[i].transform.position.x, 0, hitColliders[i].transform.position.z);
                mTargetCrystal = hitColliders[i].gameObject;
                mToCrystalDistance = Vector3.Distance(transformPostion, findPosition);
            }
            i++;
        }

        // With both found, the nearer one wins and a tie goes to the crystal. With only one ever
        // found, the other distance is still 0: only a crystal at 20 gives 0 < 20 and picks the
        // crystal, and only a player at 20 takes the else branch and picks the player. With
        // neither found, mTarget becomes null.
        if (mToPlayerDistance < mToCrystalDistance)
        {
            if (mTargetPlayer != null && mTargetCrystal != null)
            {
                this.mTarget = mTargetPlayer;
                this.mToTargetDistance = mToPlayerDistance;
            }
            else 
            {
                this.mTarget = mTargetCrystal;
                this.mToTargetDistance = mToCrystalDistance;
            }
        }
        else
        {
            if (mTargetPlayer != null && mTargetCrystal != null)
            {
                this.mTarget = mTargetCrystal;
                this.mToTargetDistance = mToCrystalDistance;
            }
            else
            {
                this.mTarget = mTargetPlayer;
                this.mToTargetDistance = mToPlayerDistance;
            }
        }

        if (mTarget == null)
        {
            return;
        }

        //go to target
        if (mTarget.transform.position.z < this.transform.position.z)
        {
            if (mTarget.transform.position.x > this.transform.position.x)
            {
                mAIMoveDirection = 1;
            }
        }
        if (mTarget.transform.position.z < this.transform.position.z)
        {
            if (mTarget.transform.position.x < this.transform.position.x)
            {
                mAIMoveDirection = 2;
            }
        }
        if (mTarget.transform.position.z > this.transform.position.z)
        {
            if (mTarget.transform.position.x < this.transform.position.x)
            {
                mAIMoveDirection = -1;
            }
        }
        if (mTarget.transform.position.z > this.transform.position.z)
        {
            if (mTarget.transform.position.x > this.transform.position.x)
            {
                mAIMoveDirection = -2;
            }
        }
    }

    public void AIFire()
    {
        if (mTarget == null)
        {
            return;
        }

        //turret turn
        this.mTurretVertical = mTarget.transform.position.z - this.transform.position.z;
        this.mTurretHorizontal = mTarget.transform.position.x - this.transform.position.x;
        this.TurretMove (this.mTurretVertical, this.mTurretHorizontal);

        //whether fire
        if (GetShellName().Equals("Shell_Navigation"))
        {
            mfireTargetPosition = mTarget.transform.position;
            mFire = true;
            if (!mIsWaitForFire)
            {
                StartCoroutine(WaitForFire());
                mIsWaitForFire = true;
            }
        }
        else
        {
            mfireTargetPosition = mTarget.transform.position;
            Ray ray = new Ray(new Vector3(this.transform.position.x, this.transform.position.y + 1.0f, this.transform.position.z), new Vector3(this.mTurretHorizontal, 0.0f, this.mTurretVertical));
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // The hit collider's object must be the exact object stored as mTarget; any other
                // hit sets mFire false. A ray that hits nothing leaves mFire as it was.
                if (hit.collider.gameObject == mTarget)
                {
                    mFire = true;
                    if(!mIsWaitForFire)
                    {
                        StartCoroutine(WaitForFire());
                        // The triple shell starts three shots, at the aim and turned -5 and +5
                        // degrees from it when they fire; the turret stays at its angle.
                        if (GetShellName().Equals("Shell_Triple"))
                        {
                            StartCoroutine(WaitForFire(-5f));
                            StartCoroutine(WaitForFire(5f));
						}
                        mIsWaitForFire = true;
                    }
                }else
                {
                    mFire = false;
                }
            }
        }
    }

    IEnumerator WaitForFire(float turn = 0f)
    {
        // The delay is distance / 15, raised to 1.5 when 1.5 or less and set to 3.0 when 2.0 or
        // more. For example, 10 units gives 1.5, 27 gives 1.8, 45 gives 3.0, and Shell_Navigation
        // adds 1.
        mShellReloadDelay = mToTargetDistance / 15.0f;
        if (mShellReloadDelay <= 1.5f)
        {
            mShellReloadDelay = 1.5f;
        }
        else if (mShellReloadDelay >= 2.0f)
        {
            mShellReloadDelay = 3.0f;
        }

        if (GetShellName().Equals("Shell_Navigation"))
        {
            mShellReloadDelay = mShellReloadDelay + 1.0f;
        }
        // Outside normal mode only 10% of the delay is waited, and the stored delay is then scaled
        // by 0.666 (plus 0.5 in hero mode) after the wait.
        if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode != Define.Mode.normal)
        {
			// For example, a delay of 1.8 waits 0.18 s and leaves 1.2 stored, or 1.7 in hero mode.
			yield return new WaitForSeconds (mShellReloadDelay * 0.1f);
			mShellReloadDelay = 0.666f * mShellReloadDelay;
            if(Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero){
                mShellReloadDelay += 0.5f;
            }
        }
        else
        {
			// Normal mode waits half the delay, so 1.8 becomes 0.9 s.
			yield return new WaitForSeconds (mShellReloadDelay * 0.5f);
		}

        // Cleared before the fire checks, so AIFire can queue the next volley even when this shot
        // is skipped.
        mIsWaitForFire = false;

        // mFire is read after the wait, so a target that lost line of sight meanwhile cancels the
        // shot, as do pause and the game controller not playing.
        bool isPlaying = CtrlGameController.gGameController.GetIsPlaying ();
        if (mIsPause == false && isPlaying == true && mFire == true)
        {
            mTurretDirection += turn;
            Fire();
            mTurretDirection -= turn;
        }
    }

    /// <summary>
    /// Looks within 5 units for colliders tagged Stones or belonging to an EnemyTank. Each is
    /// marked as blocking the quadrant it lies in, using the same codes as AIMove's target test.
    /// </summary>
    public void AIEnemyAndEnemyDistance()
    {
        Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, this.mAIEnemyAndEnemySphere);
        int i = 0;
        int enemyGoDirect = 0;
        ArrayList blockedDirect = new ArrayList();
        while (i < hitColliders.Length)
        {
            if (hitColliders[i].gameObject.tag == "Stones" || hitColliders[i].gameObject.GetComponentInParent<EnemyTank>() != null )
            {
                if (hitColliders[i].transform.localPosition.z < this.transform.position.z)
                {
                    if (hitColliders[i].transform.localPosition.x > this.transform.position.x)
                    {
                        enemyGoDirect = 1;
                        blockedDirect.Add(enemyGoDirect);
                    }
                }
                if (hitColliders[i].transform.localPosition.z < this.transform.position.z)
                {
                    if (hitColliders[i].transform.localPosition.x < this.transform.position.x)
                    {
                        enemyGoDirect = 2;
                        blockedDirect.Add(enemyGoDirect);
                    }
                }
                if (hitColliders[i].transform.localPosition.z > this.transform.position.z)
                {
                    if (hitColliders[i].transform.localPosition.x < this.transform.position.x)
                    {
                        enemyGoDirect = -1;
                        blockedDirect.Add(enemyGoDirect);
                    }
                }
                if (hitColliders[i].transform.localPosition.z > this.transform.position.z)
                {
                    if (hitColliders[i].transform.localPosition.x > this.transform.position.x)
                    {
                        enemyGoDirect = -2;
                        blockedDirect.Add(enemyGoDirect);
                    }
                }
            }           
            i++;
        }
        // ArrayList.Remove drops the one boxed int equal to each blocked code.
        if (blockedDirect.Contains(1))
        {
            enemyGoDirection.Remove(1);
        }
        if (blockedDirect.Contains(2))
        {
            enemyGoDirection.Remove(2);
        }
        if (blockedDirect.Contains(-1))
        {
            enemyGoDirection.Remove(-1);
        }
        if (blockedDirect.Contains(-2))
        {
            enemyGoDirection.Remove(-2);
        }

		// With no code left the tank stops (0), and with one to three left one is chosen at
		// random, index 0 to count-1. With all four free, mAIMoveDirection keeps AIMove's quadrant
		// toward the target. For example, blocking 1 and -2 leaves 2 and -1 to choose from.
		int enemySafeDirectionCount = enemyGoDirection.Count;
        if (enemySafeDirectionCount <= 0)
        {
			mAIMoveDirection = 0;
        }else if(enemySafeDirectionCount > 0 && enemySafeDirectionCount < 4)
        {
			int safeDirectionIndex = UnityEngine.Random.Range(0, enemySafeDirectionCount);
            mAIMoveDirection = (int)enemyGoDirection[safeDirectionIndex];
        }

        blockedDirect.Clear();
        // Refilled so each call starts with all four quadrants free.
        enemyGoDirection.Clear();
        enemyGoDirection.Add(1);
        enemyGoDirection.Add(2);
        enemyGoDirection.Add(-1);
        enemyGoDirection.Add(-2);
    }

    /// <summary>
    /// Runs once a second. Integer Random.Range excludes its max, so codes 1 and -2 pick from -1 to
    /// 4 and codes 2 and -1 pick from -4 to 1. Both ranges include 0, which makes AIMove stop the
    /// tank for that second.
    /// </summary>
    protected IEnumerator AlMoveDelay()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            this.AIEnemyAndEnemyDistance();
            if (mAIMoveDirection == 0)
            {
                this.mAIDirection = 0;
            }
            if (mAIMoveDirection == 1)
            {
                this.mAIDirection = UnityEngine.Random.Range(-1, 5);
            }
            if (mAIMoveDirection == 2)
            {
                this.mAIDirection = UnityEngine.Random.Range(-4, 2);
            }
            if (mAIMoveDirection == -1)
            {
                this.mAIDirection = UnityEngine.Random.Range(-4, 2);
            }
            if (mAIMoveDirection == -2)
            {
                this.mAIDirection = UnityEngine.Random.Range(-1, 5);
            }
        }        
    }
}
