/*
 * Builds one row of a message list from a prefab and shows the sender's cached picture and the
 * message text. On send it replies to that one message through DataMessage.ReplyAskForLifeMessage.
 * A successful reply runs the optional callback, destroys the row and broadcasts
 * MSG_UpdateMessageInfo. A failure shows a float tip with a false flag.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMessageItemSend : MonoBehaviour
{
    public Image img;
    public Text name;

    DataMessageItem msgItem;
    Callback msgSendCallBack;

    public UIMessageItemSend()
    {

    }

    /// <summary>
    /// Init runs before the callback is stored, so anything Init does cannot reach msgSendCallBack
    /// yet.
    /// </summary>
    public static UIMessageItemSend Create(Transform parent,DataMessageItem aMsgItem,Callback cb = null)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/UIMessageItem_Send")) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        UIMessageItemSend helper = go.GetComponent<UIMessageItemSend>();
        helper.Init(aMsgItem);
        helper.msgSendCallBack = cb;
        return helper;
    }

    public void Init(DataMessageItem aMsgItem)
    {
        this.msgItem = aMsgItem;

        // The picture is set only when a user is attached and its picture is already cached;
        // otherwise img keeps what the prefab shows.
        if (aMsgItem.user != null)
        {
            if (aMsgItem.user.IsPictureCached())
            {
                Singleton<Utility>.Instance.SetTexture(img, aMsgItem.user._picture);
            }
        }

        name.text = aMsgItem.message;
    }

    public void OnSend()
    {
        // The reply call takes a list, so the single item is wrapped in a one-element list.
        List<DataMessageItem> msgItems = new List<DataMessageItem>();
            msgItems.Add(msgItem);

        Singleton<DataMessage>.Instance.ReplyAskForLifeMessage(msgItems, delegate(bool result) 
        {
            if (result)
            {
                if (msgSendCallBack != null)
                {
                    msgSendCallBack.Invoke();
                }

                MessageItemGetDestroyItself();
                Messenger.Broadcast(Define.MSG_UpdateMessageInfo);
            }
            else
            {
                CtrlMenuUIController.uiTipFloatSucceed.Show();
                CtrlMenuUIController.uiTipFloatSucceed.SetContent(false, string.Empty);
            }
        });

    }

    public void MessageItemGetDestroyItself()
    {
        Destroy(gameObject);
    }
}
