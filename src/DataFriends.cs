/*
 * Tracks the player's friends and daily invites. RefreshFriends fetches in-app friends, then
 * invitable friends, then refreshes DataMessage, and isInited turns true only after that chain
 * succeeds; CanInvite and InviteFriends need it. Invites are kept in a saved record holding the
 * last invite time, the ids asked on that day and the ids the SDK reported as invited. The friend
 * lists also feed the send and ask lists, which are filtered by what DataMessage recorded for
 * today.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataFriends : Singleton<DataFriends>
{
	private class DataInviteSave
	{
		/// <summary>
		/// Unix time of the last successful invite; 0 means no invite yet.
		/// </summary>
		public int lastInviteDate;
        /// <summary>
        /// Ids requested on the day of lastInviteDate; cleared when an invite succeeds on a new
        /// day.
        /// </summary>
        public List<string> listInvited;
		/// <summary>
		/// Ids the SDK reported as invited, kept across days until CheckInviteSuccessUsers finds
		/// them among in-app friends.
		/// </summary>
		public List<string> listInvitedUid;

		public DataInviteSave() 
		{
			lastInviteDate = 0;
            listInvited = new List<string> ();
			listInvitedUid = new List<string> ();
		}

		public static string saveDataName = "DataInviteSave";
	}

	const int MAX_INVITE_PER_DAY = 10;
	const int MAX_FRIEND_LIST = 10;

	DataInviteSave dataInvite;
	List<UserItem> listInvitableFriends = new List<UserItem>();
	List<UserItem> listInAppFriends = new List<UserItem>();

	public bool isInited {get; private set;}

	void Awake()
	{
		isInited = false;
		// A load that throws is only logged, which leaves dataInvite null, so a fresh record is
		// created and saved below.
		try 
		{
			dataInvite = Singleton<GameSaveData> .Instance.Load<DataInviteSave> (DataInviteSave.saveDataName);

		} 
		catch (Exception ex) 
		{
			Debug.Log("InitData exception = " + ex.Message);
		}
		if(dataInvite == null)
		{
			dataInvite = new DataInviteSave ();
			SaveInviteData ();
		}
	}

	public void RefreshFriends()
	{
		OnFetchFriends ();
	}

	void OnFetchFriends()
	{
		// Cleared before the request, so the list stays empty if the fetch fails, and
		// OnFetchInvitable is then never reached.
		listInAppFriends.Clear();
		Singleton<FBSdk>.Instance.FetchFriends ((bool result, string message, List<UserItem> friends) => {
			if(result) 
			{
				// Keyed by id, so a friend returned twice is kept once, as the last copy seen.
				Dictionary<string, UserItem> dict = new Dictionary<string, UserItem>();
				foreach(UserItem uobj in friends)
				{
					dict[uobj._id] = uobj;
				}
				listInAppFriends.AddRange(dict.Values);

				OnFetchInvitable();
			}
		});
	}

	void OnFetchInvitable()
	{
		listInvitableFriends.Clear();
		// Reads the current user's id, so DataUser must already hold a user item.
		Singleton<FBSdk>.Instance.FetchInvitableFriends (Singleton<DataUser>.Instance.userItem._id, (bool result, string message, List<UserItem> friends) => {
			if(result) 
			{
				Dictionary<string, UserItem> dict = new Dictionary<string, UserItem>();
				foreach(UserItem uobj in friends)
				{
					dict[uobj._id] = uobj;
				}
				listInvitableFriends.AddRange(dict.Values);
				
				Singleton<DataMessage>.Instance.RefreshMessage();
				// Set only here, after a successful invitable fetch; a failed later refresh never
				// sets it back to false.
				isInited = true;
			}
		});
	}

	public bool CanInvite()
	{
		if (!isInited) {
			return false;
		}
		if(dataInvite.lastInviteDate == 0)
		{
			return true;
		}
		DateTime dt = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataInvite.lastInviteDate);
		DateTime now = System.DateTime.Now;
		// Compares calendar days in local time: an invite at 23:00 blocks further invites until
		// midnight, not for 24 hours.
		if(dt.Year == now.Year && now.DayOfYear == dt.DayOfYear)
		{
			// same day
			return false;
		}
		else
		{
			// not same day
			return true;
		}
	}

	public int GetTodayInvitedNumber()
	{
		int todayInvitedNum = 0;
		if(dataInvite.lastInviteDate > 0)
		{
			DateTime dt = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataInvite.lastInviteDate);
			if(Singleton<Utility>.Instance.IsSameDay (DateTime.Now, dt))
			{
				todayInvitedNum = dataInvite.listInvited.Count;
			}
		}
		return todayInvitedNum;
	}

	public List<UserItem> GetInvitableList()
	{
		List<UserItem> listItems = new List<UserItem> ();
		// Example: 3 ids invited today gives 7; with no invites today it is 10.
		int canInvitedNum = MAX_INVITE_PER_DAY - GetTodayInvitedNumber ();
		Debug.Log ("GetInvitableList canInvitedNum = " + canInvitedNum);
		foreach(string uid in dataInvite.listInvited)
		{
			Debug.Log ("GetInvitableList uid = " + uid);
		}

		List<UserItem> users = listInvitableFriends;
		for(int i=0; i<users.Count; i++) 
		{
			// The already-invited filter applies only when something was invited today; otherwise
			// the stored ids belong to an earlier day and are ignored.
			if (canInvitedNum != MAX_INVITE_PER_DAY) 
			{
				int foundIndex = dataInvite.listInvited.FindIndex (obj => 
				               { 
					               return obj == users [i]._id; 
				               });
				Debug.Log ("GetInvitableList foundIndex = " + foundIndex + ", id = " + users[i]._id);
				if (foundIndex != -1) {
					continue;
				}
			}
			Debug.Log ("GetInvitableList users = " + users);
			listItems.Add (users [i]);
		}
		// Keeps the first canInvitedNum candidates: 12 candidates with 7 left drops the last 5,
		// and with 0 left the list empties.
		int delCount = listItems.Count - canInvitedNum;
		if(delCount > 0)
		{
			listItems.RemoveRange(canInvitedNum, delCount);
		}
		return listItems;
	}

	public void InviteFriends(List<UserItem> selected, Callback<bool> callback)
	{
		if(!isInited)
			return;

		string inviteMsg = string.Empty;
		List<string> listUid = new List<string>();
		if(selected.Count > 0)
		{
			// At most 10 ids go into one request, and any further selections are dropped.
			for(int i=0; i<MAX_INVITE_PER_DAY && i<selected.Count; i++)
			{
				listUid.Add(selected[i]._id);
				Debug.Log("InviteFriends selected [i]._id = " + selected[i]._id);
			}
		}

		Singleton<FBSdk>.Instance.InviteFriends (listUid.ToArray(), (bool result, string msg, string[] invitedUser) => {
			bool inviteResult = false;
			if(result && invitedUser.Length > 0) 
			{
				bool newInviteDate = false;
				DateTime dt = Singleton<Utility>.Instance.UnixTimeStampToDateTime (dataInvite.lastInviteDate);
				// An earlier day's ids are cleared before the new ones are added, so after this
				// callback listInvited holds only today's requests.
				if ( !Singleton<Utility>.Instance.IsSameDay (System.DateTime.Now, dt )) {
					dataInvite.listInvited.Clear();
					newInviteDate = true;
				}
				// Stamped on every success, which makes CanInvite return false for the rest of the
				// day.
				dataInvite.lastInviteDate = Singleton<Utility>.Instance.GetUnixTime();
				dataInvite.listInvited.AddRange(listUid);
				dataInvite.listInvitedUid.AddRange(invitedUser);

				int remainReward = MAX_INVITE_PER_DAY - GetTodayInvitedNumber();

				// The reward message is created only on the first successful invite of a day.
				if(newInviteDate == true) 
				{
					// new msg
					Singleton<DataMessage>.Instance.CreateSystemMessage("Invite users reward", "2" , null);
				}

				foreach(string uid in dataInvite.listInvited)
				{
					Debug.Log("InviteFriends user_id = " + uid);
				}

				SaveInviteData();
				inviteResult = true;
			}

			// The callback also runs on failure, with false, but never runs when the call returned
			// early because isInited was false.
			if(callback != null) 
			{
				callback(inviteResult);
			}
		});
	}
		
	void SaveInviteData()
	{
        Singleton<GameSaveData>.Instance.Save<DataInviteSave>(DataInviteSave.saveDataName, dataInvite);
	}

	public List<UserItem> GetSendableFriendList()
	{
		List<UserItem> listItems = new List<UserItem> ();
		List<UserItem> users = listInAppFriends;
		// GetSentList is empty unless something was sent today, so only today's recipients are
		// filtered out.
		List<string> listSended = Singleton<DataMessage>.Instance.GetSentList();
		int today_remain = Singleton<DataMessage>.Instance.GetRemainSendNumber();
		for(int i=0; i<users.Count; i++) 
		{
			Debug.Log("GetSendableFriendList ");
			if (listSended.Count>0) {
				int foundIndex = listSended.FindIndex (obj => 
				                                          { 
					return obj == users [i]._id; 
				});
				if (foundIndex != -1) {
					continue;
				}
			}
			listItems.Add (users [i]);
		}
		// Capped at today's remaining sends, keeping the first friends in list order; with none
		// left the list empties.
		int delCount = listItems.Count - today_remain;
		if(delCount > 0)
		{
			listItems.RemoveRange(today_remain, delCount);
		}
		return listItems;
	}

	public List<UserItem> GetAskableFriendList()
	{
		List<UserItem> listItems = new List<UserItem> ();
		List<UserItem> users = listInAppFriends;
		List<string> listSended = Singleton<DataMessage>.Instance.GetAskedForList();
		// Same filter and cap as the send list, checked against today's ask record.
		int today_remain = Singleton<DataMessage>.Instance.GetRemainAskForNumber();
		for(int i=0; i<users.Count; i++) 
		{
			if (listSended.Count>0) {
				int foundIndex = listSended.FindIndex (obj => 
				                                          { 
					return obj == users [i]._id; 
				});
				if (foundIndex != -1) {
					continue;
				}
			}
			listItems.Add (users [i]);
		}
		int delCount = listItems.Count - today_remain;
		if(delCount > 0)
		{
			listItems.RemoveRange(today_remain, delCount);
		}
		return listItems;
	}

	public void CheckInviteSuccessUsers()
	{
		// Needs a non-empty listInvited, while the match itself is made against listInvitedUid.
		if(dataInvite != null && dataInvite.listInvited.Count > 0)
		{
			// get all friends
			List<UserItem> listFriends = listInAppFriends;
			List<UserItem> listResult = new List<UserItem>(); 
			foreach(UserItem user in listFriends)
			{
				// A matched id is removed, so each invited id produces the acceptance message only
				// once.
				int foundIndex = dataInvite.listInvitedUid.FindIndex (obj => { 
					return obj == user._id; 
				});
				if (foundIndex != -1) {
					listResult.Add(user);
                    dataInvite.listInvitedUid.RemoveAt(foundIndex);
				}
			}

			if(listResult.Count > 0) 
			{
				foreach(UserItem item in listResult)
				{
					string message = item._name + " has accept your invitation.";
					Singleton<DataMessage>.Instance.CreateSystemMessage(message, "2", item);
				}
				// Saved only when something matched, which stores the shortened uid list.
				SaveInviteData();
			}
		}
	}

	public UserItem GetFriend(string uid)
	{
		UserItem uif = null;

		// In-app friends are searched first and invitable friends second; null means neither list
		// has the id.
		uif = listInAppFriends.Find(obj => { return uid == obj._id; });
		if(uif == null)
		{
			uif = listInvitableFriends.Find(obj => { return uid == obj._id; });
		}

		return uif;
	}
}
