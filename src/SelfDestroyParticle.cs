/*
 * Loads a particle prefab from Resources and, once played, waits destroySeconds plus any time
 * spent paused, runs the optional callback, then returns itself to the WidgetPool singleton. Pause
 * state is set from outside through OnPause and OnResume.
 */
using UnityEngine;
using System.Collections;

public class SelfDestroyParticle : MonoBehaviour
{
    string mPrefabName;
    protected bool mIsPause;
    public Callback callback;
    public float destroySeconds = 1;

    public static SelfDestroyParticle Create(string prefabName)
    {
        GameObject gameObject = Instantiate(Resources.Load("Prefabs/" + prefabName)) as GameObject;
        // GetComponentInParent checks the instantiated root itself first, so the component may sit
        // on the prefab's root object.
        SelfDestroyParticle selfDestroyParticle = gameObject.GetComponentInParent<SelfDestroyParticle> ();
        selfDestroyParticle.Init ();
		// Kept so GetPrefabName can report which prefab this instance came from.
		selfDestroyParticle.mPrefabName = prefabName;
        return selfDestroyParticle;
    }

    public void Init()
    {

    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    public string GetPrefabName()
    {
        return mPrefabName;
    }

    public void Play()
    {
        if (GetComponentInChildren<AudioSource>() != null)
        {
            // The audio toggle is read from the settings on every Play, so a reused instance
            // follows the current setting.
            GetComponentInChildren<AudioSource>().enabled = Singleton<DataSetting>.Instance.GetSettingData().ParticalAudio;
        }
        StartCoroutine(DoDestroy());
    }

    IEnumerator DoDestroy()
    {
        yield return new WaitForSeconds(destroySeconds);

        // Pausing only holds back the recycle after the timer has run out. A pause during the
        // timer does not lengthen it.
        while (mIsPause)
        {
            yield return new WaitForEndOfFrame();
        }

        if (callback != null)
        {
            callback();
        }
        Singleton<WidgetPool>.Instance.RecyclePartical(this);
    }

    public void SetCallback(Callback cb)
    {
        callback = cb;
    }

    public void OnPause()
    {
        mIsPause = true;
    }

    public void OnResume()
    {
        mIsPause = false;
    }
}
