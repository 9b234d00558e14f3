/*
 * Keeps the player's vitality, capped at 10, and refills one point per 600 seconds counted from
 * recoverBeginTime, a Unix time in seconds where 0 means no refill is running. Awake loads the
 * saved DataUserSave and starts the timer if vitality is not full. It then starts a coroutine that
 * calls UpdateVit every 0.5 s to add earned points and build an mm:ss countdown. CutVitality and
 * AddVitality change vitality and save at once, and the class also holds the user's UserItem and a
 * login that grants a one-time reward.
 */
using UnityEngine;
using System.Collections;
using System;
using Newtonsoft.Json;

public class DataUser : Singleton<DataUser> {

	private const int userVitMax = 10;
	private const int recoverOneVit = 600;  //s
	private const string keyData = "DataUser";

	private DataUserSave dataUserSave;
	private string recoverFormatTime;
	/// <summary>
	/// Serialized form stored under keyData. DataUser's public properties read and write through
	/// it, and their setters do not save, so callers must call Save.
	/// </summary>
	private class DataUserSave {

		public DataUserSave(){
			this.vitality = DataUser.userVitMax;
			this.recoverBeginTime = 0;
			this.userItem = new UserItem();
		}

        public DataUserSave(DataUser me)
        {
			this.vitality = me.vitality;
			this.recoverBeginTime = me.recoverBeginTime;
			this.userItem = me.userItem;
		}

		public int vitality {
			get;
			set;
		}

		public int recoverBeginTime {
			get;
			set;
		}

		public UserItem userItem{
			get;
			set;
		}

		public string ToString(){
			return "vitality = " + vitality + ", recoverBeginTime = " + recoverBeginTime + ", userItem = " + userItem.ToString();
		}
	}
		
	public int vitality {
		get {
			return dataUserSave.vitality;
		}
		set { 
			dataUserSave.vitality = value;
		}
	}

	public int recoverBeginTime {
		get {
			return dataUserSave.recoverBeginTime;
		}
		set { 
			dataUserSave.recoverBeginTime = value;
		}
	}

	public UserItem userItem {
		get {
			return dataUserSave.userItem;
		}
		set {
			dataUserSave.userItem = value;
		}
	}

    /// <summary>
    /// Not part of DataUserSave: it is false on every launch until SetUserItem runs.
    /// </summary>
    public bool fbInfoFetch{ get; private set; }

	void Awake(){
		InitData();
	}

	private void InitData(){
        fbInfoFetch = false;
        try
        {
            // A load that throws is only logged; dataUserSave stays null and is replaced by fresh
            // defaults below.
            dataUserSave = Singleton<GameSaveData>.Instance.Load<DataUserSave>(keyData);
        }catch(Exception e)
        {
            Debug.Log("InitData exception = " + e.Message);
        }

		if (dataUserSave == null) {
			dataUserSave = new DataUserSave();
			Debug.Log("InitData dataUserSave = null, init data, DataUserSave: " + dataUserSave.ToString ());
			Save ();
			
		}

		Debug.Log("InitData DataUserSave: " + dataUserSave.ToString ());

		// A loaded save with vitality not at max and no timer gets a timer starting now, so
		// refilling resumes.
		if (vitality != GetUserVitMax () && recoverBeginTime == 0) {
			recoverBeginTime = Singleton<Utility>.Instance.GetUnixTime ();
            Save ();
		}

		StartCoroutine(OnUpdateVit());
	}

	IEnumerator OnUpdateVit(){
		while (true) {
			UpdateVit();
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Points are counted as whole 600 s steps. Example: 1500 s since start gives 2 points, and the
	/// timer moves on by 1200 s, so the 300 s left over counts toward the next point.
	/// </summary>
	void UpdateVit(){
		if (recoverBeginTime > 0) {
			int nowTime = Singleton<Utility>.Instance.GetUnixTime ();
			int diffTime = nowTime - recoverBeginTime;
			int vit = diffTime / recoverOneVit;
			if (vit >= 1) {
				AddVitality (vit);
				if (vitality < userVitMax) {
					recoverBeginTime += vit * recoverOneVit;
				} else {
					recoverBeginTime = 0;
				}
				Save ();
			}

			if (recoverBeginTime > 0) {
				// Seconds to the next point. For example, a timer started 150 s ago gives 450,
				// shown as 07:30.
				int leftTime = recoverBeginTime + recoverOneVit - nowTime;
				int leftMin = leftTime / 60;
				int leftSec = leftTime % 60;
				recoverFormatTime = string.Format ("{0:D2}:{1:D2}", leftMin, leftSec);
			} else {
				recoverFormatTime = string.Empty;
			}
		}
	}

	/// <summary>
	/// Null until UpdateVit has run with a timer; empty once vitality is full.
	/// </summary>
	public string GetCountDownTime(){
		return recoverFormatTime;
	}

	void Save(){
        Singleton<GameSaveData>.Instance.Save<DataUserSave>(keyData, dataUserSave);
	}

	public void SetUserItem(UserItem aUserItem){
		userItem = aUserItem;
        fbInfoFetch = true;
        Save ();
	}

	public void CutVitality(){
		if (vitality == 0) {
			return;
		}
		vitality--;

		// Only an idle timer is started, so spending during a countdown keeps the progress toward
		// the next point.
		if(recoverBeginTime == 0){
			recoverBeginTime = Singleton<Utility>.Instance.GetUnixTime ();
		}

		Debug.Log ("CutVitality user.vitality = " + vitality);
		Debug.Log ("CutVitality user.recoverBeginTime = " + recoverBeginTime);

		Save ();
	}

	/// <summary>
	/// Caps at userVitMax and stops the timer there; below the cap the timer is left as it is.
	/// </summary>
	public void AddVitality(int vit = 1){
		vitality += vit;
		if (vitality >= userVitMax) {
			vitality = userVitMax;
			recoverBeginTime = 0;
			recoverFormatTime = string.Empty;
		}

		Save ();
	}

	public int GetUserVitMax(){
		return userVitMax;
	}

	public int GetRecoverOneVit(){
		return recoverOneVit;
	}

	public string GetUserAvatar(){
		if (userItem != null && !string.IsNullOrEmpty (userItem._picture)) {
			return userItem._picture;
		}
		return string.Empty;
	}
    
	public void LoginFacebook(Callback<bool> callback){
        Singleton<FBSdk>.Instance.Login((result, errorMsg) =>
        {
            // The reward message and flags are set only on a successful login while DataStatistics
            // reports no Facebook login yet. The callback gets the result either way, and errorMsg
            // is not passed on.
            if (result && !Singleton<DataStatistics>.Instance.hasFacebook)
            {
                Singleton<DataMessage>.Instance.CreateSystemMessage("Login Facebook reward", "5", null);
                Singleton<DataStatistics>.Instance.SetLoginFacebook();
                Singleton<DataStatistics>.Instance.SetShowSurvivalMode(true);                
            }

            if (callback != null)
            {
                callback(result);
            }
        });
    }

	public void LogoutFacebook(){
	}
}
