/*
 * Base MonoBehaviour for a tank. It turns two-axis input into hull and turret rotation and
 * movement, and keeps a queue of pooled shells that Fire drains and a delayed coroutine refills
 * one shot at a time. It tracks HP with a scaled bar and, on death, spawns an explosion, adds
 * score for enemy tanks and destroys the object. Init needs mHP and mShellName set before it runs.
 * Pausing freezes the tank by rewriting its position every frame in Update.
 */
using UnityEngine;

public class TankAbstracts : MonoBehaviour
{
    AudioSource[] audioSources;
    public Animation aniTankFire;
    public Transform transTankMuzzle;
    public Transform transTankHPBar;
    public Transform transHP;
    public Transform transTankTurret;
    /// <summary>
    /// Vector3.one is the "not paused" marker: Update pins the tank only while this holds some
    /// other value.
    /// </summary>
    protected Vector3 mPauseposition = Vector3.one;
    protected bool mIsPause;
    protected int mHP;
    protected int mTotalHP;
    protected string mName;
    protected float mTankDirection;
    protected float mTurretDirection;
    protected float mTouchDirection;
    public float mSpeed;
    protected float mStopTankDirection;
    protected Vector3 mfireTargetPosition;
    public float mShellReloadDelay = 1f;
    protected string mShellName;
    protected System.Collections.Generic.List<Shell> mShellsLoaded;
    protected int mMaxShellNum;
    public Define.Side mSide;
    public Color mColor;
    protected int mTankScoresValue;
    /// <summary>
    /// 加载prefab并返回其上的指定组件
    /// </summary>
    public static T Create<T>(string prefabName)
    {
        // Loads the prefab from Resources under "Prefabs/", then searches the new instance and its
        // parents for T.
        GameObject go = Instantiate(Resources.Load("Prefabs/" + prefabName)) as GameObject;
        return go.GetComponentInParent<T>();
    }
    void Awake()
    {
    }
    public virtual void Init()
    {
        // mHP must already hold full health, because it becomes the bar's denominator and the base
        // for the score.
        mTotalHP = mHP;
        SetScoresValue();
        SetHPSlider();
        // Player tanks carry 9 shells with any name containing "Shell_Triple" and 3 otherwise;
        // other sides use the per-type table in SetMaxShellNum.
        if (mSide.Equals(Define.Side.player))
        {
            if (mShellName.Contains("Shell_Triple"))
            {
                mMaxShellNum = 9;
            }
            else
            {
                mMaxShellNum = 3;
            }
        }
        else
        {
            SetMaxShellNum();
        }
        mShellsLoaded = new System.Collections.Generic.List<Shell>();
        for (int i = 0; i < mMaxShellNum; ++i)
        {
            Shell shell = Singleton<WidgetPool>.Instance.GetShell(mShellName);
            mShellsLoaded.Add(shell);
        }
        ColseAudio();

    }
    void Update()
    {
        if (mPauseposition != Vector3.one)
        {
            transform.position = mPauseposition;
        }
    }
    #region PublicMethod
    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }
    /// <summary>
    /// 坦克移动
    /// </summary>
    public void Move(float v, float h)
    {
        // Atan2 measures from the +x axis, and subtracting about π/2 makes straight up zero. For
        // example, v=0, h=1 gives -1.57 rad, which is about -90 degrees.
        float dir = Mathf.Atan2(v, h) - 1.57f;

        // Input is applied when either axis is nonzero.
        if (v != 0 || h != 0)
        {
            // Input strength only picks a factor: v=0.1, h=0.1 gives about 0.14, which is below
            // 0.2, so the step is 0.8 × mSpeed.
            float speed = Mathf.Sqrt((v * v) + (h * h));
            if (speed < 0.2f)
            {
                speed = 0.8f;
            }
            else
            {
                speed = 1f;
            }
            // Headings are kept in counterclockwise math degrees while Unity yaw turns clockwise,
            // so old minus new gives the yaw change. The turret and HP bar get the opposite turn
            // to keep their world orientation.
            float offsetAngle = mTankDirection - (Mathf.Rad2Deg * dir);

            transform.Rotate(new Vector3(0, offsetAngle, 0));
            this.mTankDirection = Mathf.Rad2Deg * dir;
            mTouchDirection = Mathf.Rad2Deg * dir;
            transTankTurret.Rotate(new Vector3(0, -offsetAngle, 0));
            transTankHPBar.Rotate(new Vector3(0, -offsetAngle, 0));
            transform.position += transform.forward * (mSpeed * speed);
            // The position is set directly, so the rigidbody velocity is zeroed to stop physics
            // adding drift.
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
        else
        {
            mTouchDirection = 0;
        }

    }
    /// <summary>
    /// 战车炮台移动
    /// </summary>
    public void TurretMove(float v1, float h1)
    {
        // Uses the same angle convention as Move; with zero input the turret keeps its last aim.
        float dir = Mathf.Atan2(v1, h1) - 1.57f;
        if (v1 != 0 || h1 != 0)
        {
            float offsetAngle = mTurretDirection - (Mathf.Rad2Deg * dir);
            transTankTurret.Rotate(new Vector3(0, offsetAngle, 0));
            mTurretDirection = Mathf.Rad2Deg * dir;
        }
    }
    protected void Reload(float delay)
    {
        StartCoroutine(DelayReload(delay));
    }
    /// <summary>
    /// Each shot schedules one reload, so the magazine refills one pooled shell per shot after the
    /// delay, inactive until fired.
    /// </summary>
    System.Collections.IEnumerator DelayReload(float delay)
    {
        yield return new WaitForSeconds(delay);
        Shell shell = Singleton<WidgetPool>.Instance.GetShell(mShellName);
        shell.SetActive(false);
        mShellsLoaded.Add(shell);
    }
    protected Shell PopOneShell()
    {
        if (mShellsLoaded.Count > 0)
        {
            // Shells leave from the front and reloads append at the back.
            Shell shell = mShellsLoaded[0];
            mShellsLoaded.RemoveAt(0);
            return shell;
        }
        return null;
    }
    public bool CanFire()
    {
        return mShellsLoaded.Count > 0;
    }
    public virtual void Fire()
    {
        if (CanFire())
        {
            Shell shell = PopOneShell();
            Vector3 sp = transTankMuzzle.position;
            // The yaw is negated for the same reason as in Move.
            Vector3 sr = new Vector3(0, -mTurretDirection, 0);
            shell.SetFireTargetPosition(mfireTargetPosition);
            shell.Init(sp, sr, mTurretDirection, mColor, mSide);
            OnFire(sp, sr);
            Reload(mShellReloadDelay);
            shell.SetActive(true);
        }
    }
    protected virtual void OnFire(Vector3 position, Vector3 rotation)
    {
        SelfDestroyParticle sdp = Singleton<WidgetPool>.Instance.GetPartical("Fire");
        sdp.SetActive(true);
        sdp.Play();
        sdp.SetPosition(position);

        if (aniTankFire == null)
            return;
        aniTankFire.Rewind();
        aniTankFire.Play();
    }

    /// <summary>
    /// 坦克减血
    /// </summary>
    public void ReduceHP(int hpNum)
    {
        // Damage is ignored while the game controller reports it is not playing.
        if (!CtrlGameController.gGameController.GetIsPlaying())
            return;
        
        mHP -= hpNum;
        SetHPSlider();

        if(mSide==Define.Side.player&&Singleton<DataSetting>.Instance.GetSettingData().Vibrate)
        {
            Handheld.Vibrate();
        }

        // Destroy takes effect at the end of the frame, so hits in the same frame can call OnDead
        // again.
        if (mHP <= 0)
        {
            OnDead();
        }
    }
    /// <summary>
    /// 坦克死亡效果处理
    /// </summary>
    protected virtual void OnDead()
    {
        SelfDestroyParticle sdp = Singleton<WidgetPool>.Instance.GetPartical("Explosion");
        sdp.SetActive(true);
        sdp.Play();
        sdp.SetPosition(transTankTurret.position);

        // Zeroing mTankScoresValue makes sure an enemy awards its score once. The value is mHP ×
        // 10 from Init, so 5 HP gives 50.
        if (mSide == Define.Side.enemy && mTankScoresValue != 0)
        {
            CtrlGameController.gGameController.CountScores(mTankScoresValue);
            mTankScoresValue = 0;
        }

        Destroy(gameObject);
        CameraFollow.SetIsShake();
    }



    public void OnPause()
    {
        mIsPause = true;
        // Records where to hold the tank while paused.
        mPauseposition = transform.position;
    }
    public void OnResume()
    {
        mIsPause = false;
        // Putting the marker back lets Update stop overriding the position.
        mPauseposition = Vector3.one;
        ColseAudio();
    }
    public int GetHP()
    {
        return mHP;
    }

    public void SetShell(string shellName)
    {
        mShellName = shellName;
    }
    public string GetShellName()
    {
        return mShellName;
    }
    /// <summary>
    /// A name not in this list leaves mMaxShellNum unchanged.
    /// </summary>
    public void SetMaxShellNum()
    {
        switch (mShellName)
        {
            case "Shell_Normal":
                mMaxShellNum = 1;
                break;
            case "Shell_Triple":
                mMaxShellNum = 3;
                break;
            case "Shell_AutoTurn":
                mMaxShellNum = 1;
                break;
            case "Shell_Following":
                mMaxShellNum = 1;
                break;
            case "Shell_Navigation":
                mMaxShellNum = 1;
                break;
        }
    }
    public void SetScoresValue()
    {
        mTankScoresValue = mHP * 10;
    }
    #endregion

    #region 私有方法
    #region 血量Slider
    static System.Collections.Generic.Dictionary<string, int> ct;
    public void SetHPSlider()
    {
        if (transHP == null)
        {
            return;
        }

        // The bar's x scale is the fraction of HP left; for example, 3 of 5 gives 0.6.
        transHP.transform.localScale = new Vector3((float)mHP / (float)mTotalHP, 1, 1);
    }
    #endregion

    /// <summary>
    /// 声音
    /// </summary>
    public void ColseAudio()
    {
        // Sets playOnAwake on every child AudioSource from the audio setting; sources that are
        // already playing are not stopped.
        audioSources = gameObject.transform.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audio in audioSources)
        {
            audio.playOnAwake = Singleton<DataSetting>.Instance.GetSettingData().ParticalAudio;
        }
    }
    #endregion
}
