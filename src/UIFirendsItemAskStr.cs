using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selectable friend item of the ask and invite lists; built through Create from the
/// UIFirendsItemAskStr prefab.
/// </summary>
public class UIFirendsItemAskStr : MonoBehaviour
{
    public Toggle toggle;
    public UserItem userItem;
    public Text mName;
    public Image img;

    private Callback<UIFirendsItemAskStr, bool> callback;

    /// <summary>
    /// The callback may be null; every change of the toggle reaches it once set.
    /// </summary>
    public static UIFirendsItemAskStr Create(Transform parent, UserItem user, Callback<UIFirendsItemAskStr, bool> cb)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UIFirendsItemAskStr")) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UIFirendsItemAskStr helper = go.GetComponent<UIFirendsItemAskStr>();
        helper.Init(user);
        helper.callback = cb;
        return helper;
    }

    private void Init(UserItem user)
    {
        userItem = user;
        mName.text = user._name;
        // The picture is set only when already cached.
        if (user.IsPictureCached())
        {
            Singleton<Utility>.Instance.SetTexture(img, user._picture);
        }
        toggle.onValueChanged.AddListener(OnToggleChange);
    }

    private void OnToggleChange(bool isOn)
    {
        if (callback != null)
        {
            callback(this, isOn);
        }
    }

    public void FirendsItemAskStrDestroyItself()
    {
        Destroy(gameObject);
    }
}
