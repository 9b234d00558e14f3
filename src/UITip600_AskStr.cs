/*
 * Dialog for asking friends for lives. CreatAskStrFriendsItem fills a scroll grid with one item
 * per askable friend, all selected, and AskForBtn sends one request for the selected friends
 * through DataMessage.AskForLife. mFirendsItemList holds every created item and mAskStrList the
 * selected ones; SelectAll and the per-item toggle callback keep the two in step. The select-all
 * state exists only as which of the two toggle objects is active. After a successful request the
 * items destroy themselves through BroadcastMessage and the list is rebuilt from the current
 * askable friends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UITip600_AskStr : UIDialog
{
    public GameObject mDisableAsk;
    public GameObject goAskBtnTipIcon;
    public GameObject mAskDone;

    public GameObject ScrollPanel;
    public Transform GridParent;

    public Button toggleBtn;
    public List<GameObject> toggle;

    public List<UIFirendsItemAskStr> mAskStrList = new List<UIFirendsItemAskStr>();
    private List<UIFirendsItemAskStr> mFirendsItemList = new List<UIFirendsItemAskStr>();

    void Start()
    {
       toggleBtn.onClick.AddListener(OnClickSelectAllBtn);
    }

    /// <summary>
    /// Only the lists are cleared; item objects stay in the grid until they receive
    /// FirendsItemAskStrDestroyItself.
    /// </summary>
    public void PreCreatItem()
    {
        mAskStrList.Clear();
        mFirendsItemList.Clear();
    }

    public void CreatAskStrFriendsItem()
    {
        // Each call adds new items under GridParent, so old items are destroyed first, as
        // AskForBtn does before rebuilding.
        PreCreatItem();
        List<UserItem> list = Singleton<DataFriends>.Instance.GetAskableFriendList();
        if (list.Count > 0)
        {
            ScrollPanel.SetActive(true);
            foreach (UserItem item in list)
            {
                UIFirendsItemAskStr helper = UIFirendsItemAskStr.Create(GridParent, item, OnAskItemToggleChange);
                mFirendsItemList.Add(helper);
            }
        }
        else
        {
            ScrollPanel.SetActive(false);
        }

        // SelectAll fills mAskStrList with every item before ShowStatus reads its count.
        SetToggle(true);
        SelectAll(true);
        ShowStatus();
		//关闭声音

		CloseAudio();

    }

    private void OnClickSelectAllBtn()
    {
        // The current state is read from toggle[1] being active, so each press flips between all
        // and none.
        bool isOn = GetToggleState();
        isOn = !isOn;
        SelectAll(isOn);
    }

    public void SelectAll(bool isOn)
    {
        if (isOn)
        {
            mAskStrList.Clear();
            mAskStrList.AddRange(mFirendsItemList);
            foreach (UIFirendsItemAskStr item in mFirendsItemList)
            {
                item.toggle.isOn = true;
            }
            SetToggle(true);
        }
        else
        {
            mAskStrList.Clear();
            foreach (UIFirendsItemAskStr item in mFirendsItemList)
            {
                item.toggle.isOn = false;
            }
            SetToggle(false);
        }
    }

    public void AskForBtn()
    {
        // Nothing is sent when no friend is askable or none is selected.
        if (Singleton<DataFriends>.Instance.GetAskableFriendList().Count == 0 || mAskStrList.Count == 0)
        {
            return;
        }

        List<UserItem> askforList = new List<UserItem>();
        foreach (UIFirendsItemAskStr item in mAskStrList)
        {
            askforList.Add(item.userItem);
        }

        Singleton<DataMessage>.Instance.AskForLife(askforList, delegate (bool result)
        {
            // The event is logged with the number of selected friends whether or not the request
            // succeeded.
            int selectedNumber = askforList.Count;
            UmengStatistics.OnEventParams(UmengStatistics.fb_message_askfor, "number", selectedNumber.ToString());
            if (result)
            {
                    // BroadcastMessage reaches this object and its children, so every friend item
                    // under the dialog destroys itself before the rebuild.
                    BroadcastMessage("FirendsItemAskStrDestroyItself", SendMessageOptions.DontRequireReceiver);
                    CreatAskStrFriendsItem();

                if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
                {
                    CtrlMenuUIController.uiTipFloatSucceed.Show();
                    CtrlMenuUIController.uiTipFloatSucceed.SetContent(true, string.Empty);

                }
                else
                {
                    CtrlUIBattleScenceController.uiTipFloatSucceed.Show();
                    CtrlUIBattleScenceController.uiTipFloatSucceed.SetContent(true, string.Empty);
                }
                Messenger.Broadcast(Define.MSG_UpdateMessageInfo);
            }
            else
            {
                if (Singleton<DataPresentSenceName>.Instance.GetPresentSenceName() == "MenuSence")
                {
                    CtrlMenuUIController.uiTipFloatSucceed.Show();
                    CtrlMenuUIController.uiTipFloatSucceed.SetContent(false, string.Empty);

                }
                else
                {
                    CtrlUIBattleScenceController.uiTipFloatSucceed.Show();
                    CtrlUIBattleScenceController.uiTipFloatSucceed.SetContent(false, string.Empty);
                }
            }

        });
    }

    private void OnAskItemToggleChange(UIFirendsItemAskStr item, bool state)
    {
        if (state)
        {
			// The Contains checks stop an item from being added twice or removed when absent.
			if (!mAskStrList.Contains (item))
			{
				mAskStrList.Add(item);
			}

        }
        else
        {
            if (mAskStrList.Contains(item))
            {
                mAskStrList.Remove(item);
            }
        }

        if (mAskStrList.Count == 0)
        {
            mDisableAsk.SetActive(true);
        }
        else
        {
            mDisableAsk.SetActive(false);
        }

        // Select-all shows as on only when there is at least one item and all are selected, e.g. 3
        // of 3 turns it on, while 2 of 3 or 0 of 0 turns it off.
        if (mAskStrList.Count > 0 && mAskStrList.Count == mFirendsItemList.Count)
        {
            SetToggle(true);
        }
        else
        {
            SetToggle(false);
        }
    }

    public void ShowStatus()
    {
        int count = Singleton<DataMessage>.Instance.GetRemainAskForNumber();
        // The tip icon shows only when the remaining ask count equals the daily maximum.
        goAskBtnTipIcon.SetActive(count == Singleton<DataMessage>.Instance.GetMAX_ASK_TODAY());


        if (mAskStrList.Count == 0)
        {
            mDisableAsk.SetActive(true);
        }
        else
        {
            mDisableAsk.SetActive(false);
        }

        // When no asks remain today, mAskDone is shown.
        if (Singleton<DataMessage>.Instance.GetRemainAskForNumber() == 0)
        {
            mAskDone.SetActive(true);
        }
        else
        {
            mAskDone.SetActive(false);
        }

        return;
    }

    private bool GetToggleState()
    {
        return toggle[1].activeSelf;
    }

    private void SetToggle(bool isOn)
    {
        // The two toggle objects always hold opposite states; toggle[1] active means all selected.
        toggle[0].SetActive(!isOn);
        toggle[1].SetActive(isOn);
        Debug.Log("SetToggle isOn = " + isOn + ", toggle 0 = " + toggle[0].activeSelf + ", toggle 1 = " + toggle[1].activeSelf);
    }

    protected override void OnClose()
    {
        // Friend items are destroyed in the close callback, after the dialog has closed.
        Close(true, delegate()
        {
            BroadcastMessage("FirendsItemAskStrDestroyItself", SendMessageOptions.DontRequireReceiver);
        }, true);
    }

}
