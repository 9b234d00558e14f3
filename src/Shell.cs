/*
 * A projectile that moves a fixed step along its forward axis on each physics tick and bounces off
 * "Stones" objects until its hit points run out. It damages tanks and crystals of the other side,
 * and it ignores collisions with other shells and with objects on its own side. Init resets HP,
 * position and heading before each shot. Death spawns a pooled particle and hands the shell back
 * to the WidgetPool. Pausing stores the current position and reapplies it every frame.
 */
using UnityEngine;

public class Shell : MonoBehaviour
{
    public Define.Side mSide;
    public float mSpeed;
    protected int mHP;
    protected int mMaxHP;
    public float mShellKillRange = 1;
    protected string mName;
	protected bool mIsPause;
	protected Vector3 mshellBeginPosition;
	protected Vector3 mshellTargetPosition;
	protected float mDirection;
	protected TrailRenderer mShellTrail;
	protected Vector3 mVelocity;
	/// <summary>
	/// Vector3.one is the marker for "no frozen position". Update only pins the shell while this
	/// holds another value.
	/// </summary>
	protected Vector3 mPauseposition = Vector3.one;

    public static Shell Create(string shellName)
    {
        GameObject gameObject = (GameObject)Instantiate(Resources.Load("Prefabs/" + shellName));
        return gameObject.GetComponentInParent<Shell>();
    }

    void Awake()
    {
        // With two hit points, a shell bounces off the first wall it hits and dies on the second.
        mMaxHP = 2;
        if (mSide == Define.Side.enemy)
        {
            mName = "Shell_Normal";
            // In hero mode, enemy shells move an extra 0.05 units per physics step.
            if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero)
                mSpeed += 0.05f;

        }
        else
            mName = "Shell_Normal_Player";
    }

    void Update()
    {
        if (mPauseposition != Vector3.one)
            transform.position = mPauseposition;
    }

    void FixedUpdate()
    {
        if (!mIsPause)
        {
            // Physics velocity is cleared each step so collisions do not push the shell. The
            // transform is moved directly, by mSpeed units per FixedUpdate. For example, 0.2 at
            // the default 50 steps per second gives 10 units per second.
            gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            transform.position += transform.forward * mSpeed;
        }
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public virtual void Init(Vector3 position, Vector3 rotation, float direction, Color tailColor, Define.Side side)
    {
        // The trail is cleared so a reused shell does not draw a streak from where it last was.
        GetComponentInChildren<TrailRenderer>().Clear();

        mHP = mMaxHP;

        mshellBeginPosition = position;
        transform.position = position;
        // Rotation is reset before the new Euler angles are applied, so headings from earlier uses
        // do not add up.
        transform.rotation = Quaternion.identity;
        transform.Rotate(rotation);
        mVelocity = transform.forward;

        mDirection = direction;
        mSide = side;

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Stones")
        {
            // Shells whose name contains "Shell_Navigation" pass through walls instead of
            // bouncing.
            if (!mName.Contains("Shell_Navigation"))
                OnHitWall(collision);
            else
            {
                Physics.IgnoreCollision(collision.collider, gameObject.GetComponent<Collider>());
            }
        }

        Shell shell = collision.gameObject.GetComponent<Shell>();
        if (shell != null)
        {
            Physics.IgnoreCollision(collision.collider, gameObject.GetComponent<Collider>());
        }

		TankAbstracts tank = collision.gameObject.GetComponent<TankAbstracts>();
		if (tank != null && tank.mSide != mSide) 
		{
            // Navigation shells deal 2 damage, and others deal 1. Either kind dies on the hit.
            if (!mName.Contains("Shell_Navigation"))
                tank.ReduceHP(1);
            else
            {
                tank.ReduceHP(2);
            }
            Dead ();
		}
        else if(tank != null && tank.mSide == mSide)
        {
            Physics.IgnoreCollision(collision.collider, gameObject.GetComponent<Collider>());
        }

        // A parent lookup, so a collider on any child of a crystal counts as a hit.
        Crystal crystal = collision.gameObject.GetComponentInParent<Crystal>();
        if (crystal != null && crystal.mSide != mSide)
        {
            if (!mName.Contains("Shell_Navigation"))
                crystal.ReduceHP(1);
            else
            {
                crystal.ReduceHP(2);
            }
            Dead();
        }
        else if (crystal != null && crystal.mSide == mSide)
        {
            Physics.IgnoreCollision(collision.collider, gameObject.GetComponent<Collider>());
        }
    }

    protected virtual void OnHitWall(Collision collision)
    {
        // Trace: starting at 2, the first wall hit leaves 1 and reflects the heading, and the
        // second leaves 0 and calls Dead.
        mHP--;
        if (mHP > 0)
        {
            ContactPoint contact = collision.contacts[0];
            Vector3 v = Vector3.zero;
            Vector3 vLine = transform.TransformDirection(Vector3.forward);
            v = Vector3.Reflect(vLine, contact.normal);
            // Forward is mirrored about the contact normal, and the shell is then turned so world
            // forward points along the reflected direction.
            transform.rotation = Quaternion.FromToRotation(Vector3.forward, v);
        }
        else if (mHP == 0)
        {
            Dead();
        }
    }

    public void Dead()
    {
        // HP is zeroed so a later OnHitWall decrements below zero and takes neither branch.
        mHP = 0;
        OnDead();
    }

    protected virtual void OnDead()
    {
        SelfDestroyParticle selfDestroyParticle;
        // Navigation shells show an "Explosion" particle, and others show "Hit".
        if (mName.Contains("Shell_Navigation"))
            selfDestroyParticle = Singleton<WidgetPool>.Instance.GetPartical("Explosion");
        else
        {
            selfDestroyParticle = Singleton<WidgetPool>.Instance.GetPartical("Hit");
        }
        selfDestroyParticle.SetActive(true);
        selfDestroyParticle.Play();
        selfDestroyParticle.SetPosition(transform.position);
        Singleton<WidgetPool>.Instance.RecycleShell(this);

    }

    public void OnPause()
    {
        mIsPause = true;
        // Captured so Update keeps the shell at this spot until OnResume.
        mPauseposition = transform.position;
    }

    public void OnResume()
    {
        mIsPause = false;
        mPauseposition = Vector3.one;
    }

    public void SetFireTargetPosition(Vector3 fireTargetPosition)
    {
        mshellTargetPosition = fireTargetPosition;
    }

    public string GetShellName()
    {
        return mName;
    }
}
