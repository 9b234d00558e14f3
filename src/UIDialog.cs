using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every dialog: built from Resources/Prefabs/&lt;class name&gt;, opened and closed with a
/// short transition, and told by OnClose when the back key goes down while it is shown.
/// </summary>
public class UIDialog : MonoBehaviour
{
    const float TransitionTime = 0.2f;

    UIDialog owner;
    // Set when this dialog becomes another's owner, so its own owner waits until it closes again.
    bool handedOn;
    bool isShown;
    float shownTime;
    // Each Show and Close takes a new number, so a transition still under way is dropped.
    int transition;

    public static T Create<T>(Transform parent) where T : UIDialog
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("Prefabs/" + typeof(T).Name)) as GameObject;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// The owner is shown again once this dialog has closed; a Show without one keeps the owner
    /// this dialog has.
    /// </summary>
    public void Show(bool isShowMask = true, Callback cb = null, UIDialog owner = null)
    {
        if (owner != null)
        {
            this.owner = owner;
            owner.handedOn = true;
        }
        int id = ++transition;
        isShown = true;
        shownTime = Time.time;
        gameObject.SetActive(true);
        SetMask(isShowMask);
        Init();
        OnShow();
        StartCoroutine(Opening(id, cb));
    }

    public void Close(bool isShowMask = true, Callback cb = null, bool isImmediate = false)
    {
        int id = ++transition;
        isShown = false;
        SetMask(isShowMask);
        if (isImmediate || !gameObject.activeInHierarchy)
        {
            Closed(isShowMask, cb);
        }
        else
        {
            StartCoroutine(Closing(id, isShowMask, cb));
        }
    }

    IEnumerator Opening(int id, Callback cb)
    {
        yield return new WaitForSeconds(TransitionTime);
        if (id == transition && cb != null)
        {
            cb();
        }
    }

    IEnumerator Closing(int id, bool isShowMask, Callback cb)
    {
        yield return new WaitForSeconds(TransitionTime);
        if (id == transition)
        {
            Closed(isShowMask, cb);
        }
    }

    /// <summary>
    /// The callback runs while the dialog is still active, so its messages reach the children.
    /// An owner is not shown while the callback has handed this dialog on as the next one's owner.
    /// </summary>
    void Closed(bool isShowMask, Callback cb)
    {
        handedOn = false;
        if (cb != null)
        {
            cb();
        }
        gameObject.SetActive(false);
        if (handedOn)
        {
            return;
        }
        UIDialog lastOwner = owner;
        owner = null;
        if (lastOwner != null)
        {
            lastOwner.Show(isShowMask);
        }
    }

    void SetMask(bool isShowMask)
    {
        Transform mask = transform.Find("Mask");
        if (mask != null)
        {
            mask.gameObject.SetActive(isShowMask);
        }
    }

    /// <summary>
    /// A dialog shown in this frame waits for the next press, so one press does not close the
    /// dialog that another one's OnClose has just opened.
    /// </summary>
    void Update()
    {
        if (isShown && Time.time > shownTime && Input.GetKeyDown(KeyCode.Escape))
        {
            OnClose();
        }
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnShow()
    {
    }

    protected virtual void OnClose()
    {
    }

    /// <summary>
    /// 声音
    /// </summary>
    public void CloseAudio()
    {
        AudioSource[] audioSources = gameObject.transform.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource audio in audioSources)
        {
            audio.playOnAwake = Singleton<DataSetting>.Instance.GetSettingData().ParticalAudio;
        }
    }
}
