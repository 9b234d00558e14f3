/*
 * Holds the saved message box and the daily records of lives sent to and asked from friends.
 * RefreshMessage pulls gifts from the SDK, files received lives and incoming requests into two
 * lists with one entry per sender, deletes each gift on the server and broadcasts an update. Only
 * after that first success can ReplyAskForLifeMessage, SendLife2Friends and AskForLife run. Awake
 * loads each of the three records, recreates any that is missing or unreadable, and each change
 * writes its record back. Collecting a received message turns its data into vitality.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A message entry; its data field holds the amount that CollectMessageReward parses.
/// </summary>
public class DataMessageItem
{
	public string id;
	public string message;
	public string data;
	public DateTime createDate;

	public UserItem user;

	public DataMessageItem()
	{
	}

	public DataMessageItem(string id, string message, string data, DateTime dt, UserItem user)
	{
		this.id = id;
		this.message = message;
		this.data = data;
		this.createDate = dt;

		this.user = user;
	}

	public DataMessageItem(FBGift gift)
	{
		this.id = gift.id;
		this.message = gift.message;
		this.data = gift.data;
		// A date string that fails to parse leaves createDate at DateTime.MinValue.
		DateTime.TryParse(gift.dateTime, out createDate);

		// A known friend's entry is reused; an unknown sender gets a new entry built from the
		// gift's id and name with an empty picture.
		this.user = Singleton<DataFriends>.Instance.GetFriend(gift.fromId);
		if(this.user == null)
		{
			this.user = new UserItem(gift.fromId, gift.fromName, String.Empty);
		}

		this.user.FetchPicture();
	}
}

public class DataMessage : Singleton<DataMessage>
{
	private class DataSendSave
	{
		/// <summary>
		/// Unix time of the last successful send; the id list counts only on the day of this time.
		/// </summary>
		public int lastOpTime;
		public List<string> listLifeSent;

		public DataSendSave() 
		{
			lastOpTime = 0;
			listLifeSent = new List<string> ();
		}

		public static string saveDataName = "DataSendSave";
	}

	private class DataAskForSave
	{
		public int lastOpTime;
		public List<string> listLifeAsked;

		public DataAskForSave() 
		{
			lastOpTime = 0;
			listLifeAsked = new List<string> ();
		}

		public static string saveDataName = "DataAskForSave";
	}

	private class DataMessageSave
	{
		public List<DataMessageItem> listGetMessage;
		public List<DataMessageItem> listSendMessage;

		public DataMessageSave() 
		{
			listGetMessage = new List<DataMessageItem>();
			listSendMessage = new List<DataMessageItem>();
		}

		public static string saveDataName = "DataMessageSave";
	}

	public const int MAX_SENT_TODAY = 10;
	public const int MAX_ASK_TODAY = 10;

	DataSendSave dataSendSave;
	DataAskForSave dataAskForSave;
	DataMessageSave dataMessageSave;

	public bool isInited {get; private set;}

	void Awake()
	{
		isInited = false;
		// In each of the three loads below, an exception is logged and the record is treated as
		// missing.
		try 
		{
			dataSendSave = Singleton<GameSaveData> .Instance.Load<DataSendSave> (DataSendSave.saveDataName);
		} 
		catch (Exception ex) 
		{
			Debug.Log("InitData exception = " + ex.Message);
		}
		if(dataSendSave == null)
		{
			dataSendSave = new DataSendSave ();
			SaveDataSent ();
		}

		try 
		{
			dataAskForSave = Singleton<GameSaveData> .Instance.Load<DataAskForSave> (DataAskForSave.saveDataName);
		} 
		catch (Exception ex) 
		{
			Debug.Log("InitData exception = " + ex.Message);
		}
		if(dataAskForSave == null)
		{
			dataAskForSave = new DataAskForSave ();
			SaveDataAskFor ();
		}

		try 
		{
			dataMessageSave = Singleton<GameSaveData> .Instance.Load<DataMessageSave> (DataMessageSave.saveDataName);
		} 
		catch (Exception ex) 
		{
			Debug.Log("InitData exception = " + ex.Message);
		}
		if(dataMessageSave == null)
		{
			dataMessageSave = new DataMessageSave ();
			SaveDataMessage ();
		}

		// A picture saved while still downloading is kept as its URL, so each kept sender fetches
		// it again.
		foreach(DataMessageItem item in dataMessageSave.listGetMessage)
		{
			item.user.FetchPicture();
		}
		foreach(DataMessageItem item in dataMessageSave.listSendMessage)
		{
			item.user.FetchPicture();
		}
	}

	public void RefreshMessage()
	{
		Singleton<FBSdk>.Instance.FetchMessage ((bool result, string message, List<FBGift> listAskFor, List<FBGift> listSend) => {
			if (result) {
				foreach(FBGift gift in listSend)
				{
					DataMessageItem item = new DataMessageItem(gift);
					// Each sender keeps one received message: a newer gift from the same id
					// replaces the old entry in place, and the gift is then deleted on the server.
					int foundIndex = dataMessageSave.listGetMessage.FindIndex (obj => { 
						return obj.user._id == gift.fromId; 
					});
					if (foundIndex != -1) {
						// replace
						dataMessageSave.listGetMessage[foundIndex] = item;
					}
					else
					{
						// add new
						dataMessageSave.listGetMessage.Add(item);
					}
                    //删除消息
					Singleton<FBSdk>.Instance.DeleteGiftMessage(gift.id, null);
				}

				// Requests go into listSendMessage, the lives this player is asked to send, again
				// with one entry per sender.
				foreach(FBGift gift in listAskFor)
				{
					DataMessageItem item = new DataMessageItem(gift);
					int foundIndex = dataMessageSave.listSendMessage.FindIndex (obj => { 
						return obj.user._id == gift.fromId; 
					});
					if (foundIndex != -1) {
						// replace
						dataMessageSave.listSendMessage[foundIndex] = item;
					}
					else
					{
						// add new
						dataMessageSave.listSendMessage.Add(item);
					}
					// Deleted on the server right after it is copied locally, with no callback.
					Singleton<FBSdk>.Instance.DeleteGiftMessage(gift.id, null);
				}

				SaveDataMessage ();
				// Set only after a successful fetch, and it gates the three SDK calls below.
				isInited = true;
                Messenger.Broadcast(Define.MSG_UpdateMessageInfo);
			}
		});
	}

	public void DeleteGetMessage(string id)
	{
		int foundIndex = dataMessageSave.listGetMessage.FindIndex (obj => { 
			return obj.id == id; 
		});
		if (foundIndex != -1) {
			dataMessageSave.listGetMessage.RemoveAt(foundIndex);
			SaveDataMessage ();
		}
	}

	public void DeleteSendMessage(string id)
	{
		int foundIndex = dataMessageSave.listSendMessage.FindIndex (obj => { 
			return obj.id == id; 
		});
		if (foundIndex != -1) {
			dataMessageSave.listSendMessage.RemoveAt(foundIndex);
			SaveDataMessage ();
		}
	}

	public void CollectMessageReward(DataMessageItem item)
	{
		int reward_num = 0;
		// Data that is not a number counts as 1: "2" gives 2 vitality, and null gives 1.
		if (!int.TryParse (item.data, out reward_num)) {
			reward_num = 1;
		}
		// The message is removed and saved before the vitality is added.
		DeleteGetMessage (item.id);
		
		Singleton<DataUser>.Instance.AddVitality (reward_num);
	}

	public List<DataMessageItem> GetListGetMessage()
	{
		// Returns the stored list itself, so a caller's edits reach the save file at the next
		// SaveDataMessage.
		return dataMessageSave.listGetMessage;
	}

	public List<DataMessageItem> GetListSendMessage()
	{
		return dataMessageSave.listSendMessage;
	}

	public int GetRemainSendNumber()
	{
		// Example: 4 ids sent today leaves 6; when the last send was on an earlier day, the full
		// 10 is returned and the old list is ignored.
		int remain = MAX_SENT_TODAY;
		DateTime lastSendDate = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataSendSave.lastOpTime);
		if ( Singleton<Utility>.Instance.IsSameDay (System.DateTime.Now, lastSendDate )) {
			remain = MAX_SENT_TODAY - dataSendSave.listLifeSent.Count;
		}
		return remain;
	}

	public List<string> GetSentList()
	{
		List<string> list = new List<string> ();
		int remain = GetRemainSendNumber();
		// Remain is 10 when the last send was on another day, so that day's ids are not returned.
		if(remain != MAX_SENT_TODAY)
		{
			list.AddRange (dataSendSave.listLifeSent);
		}

		return list;
	}

	public int GetRemainAskForNumber()
	{
		// Counted against the same limit of 10, with the same day rule as sends.
		int remain = MAX_SENT_TODAY;
		DateTime lastSendDate = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataAskForSave.lastOpTime);
		if ( Singleton<Utility>.Instance.IsSameDay (System.DateTime.Now, lastSendDate )) {
			remain = MAX_SENT_TODAY - dataAskForSave.listLifeAsked.Count;
		}
		return remain;
	}

	public List<string> GetAskedForList()
	{
		List<string> list = new List<string>();
		int remain = GetRemainAskForNumber();
		if(remain != MAX_SENT_TODAY)
		{
			list.AddRange (dataAskForSave.listLifeAsked);
		}
		
		return list;
	}

	public void ReplyAskForLifeMessage(List<DataMessageItem> selected, Callback<bool> callback)
	{
		// Returns without calling the callback when messages were never fetched.
		if(!isInited)
			return;

		List<string> listUids = new List<string>();
		foreach(DataMessageItem item in selected)
		{
			listUids.Add(item.user._id);
		}

		Singleton<FBSdk>.Instance.SendLife (listUids.ToArray(), (bool result, string message) => {
			if(result) 
			{
				// Reply messages are deleted only on success; the callback gets the SDK result
				// either way.
				foreach(DataMessageItem item in selected)
				{
					DeleteSendMessage(item.id);
				}
			}
			if (callback != null) {
				callback(result);
			}
		});
	}

	public void SendLife2Friends(List<UserItem> friends, Callback<bool> callback)
	{
		if(!isInited)
			return;

		List<string> ids = new List<string>();
		foreach(UserItem item in friends)
		{
			ids.Add(item._id);
		}

		Singleton<FBSdk>.Instance.SendLife (ids.ToArray(), (bool result, string message) => {
			if(result) 
			{
				// A send on a new day first drops the previous day's ids.
				DateTime lastSendDate = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataSendSave.lastOpTime);
				if ( !Singleton<Utility>.Instance.IsSameDay (System.DateTime.Now, lastSendDate )) {
					dataSendSave.listLifeSent.Clear();
				}
				
				// Remain is still 10 here only when the last send was on another day, because
				// lastOpTime is updated after this check, so the system message comes once per
				// day, on the first successful send.
				int remain = GetRemainSendNumber();
				if(remain == MAX_SENT_TODAY) {
					// new msg
					Singleton<DataMessage>.Instance.CreateSystemMessage("Invite users reward", "2" , null);
				}
				dataSendSave.listLifeSent.AddRange(ids);
				dataSendSave.lastOpTime = Singleton<Utility>.Instance.GetUnixTime();
				SaveDataSent();
			}

			if (callback != null) {
				callback(result);
			}
		});
	}

	public void AskForLife(List<UserItem> friends, Callback<bool> callback)
	{
		if(!isInited)
			return;
		
		List<string> ids = new List<string>();
		foreach(UserItem item in friends)
		{
			ids.Add(item._id);
		}
		
		Singleton<FBSdk>.Instance.AskForLife (ids.ToArray(), (bool result, string message) => {
			if(result) 
			{
				// Same daily reset and first-of-day message as SendLife2Friends, applied to the
				// ask record.
				DateTime lastSendDate = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataAskForSave.lastOpTime);
				if ( !Singleton<Utility>.Instance.IsSameDay (System.DateTime.Now, lastSendDate )) {
					dataAskForSave.listLifeAsked.Clear();
				}
				
				int remain = GetRemainAskForNumber();
				if(remain == MAX_SENT_TODAY) {
					// new msg
					Singleton<DataMessage>.Instance.CreateSystemMessage("Invite users reward", "2" , null);
				}
				dataAskForSave.listLifeAsked.AddRange(ids);
				dataAskForSave.lastOpTime = Singleton<Utility>.Instance.GetUnixTime();
				SaveDataAskFor();
			}

			if (callback != null) {
				callback(result);
			}
		});
	}


	/// <summary>
	/// The id joins a random number below 65535 with the current Unix second, so it is not
	/// guaranteed to be unique. The message is saved at once.
	/// </summary>
	public void CreateSystemMessage(string message, string data, UserItem user = null)
	{
		string msgID = Singleton<Utility>.Instance.GetRandomInt(65535) + "_" + Singleton<Utility>.Instance.GetUnixTime();

		UserItem userItem = null;
		// Without a user, the message gets a placeholder sender whose id is "system".
		if (user == null)
		{
			userItem = new UserItem();
			userItem._id = "system";
			userItem._name = "System";
			userItem._picture = string.Empty;
		} 
		else 
		{
			userItem = user;
		}

		DataMessageItem item = new DataMessageItem (msgID, message, data, System.DateTime.Now, userItem);
        // System messages join the received list, so they are collected like gifts: data "2" adds
        // 2 vitality through CollectMessageReward.
        dataMessageSave.listGetMessage.Add(item);
        SaveDataMessage ();
    }

    void SaveDataSent()
	{
		Singleton<GameSaveData>.Instance.Save<DataSendSave> (DataSendSave.saveDataName, dataSendSave);
	}

	void SaveDataAskFor()
	{
		Singleton<GameSaveData>.Instance.Save<DataAskForSave> (DataAskForSave.saveDataName, dataAskForSave);
	}

	void SaveDataMessage()
	{
		Singleton<GameSaveData>.Instance.Save<DataMessageSave> (DataMessageSave.saveDataName, dataMessageSave);
	}

	/// <summary>
	/// Both daily limits are 10.
	/// </summary>
	public int GetMAX_SENT_TODAY()
	{
		return MAX_SENT_TODAY;
	}

	public int GetMAX_ASK_TODAY()
	{
		return MAX_ASK_TODAY;
	}
}
