/*
 * Wraps the Facebook Unity SDK in a singleton component that games call for login, profile,
 * friends, invites, sharing and life requests. Awake runs FB.Init unless the SDK is disabled.
 * Login asks for read permissions and, on success, chains into FetchFBProfile, which stores the
 * user in DataUser, refreshes DataFriends and broadcasts MSG_UpdateUserInfo. Login and
 * FetchFBProfile share the requesting flag, so a second call while one is pending is dropped. The
 * other methods each issue one SDK call and report back through a callback with a success flag, an
 * error string and any parsed data.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class FBSdk : Singleton<FBSdk>
{
	private const string UNKNOWN_ERROR_MESSAGE = "unknown error message";
	private const string friendFilterNone = "None (default)";
	private const string friendFilterUser = "app_users";
	private const string friendFilterNonUser = "app_non_users";
	
	private AndroidJavaObject sdk;
	
	/// <summary>
	/// Set while a Login or profile fetch is pending and cleared in its SDK callback. The friend,
	/// invite, share and message methods neither check nor set it.
	/// </summary>
	private bool requesting;

	/// <summary>
	/// When false, Awake skips Init. FB.IsInitialized then stays false, and Login logs an error and
	/// returns.
	/// </summary>
	private bool enableSdk = true;

	void Awake()
	{
		if (!enableSdk) {
			return;
		}
		
		requesting = false;
		Init();
	}

	public void Init()
	{
        FB.Init(null, null, null);
	}
	
	/// <summary>
	/// The callback is run straight after FB.LogOut and has no null check, so callers must pass
	/// one. The user-info broadcast fires after it.
	/// </summary>
	public void Logout(Callback cb) {
		FB.LogOut();
		cb();
		Messenger.Broadcast(Define.MSG_UpdateUserInfo);
	}
	
	public bool IsInitialized()
	{
		return FB.IsInitialized;
	}
	
	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}
	
	/// <summary>
	/// The callback is never invoked when the call is dropped as a duplicate or because the SDK is
	/// not initialized. In both cases the method only logs.
	/// </summary>
	public void Login(Callback<bool, string> callback = null) {
        if (requesting) {
            Debug.Log("Duplicate request, There is a request under process!");
            return;
        }

        if (!FB.IsInitialized) {
			Debug.LogError("FB.IsInitialized = " + FB.IsInitialized);
            return;
        }
		
		requesting = true;
        var permissions = new List<string>(){"public_profile", "user_friends"};
        FB.LogInWithReadPermissions(permissions, result =>
        {
			// The flag must be cleared before FetchFBProfile runs below. Otherwise that fetch
			// would see a request in progress and return without loading the profile.
			requesting = false;
			bool isLoggedIn = false;
			string errorMsg = string.Empty;
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB.LogInWithReadPermissions FB.IsLoggedIn = " + FB.IsLoggedIn);
				isLoggedIn = true;
                // The profile loads asynchronously, so the callback below can run before DataUser
                // holds the new user.
                FetchFBProfile();
            }
            else
            {
                // This default error text is used when the login fails but the result carries no
                // error string, for example on a cancel with an empty Error.
                string err = "LogInWithReadPermissions unknown error message";
                if (result != null && !string.IsNullOrEmpty(result.Error))
                {
                    Debug.Log("FB.LogInWithReadPermissions result.Error = " + result.Error);
                    err = result.Error;
                }
                errorMsg = err;
            }

			if(callback != null) {
				callback(isLoggedIn, errorMsg);
			}
        });
	}
	
	public void FetchFBProfile() {
		if (requesting) {
			Debug.Log("Duplicate request, There is a request under process!");
			return;
		}

		requesting = true;
		// Only id, name and picture are requested, and OnFetchFBProfile reads exactly these three
		// fields.
		FB.API("/me?fields=id,name,picture", HttpMethod.GET, OnFetchFBProfile, new Dictionary<string, string>{});
	}

	private void OnFetchFBProfile(IGraphResult result) {
		requesting = false;
		string errorMsg = "OnFetchFBProfile unknown error message";

		UserItem user = new UserItem();
		// A null result only clears the flag. Nothing is stored and no broadcast is sent.
		if (result != null) {
			if (string.IsNullOrEmpty(result.Error)) {
				Debug.Log("result.RawResult = " + result.RawResult);
				user._name = result.ResultDictionary["name"].ToString();
				user._id = result.ResultDictionary["id"].ToString();
				
				// The picture URL is nested two levels deep: the JSON
				// {"picture":{"data":{"url":"u"}}} sets _picture to "u".
				var pictureDict = (Dictionary<string, object>)result.ResultDictionary["picture"];
				var dataDict = (Dictionary<string, object>)pictureDict["data"];
				user._picture = dataDict["url"].ToString();
				
				DataUser.Instance.SetUserItem(user);
				DataFriends.Instance.RefreshFriends();
			} else {
				errorMsg = result.Error;
				Debug.Log("FB.FetchFBProfile result.Error = " + result.Error);
			}
			// Sent on both success and Graph error, so listeners refresh either way.
			Messenger.Broadcast(Define.MSG_UpdateUserInfo);
		}
    }
	
    /// <summary>
    /// Expects each object to have the same id, name and picture.data.url shape as the profile
    /// response. It is shared by both friend fetches.
    /// </summary>
    private UserItem UserObj2UserItem(object obj){
	  	var dic = (Dictionary<string, object>)obj;
       	UserItem user = new UserItem();
       	user._id = dic["id"].ToString();
      	user._name = dic["name"].ToString();
      	var pictureDict = (Dictionary<string, object>)dic["picture"];
      	var dataDict = (Dictionary<string, object>)pictureDict["data"];
      	user._picture = dataDict["url"].ToString();
		
		return user;
    }

	#region Friends
	public void FetchInvitableFriends(string uid, Callback<bool, string, List<UserItem>> callback) {
		// Created before the request, so the callback always receives a list, which stays empty on
		// error.
		List<UserItem> invitableFriends = new List<UserItem>();
		//https://developers.facebook.com/docs/games/gamerequests/v2.6#getinvitablefriends
		FB.API("/" + uid + "/invitable_friends?limit=20", HttpMethod.GET, delegate(IGraphResult result) {
			bool success = false;
			string errorMsg = string.Empty;
            if (string.IsNullOrEmpty(result.Error))
            {
				// Each entry of the data array is converted in order. Only the first page of up to
				// 20 entries is read because of the limit parameter.
				var friendsList = (List<object>)result.ResultDictionary["data"];
                foreach (var obj in friendsList) {
					UserItem item = UserObj2UserItem(obj);
					Debug.Log("FetchInvitableFriends user = " + item.ToString());
					invitableFriends.Add(item);
					// Each item is already in the list when its picture fetch starts, so the
					// caller may see items whose picture has not loaded yet.
					item.FetchPicture();
               	}
				success = true;
            }
			else {
				errorMsg = result.Error;
				Debug.Log("OnFetchInvitableFriends errorMsg = " + result.Error);
			}
			
			if(callback != null) {
				callback(success, errorMsg, invitableFriends);
			}
		});
	}
	

	public void FetchFriends(Callback<bool, string, List<UserItem>> callback) {
		List<UserItem> friendList = new List<UserItem>();
		// Asks for the same fields as the profile, so UserObj2UserItem can parse each friend.
		FB.API("/me/friends?fields=id,name,picture&limit=20", HttpMethod.GET, delegate(IGraphResult result) {		
			bool success = false;
			string errorMsg = string.Empty;
			Debug.Log("GetFriends result = " + result.RawResult);
            if (string.IsNullOrEmpty(result.Error))
            {
				var friendsList = (List<object>)result.ResultDictionary["data"];
				// A null data list still counts as success and yields an empty friend list.
				if(friendsList != null){
					foreach (var obj in friendsList) {
						UserItem item = UserObj2UserItem(obj);
						
						friendList.Add(item);
						item.FetchPicture();
	               	}
				}
				
				success = true;
            }
			else {
				errorMsg = result.Error;
				Debug.Log("GetFriends error = " + result.Error);
			}
			
			if(callback != null) {
				callback(success, errorMsg, friendList);
			}
		});
	}
	#endregion Friends
	
	
	/// <summary>
	/// The callback is invoked only on success. An error or a cancel is only logged.
	/// </summary>
	public void Share2All(Callback callback = null) {
		//https://developers.facebook.com/docs/unity/reference/current/FB.Mobile.AppInvite
		System.Uri targetUrl = new System.Uri("https://fb.me/YOUR_APP_LINK_ID"); //FB app_id
		System.Uri appLinkUrl = new System.Uri("https://ss0.bdstatic.com/5aV1bjqh_Q23odCf/static/superman/img/logo/bd_logo1_31bdc765.png"); //png,jpg
		FB.Mobile.AppInvite(targetUrl, appLinkUrl, delegate(IAppInviteResult result) {
			Debug.Log("FB.Mobile.AppInvite result.RawResult = " + result.RawResult);
			if (!string.IsNullOrEmpty(result.Error))
			{
				Debug.Log("FB.Mobile.AppInvite result.Error: " + result.Error);
			}
			else if (result.Cancelled)
			{
				Debug.Log("FB.Mobile.AppInvite result.Cancelled: " + result.Cancelled);
			}
			else
			{
				Debug.Log("FB.Mobile.AppInvite success!");
				if(callback != null){
					callback();	
				}
			}
	   	});
	}
	
	/// <summary>
	/// On success the ids come from the comma-separated "to" field of the result, so "12,34" gives
	/// ["12","34"]. An empty "to" leaves the ids null. A cancel counts as failure.
	/// </summary>
	public void InviteFriends(string[] selectedFriends, Callback<bool, string, string[]> cb) {
		bool success = false;
		int invitedFriendsNum = 10;
		string[] idsArray = null;
		string[] namesArray = null;
		
		var filters = new List<object>();
		filters.Add(friendFilterNonUser);
		
		foreach(var fid in selectedFriends) {
			Debug.Log("selectedFriends fid = " + fid);
		}
		string message = "I am playing Tank Hero, come and join me.";
		string actionType = "invite";
		string title = "Invite friends to Join";
		// The selected ids go to the dialog through "to", and "invite" is passed as the request
		// data.
		FB.AppRequest(
		    message: message,
			to : selectedFriends,
		    filters: null,
			excludeIds: null,
			maxRecipients: default(int?),
			data: actionType,
		    title: title, 
		    callback: delegate(IAppRequestResult result) {
				Debug.Log("InviteFriends FB.AppRequest result = " + result.RawResult);
				string errorMsg = string.Empty;
           		// A cancel without an error string still takes the failure branch, so errorMsg is
           		// empty while success stays false.
           		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
           		{      				
					Debug.Log("result.RawResult = " + result.RawResult);
   					var resultDict = result.ResultDictionary;
   					// The "to" entry of the result dictionary is read directly when building the
   					// id array.
   					string toIds = resultDict["to"].ToString();
   					if(!string.IsNullOrEmpty(toIds)){
       					idsArray = toIds.Split(',');
       					invitedFriendsNum = idsArray.Length;
       				}
           			
           			success = true;
           		}
				else {
					invitedFriendsNum = -1;
					errorMsg = result.Error;
					Debug.Log("FB.InviteFriends result.Error = " + result.Error);
				}
				
				if(cb != null) {
					cb(success, errorMsg, idsArray);
				}
		 });
	}

	/// <summary>
	/// Both url and picture are turned into System.Uri before the SDK call, so an empty or
	/// malformed string throws there and the callback is not run.
	/// </summary>
	public void Share(string toid, string url, string urlTitle, string caption, string description, string picture, string mediasource, Callback<bool> callback = null) {
		bool success = false;
		
		//https://developers.facebook.com/docs/graph-api/guides/a-shareable-url-for-your-mobile-app#browserurl
		FB.FeedShare(
		    toId: toid,
		    link: new System.Uri(url),
		    linkName: urlTitle,
		    linkCaption: caption,
		    linkDescription: description,
		    picture: new System.Uri(picture),
		    mediaSource: mediasource,
		    callback: delegate(IShareResult result) {
				// An error or a user cancel reports false, and anything else reports true.
				if(!string.IsNullOrEmpty(result.Error) || result.Cancelled) { 
					success = false;
				} else {
					success = true;
				}
				
				if(callback != null) {
					callback(success);
				}
		    });
	}
	
	public void AskForLife(string[] ids, Callback<bool, string> callback = null) {
		var filters = new List<object>();
		filters.Add(friendFilterUser);
		
		// ASKFOR requests come back from FetchMessage with action_type "askfor" and go into its
		// received list.
		FB.AppRequest(
		    message: "Ask for lifes",
		    actionType: OGActionType.ASKFOR,
		    objectId: "YOUR_LIFE_OBJECT_ID",
		    to: ids,
		    title: "Send me an extra life",
		    data: "Ask for lifes", 
		    callback: delegate(IAppRequestResult result) {
				bool success = false;
				string errorMsg = string.Empty;
				
				Debug.Log("AskForLife FB.AppRequest result = " + result.RawResult);
           		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
           			success = true;
           		} else {
					errorMsg = result.Error;
					Debug.Log("AskForLife FB.AppRequest result.Erro = " + result.Error);
				}
				
				if(callback != null) {
					callback(success, errorMsg);
				}
		 });
	}
	
	public void SendLife(string[] ids, Callback<bool, string> callback = null) {
		// SEND requests come back from FetchMessage with action_type "send" and go into its sent
		// list.
		FB.AppRequest(
		    message: "Your friend just send you a life",
		    actionType: OGActionType.SEND,
		    objectId: "YOUR_LIFE_OBJECT_ID",
		    to: ids,
		    title: "Send lifes",
		    data: "Send lifes", 
		    callback: delegate(IAppRequestResult result) {
				bool success = false;
				string errorMsg = string.Empty;
				
				Debug.Log("SendLife FB.AppRequest result = " + result.RawResult);
           		if (string.IsNullOrEmpty(result.Error) && !result.Cancelled) {
           			success = true;
           		} else {
					errorMsg = result.Error;
					Debug.Log("SendLife FB.AppRequest result.Error = " + result.Error);
				}
				
				if(callback != null) {
					callback(success, errorMsg);
				}
		 });
	}
	
	//delete ask notification and send notification
	public void DeleteGiftMessage(string id, Callback<bool, string> callback = null) {
		// The id is used as the Graph path itself, so it must be the app-request id returned in
		// FetchMessage's gifts.
		FB.API(id, HttpMethod.DELETE,  delegate(IGraphResult result) {
			bool success = false;
			string errorMsg = string.Empty;
				
			Debug.Log("DeleteGiftMessage FB.API result = " + result.RawResult);
           	if (string.IsNullOrEmpty(result.Error)) {
           		success = true;
           	} else {
				errorMsg = result.Error;
				Debug.Log("DeleteGiftMessage FB.API result.Erro = " + result.Error);
			}
				
			if(callback != null) {
				callback(success, errorMsg);
			}
		}, null);
	}
	
	
	public void FetchMessage(Callback<bool, string, List<FBGift>, List<FBGift>> cb) {
		// Fetches pending app requests with their sender, recipient, data and action type, then
		// sorts them into two lists.
		FB.API("me/apprequests?fields=id,application,to,from,data,message,action_type,object.fields(id),created_time", HttpMethod.GET, delegate(IGraphResult result) {
			bool success = false;
			string errorMsg = string.Empty;
			
			List<FBGift> giftReceived = new List<FBGift>();
			List<FBGift> giftSent = new List<FBGift>();
			
			Debug.Log("GetMessage FB.API result = " + result.RawResult);
			if (string.IsNullOrEmpty(result.Error)) {
				var messages = (List<object>)result.ResultDictionary["data"];
				if(messages != null){
					foreach (var message in messages) {
						var request = (Dictionary<string, object>)message;
						
						// from and to are cast for every request, including ones later skipped for
						// their action_type.
						var nfrom = (Dictionary<string, object>)request["from"];
						var nto = (Dictionary<string, object>)request["to"];
	
				        // Requests without action_type are ignored.
				        if(request.ContainsKey("action_type")) {					
							string action_type = request["action_type"].ToString();
							// Only "send" and "askfor" become gifts. For example, "send" goes to
							// giftSent, "askfor" goes to giftReceived, and any other value is
							// skipped.
							if(action_type !="send" && action_type != "askfor"){
								continue;
							}
							
									FBGift gift = new FBGift(
								        request["id"].ToString(),
					          	        nfrom["id"].ToString(),
					       		        nfrom["name"].ToString(),
						           	    nto["id"].ToString(),
						           	    nto["name"].ToString(),
						           	    request["message"].ToString(),
								        request["created_time"].ToString(),
					               	    request["data"].ToString()
						               );
							if(action_type == "send"){
								giftSent.Add(gift);
							} else {
								giftReceived.Add(gift);
							}
						}
					}
				}

	           	// Reached even when data is null or every request was skipped, giving success with
	           	// two empty lists.
	           	success = true;
				
			} else {
				errorMsg = result.Error;
				Debug.Log("GetFriends error = " + result.Error);
			}
			
			if(cb != null) {
				cb(success, errorMsg, giftReceived, giftSent);
			}
		}, null);
	}

}
