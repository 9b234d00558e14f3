/*
 * Drives the menu scene's social features through a scripted fake of the Facebook service and
 * checks the results. The features covered are login and logout, invites, asking for and sending
 * lives, replying to requests, stored messages, sharing and app invites. Each test first seeds
 * `FB.Graph` with a profile, friends, invitable users and pending requests. It then loads
 * `MenuSence`, presses buttons or calls the data singletons, and reads back the singletons, the UI
 * objects and the `FB.Sent` record. `Restart` tests check which state outlives a game restart: the
 * service side survives, the login does not, and stored messages are reloaded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

/// <summary>Facebook login, friends, invites, lives and messages in the menu scene.</summary>
public class SocialTests : GameTest
{
    /// <summary>
    /// The logged-in profile; every request built by `Req` is addressed to this user, id "100".
    /// </summary>
    static readonly GraphUser Me = new GraphUser("100", "Me", "");
    static GraphUser Friend(int i) => new GraphUser("f" + i, "Friend" + i, "");
    static GraphRequest Req(string id, GraphUser from, string type, string data) =>
        new GraphRequest(id, from, Me, "msg " + id, type, data, "2024-05-01T10:00:00+0000");

    /// <summary>
    /// Seeds the fake service before a scene loads. Friends get ids f0..f(n-1) and invitable users
    /// get i0..i(n-1), so tests can assert on ids without looking them up.
    /// </summary>
    static void FillGraph(int friends, int invitable, params GraphRequest[] requests)
    {
        FB.Graph.Me = Me;
        for (int i = 0; i < friends; i++) FB.Graph.Friends.Add(Friend(i));
        for (int i = 0; i < invitable; i++) FB.Graph.Invitable.Add(new GraphUser("i" + i, "Inv" + i, ""));
        FB.Graph.Requests.AddRange(requests);
    }

    /// <summary>
    /// Logs in straight through `DataUser` rather than the options button, for tests that only need
    /// a session. A null argument is passed where other tests would give a callback.
    /// </summary>
    static void LoginInMenu()
    {
        EngineHost.LoadScene("MenuSence");
        Singleton<DataUser>.Instance.LoginFacebook(null);
    }

    /// <summary>
    /// Received gifts and system messages, as opposed to `GetListSendMessage`, which holds the
    /// requests waiting for a reply.
    /// </summary>
    static List<DataMessageItem> Gifts => Singleton<DataMessage>.Instance.GetListGetMessage();
    static UIFirendsItemAskStr[] Items(Transform grid) => grid.GetComponentsInChildren<UIFirendsItemAskStr>();

    [Fact] // FBSdk initialises itself, so the login answers
    public void FacebookLoginFromOptions_StoresProfileFriendsMessages_RewardsOnce_LogoutConfirmed()
    {
        FillGraph(2, 1, Req("g1", Friend(0), "send", "Send lifes"));
        EngineHost.LoadScene("MenuSence");
        UIOptions options = CtrlMenuUIController.uiOption;
        options.Show();
        Press(options, "LoginBtn");

        UserItem user = Singleton<DataUser>.Instance.userItem;
        // The stored user takes its id and name from the graph profile `Me`.
        Assert.Equal(("100", "Me"), (user._id, user._name));
        Assert.Equal("Me", options.mUserName.text);
        Assert.True(options.mLogoutBtn.activeSelf && !options.mLoginBtn.activeSelf);
        Assert.NotNull(Singleton<DataFriends>.Instance.GetFriend("f1"));
        Assert.Single(Singleton<DataFriends>.Instance.GetInvitableList());
        // The single gift from f0 is filed, followed by one system message whose data "5" is the
        // login reward.
        Assert.Equal(new[] { "f0", "system" }, Gifts.Select(m => m.user._id));
        Assert.Equal("5", Gifts[1].data);
        UITipBoxLoginSucceed tip = CtrlMenuUIController.uiTipBoxLoginSucceed;
        Assert.True(tip.gameObject.activeSelf && tip.mSucceed.activeSelf && !tip.mFail.activeSelf);

        Press(options, "LogoutBtn");
        // The first logout press only opens the confirmation tip; the session stays open until
        // that tip's own button is pressed.
        Assert.True(FB.IsLoggedIn && CtrlMenuUIController.uiTip500_NyLogout.gameObject.activeSelf);
        Press(CtrlMenuUIController.uiTip500_NyLogout, "LogoutBtn");
        Assert.False(FB.IsLoggedIn);
        // Logging out clears the stored user id to null.
        Assert.Null(Singleton<DataUser>.Instance.userItem._id);
        Assert.True(options.mLoginBtn.activeSelf && !options.mLogoutBtn.activeSelf);
        Assert.True(CtrlMenuUIController.uiTipFloatSucceed.mSucceed.activeSelf);

        Press(options, "LoginBtn");
        Assert.True(FB.IsLoggedIn);
        // Logging in a second time adds no second reward message, so the reward is given once per
        // user.
        Assert.Single(Gifts, m => m.data == "5");
    }

    [Fact] // A harmless mistake: the login dialog cancelled
    public void CancelledLogin_ShowsTheFailureTip_AndGivesNoReward()
    {
        FillGraph(1, 0);
        FB.Graph.LoginAccepted = false;
        EngineHost.LoadScene("MenuSence");
        CtrlMenuUIController.uiOption.Show();
        Press(CtrlMenuUIController.uiOption, "LoginBtn");

        UITipBoxLoginSucceed tip = CtrlMenuUIController.uiTipBoxLoginSucceed;
        Assert.True(tip.gameObject.activeSelf && tip.mFail.activeSelf && !tip.mSucceed.activeSelf);
        Assert.True(CtrlMenuUIController.uiOption.mLoginBtn.activeSelf);
        Assert.Empty(Gifts);
        // A cancelled login leaves `hasFacebook` unset and files no messages.
        Assert.False(Singleton<DataStatistics>.Instance.hasFacebook);
    }

    [Fact]
    public void InviteDialog_SendsTheSelected_OneInviteDay_RewardOnce_AcceptanceNoticed()
    {
        FillGraph(0, 3);
        LoginInMenu();
        DataFriends friends = Singleton<DataFriends>.Instance;
        Assert.True(friends.CanInvite());
        UITip600_Invite dialog = CtrlMenuUIController.uiTip600_Invite;
        dialog.Show();
        dialog.CreatInvitableFriendsItem();
        UIFirendsItemAskStr[] items = Items(dialog.GridParent);
        Assert.Equal(3, items.Length);
        // Every invitable friend starts out selected.
        Assert.All(items, i => Assert.True(i.toggle.isOn));
        foreach (UIFirendsItemAskStr i in items)
            i.toggle.isOn = false;
        Press(dialog, "InviteBtn"); // nobody selected: nothing goes out
        Assert.Empty(FB.Sent.Requests);
        items[0].toggle.isOn = items[1].toggle.isOn = true;
        FB.Graph.RequestAccepted = false; // the request dialog cancelled: a failure, the dialog stays
        Press(dialog, "InviteBtn");
        Assert.True(dialog.gameObject.activeSelf && CtrlMenuUIController.uiTipFloatSucceed.mFail.activeSelf);
        // A cancelled request dialog does not count towards today's invites.
        Assert.Equal(0, friends.GetTodayInvitedNumber());
        FB.Graph.RequestAccepted = true;
        Press(dialog, "InviteBtn");

        // `Single()` proves that the cancelled attempt left nothing in `FB.Sent.Requests`; only
        // the second press, for i0 and i1, went out.
        Assert.Equal(new[] { "i0", "i1" }, FB.Sent.Requests.Single().To);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.True(CtrlMenuUIController.uiTipFloatSucceed.mSucceed.activeSelf);
        Assert.Equal(2, friends.GetTodayInvitedNumber());
        Assert.False(friends.CanInvite());
        // Users already invited drop out of the invitable list, so only i2 remains.
        Assert.Equal("i2", friends.GetInvitableList().Single()._id);

        dialog.Show();
        dialog.CreatInvitableFriendsItem();
        Press(dialog, "InviteBtn");
        Assert.Equal(3, friends.GetTodayInvitedNumber());
        // The third invite of the day brings the invite reward message, and it appears exactly
        // once.
        Assert.Single(Gifts, m => m.message == "Invite users reward");

        FB.Graph.Friends.Add(new GraphUser("i0", "Inv0", ""));
        friends.RefreshFriends();
        // The check runs twice to prove an accepted invitation is noticed only once: one
        // acceptance message for i0.
        friends.CheckInviteSuccessUsers();
        friends.CheckInviteSuccessUsers();
        Assert.Single(Gifts, m => m.message == "Inv0 has accept your invitation.");
    }

    [Fact] // With an empty selection sending nothing
    public void AskDialog_AsksTheSelectedForLives_CountsTheDay_ClosingRemovesItems()
    {
        FillGraph(3, 0);
        LoginInMenu();
        UITip600_AskStr dialog = CtrlMenuUIController.uiTip600_AskStr;
        dialog.Show();
        dialog.CreatAskStrFriendsItem();
        Assert.Equal(3, Items(dialog.GridParent).Length);
        // With every friend deselected, the ask button sends nothing.
        dialog.SelectAll(false);
        Press(dialog, "AskForBtn");
        Assert.Empty(FB.Sent.Requests);

        dialog.SelectAll(true);
        Items(dialog.GridParent)[2].toggle.isOn = false;
        Press(dialog, "AskForBtn");
        SentRequest sent = FB.Sent.Requests.Single();
        Assert.Equal(OGActionType.ASKFOR, sent.ActionType);
        Assert.Equal(new[] { "f0", "f1" }, sent.To);
        // Asking two friends leaves 8 asks for the day, so the daily allowance starts at 10.
        Assert.Equal(8, Singleton<DataMessage>.Instance.GetRemainAskForNumber());
        // The analytics event goes through the Android bridge with the number of friends asked,
        // passed as the string "2".
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "onEventParams" && c.args.SequenceEqual(new object[] { "fb_message_askfor", "number", "2" }));
        // Unity destroys objects only after the current frame, so a step is needed before the
        // asked friends' items are gone and only f2 remains.
        EngineHost.Step();
        Assert.Equal("f2", Items(dialog.GridParent).Single().userItem._id);

        Input.SetKeyDown(KeyCode.Escape);
        // The Escape press is handled over the next frames: the dialog closes and its grid is
        // emptied.
        EngineHost.Step(2);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(0, dialog.GridParent.childCount);
    }

    [Fact] // Every friend not yet sent to is offered, up to today's remainder
    public void SendLives_ToOfferedFriends_OffersTheUnsentUpToTheDailyRemainder()
    {
        FillGraph(12, 0);
        LoginInMenu();
        DataFriends friends = Singleton<DataFriends>.Instance;
        // Twelve friends, but only 10 are offered, because the offer is capped at today's
        // remaining sends.
        Assert.Equal(10, friends.GetSendableFriendList().Count);
        bool? ok = null;
        Singleton<DataMessage>.Instance.SendLife2Friends(friends.GetSendableFriendList().Take(3).ToList(), r => ok = r);

        Assert.True(ok);
        SentRequest sent = FB.Sent.Requests.Single();
        Assert.Equal(OGActionType.SEND, sent.ActionType);
        Assert.Equal(new[] { "f0", "f1", "f2" }, sent.To);
        Assert.Equal(7, Singleton<DataMessage>.Instance.GetRemainSendNumber());
        // After sending to f0..f2, the offer is the unsent friends f3..f9, seven entries matching
        // the remainder of 7.
        Assert.Equal(Enumerable.Range(3, 7).Select(i => "f" + i), friends.GetSendableFriendList().Select(u => u._id));
        Assert.Single(Gifts, m => m.message == "Invite users reward");
    }

    [Fact] // Replying to a friend's request, and a failed reply keeping it
    public void ReplyToALifeRequest_SendsALife_RemovesTheRequest_FailureKeepsIt()
    {
        FillGraph(2, 0, Req("a1", Friend(1), "askfor", "Ask for lifes"), Req("a2", Friend(0), "askfor", "Ask for lifes"));
        LoginInMenu();
        List<DataMessageItem> requests = Singleton<DataMessage>.Instance.GetListSendMessage();
        Transform canvas = GameObject.Find("Canvas").transform;
        int replied = 0;
        // The callback counts successful replies, so the test can tell success from failure
        // without reading the UI.
        UIMessageItemSend item = UIMessageItemSend.Create(canvas, requests[0], () => replied++);
        Press(item, "SendBtn");

        Assert.Equal(1, replied);
        SentRequest sent = FB.Sent.Requests.Single();
        Assert.Equal(OGActionType.SEND, sent.ActionType);
        Assert.Equal(new[] { "f1" }, sent.To);
        // A successful reply removes the answered request a1 from the pending list, leaving a2.
        Assert.Equal("a2", requests.Single().id);
        EngineHost.Step();
        // Unity's overloaded equality treats the destroyed item as null after the frame step.
        Assert.True(item == null);

        // Sending while logged out fails: the callback is not called, the request is kept, the
        // item survives and the failure tip shows.
        FB.LogOut();
        UIMessageItemSend other = UIMessageItemSend.Create(canvas, requests[0], () => replied++);
        Press(other, "SendBtn");
        EngineHost.Step();
        Assert.Equal(1, replied);
        Assert.Single(requests);
        Assert.True(other != null && CtrlMenuUIController.uiTipFloatSucceed.mFail.activeSelf);
    }

    [Fact] // Gifts and system messages kept across a restart
    public void Messages_FiledOnePerSender_DeletedOnServer_KeptAcrossRestart_RewardsCollected()
    {
        FillGraph(2, 0, Req("g1", Friend(0), "send", "Send lifes"), Req("g2", Friend(0), "send", "Send lifes"),
            Req("g3", Friend(1), "send", "Send lifes"), Req("a1", Friend(1), "askfor", "Ask for lifes"), Req("x1", Friend(1), null, "other"));
        LoginInMenu();
        // Gifts are kept one per sender. f0's two gifts collapse to the later g2, then g3 from f1,
        // then the login system message.
        Assert.Equal(new[] { "g2", "g3" }, Gifts.Take(2).Select(m => m.id));
        Assert.Equal("system", Gifts[2].user._id);
        Assert.Equal("a1", Singleton<DataMessage>.Instance.GetListSendMessage().Single().id);
        // Every gift and life request handled at login is deleted on the server. The request x1,
        // whose type is null, is left there untouched.
        Assert.Equal(new[] { "g1", "g2", "g3", "a1" }, FB.Sent.Deleted);
        Assert.Equal("x1", FB.Graph.Requests.Single().Id);
        // Lowers vitality so that collecting gifts can raise it without meeting a cap.
        for (int i = 0; i < 6; i++) Singleton<DataUser>.Instance.CutVitality();

        Restart();
        DataMessage messages = Singleton<DataMessage>.Instance;
        Assert.Equal(new[] { "f0", "f1", "system" }, Gifts.Select(m => m.user._id));
        Assert.Equal("a1", messages.GetListSendMessage().Single().id);
        messages.CollectMessageReward(Gifts[0]);
        // Each collected gift adds 5 vitality (5, then 10) and removes itself from the list,
        // leaving only g3.
        Assert.Equal(5, Singleton<DataUser>.Instance.vitality);
        messages.CollectMessageReward(Gifts[1]);
        Assert.Equal(10, Singleton<DataUser>.Instance.vitality);
        Assert.Equal("g3", Gifts.Single().id);

        // A gift fetched on a later login, with no reward to save after it, outlives a restart.
        FB.Graph.Requests.Add(Req("g4", Friend(0), "send", "Send lifes"));
        LoginInMenu();
        Restart();
        Assert.Equal(new[] { "g3", "g4" }, Gifts.Select(m => m.id));
    }

    [Fact] // A kept request shows its sender's cached picture after a restart
    public void KeptRequest_ShowsTheSendersCachedPictureAfterARestart()
    {
        // The picture is a one-byte file in persistent data, referenced by a file URI in the
        // friend's profile.
        string picture = Path.Combine(Application.persistentDataPath, "f0.png");
        File.WriteAllBytes(picture, new byte[] { 1 });
        GraphUser friend = new GraphUser("f0", "Friend0", new System.Uri(picture).AbsoluteUri);
        FillGraph(0, 0, Req("a1", friend, "askfor", "Ask for lifes"));
        FB.Graph.Friends.Add(friend);
        LoginInMenu();
        // Two frames let the sender's picture load and be cached before the restart.
        EngineHost.Step(2);

        Restart();
        DataMessageItem request = Singleton<DataMessage>.Instance.GetListSendMessage().Single();
        // After the restart the item gets a sprite for the kept request with no parent and no
        // callback, which shows the cached picture was loaded.
        Assert.NotNull(UIMessageItemSend.Create(null, request).img.sprite);
    }

    [Fact]
    public void ShareAndAppInvite_GoOutOnlyWhenLoggedIn()
    {
        FillGraph(0, 0);
        EngineHost.LoadScene("MenuSence");
        FBSdk sdk = Singleton<FBSdk>.Instance;
        var shared = new List<bool>();
        int invited = 0;
        // Pass 0 runs logged out and pass 1 logged in. Both calls are made on each pass, so the
        // logged-out calls can be shown to send nothing.
        for (int pass = 0; pass < 2; pass++)
        {
            if (pass == 1) Singleton<DataUser>.Instance.LoginFacebook(null);
            sdk.Share("", "https://example.com/game", "Tank", "Play", "", "https://example.com/p.png", "", r => shared.Add(r));
            sdk.Share2All(() => invited++);
        }
        // A logged-out share answers false and a logged-in one answers true. The app invite calls
        // back only when logged in, so `invited` is 1.
        Assert.Equal(new[] { false, true }, shared);
        Assert.Equal(1, invited);
        Assert.Equal("https://example.com/game", FB.Sent.Shares.Single().Link.ToString());
        Assert.Single(FB.Sent.Invites);
    }

    [Fact] // The share dialog cancelled
    public void CancelledShare_AnswersFalse_SendsNothing()
    {
        FillGraph(0, 0);
        FB.Graph.ShareAccepted = false;
        LoginInMenu();
        var shared = new List<bool>();
        Singleton<FBSdk>.Instance.Share("", "https://example.com/game", "Tank", "Play", "", "https://example.com/p.png", "", r => shared.Add(r));
        // A cancelled share still calls back, with false, and records nothing in `FB.Sent.Shares`.
        Assert.Equal(new[] { false }, shared);
        Assert.Empty(FB.Sent.Shares);
    }

    [Fact] // The app invite dialog cancelled
    public void CancelledAppInvite_CallsNothingBack_SendsNothing()
    {
        FillGraph(0, 0);
        FB.Graph.InviteAccepted = false;
        LoginInMenu();
        int invited = 0;
        Singleton<FBSdk>.Instance.Share2All(() => invited++);
        // Unlike a cancelled share, a cancelled app invite never calls its callback.
        Assert.Equal(0, invited);
        Assert.Empty(FB.Sent.Invites);
    }

    [Fact] // a restart of the game: the service keeps its graph and what was sent, the game is logged out
    public void Restart_KeepsTheServiceSide_LogsTheGameOut()
    {
        FillGraph(2, 0);
        LoginInMenu();
        // Sends one life with no callback, so there is a record of what was sent that the restart
        // must keep.
        Singleton<DataMessage>.Instance.SendLife2Friends(Singleton<DataFriends>.Instance.GetSendableFriendList().Take(1).ToList(), null);

        Restart();
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(new[] { "f0" }, FB.Sent.Requests.Single().To);
        LoginInMenu();
        // After logging in again the friend list is fetched anew from the kept graph.
        Assert.NotNull(Singleton<DataFriends>.Instance.GetFriend("f1"));
    }
}
