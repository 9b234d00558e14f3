// Stands in for the Facebook SDK (Facebook.Unity): answers from an in-memory graph the host fills.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    /// <summary>
    /// Has no POST, unlike the SDK's HttpMethod, which also offers POST.
    /// </summary>
    public enum HttpMethod { GET, DELETE }
    /// <summary>
    /// The SDK's OGActionType also has TURN; this stub offers only SEND and ASKFOR.
    /// </summary>
    public enum OGActionType { SEND, ASKFOR }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface ILoginResult : IResult { }

    internal class Result : IGraphResult, IAppRequestResult, IShareResult, IAppInviteResult, ILoginResult
    {
        public string Error { get; }
        public string RawResult { get; }
        public bool Cancelled { get; }
        public IDictionary<string, object> ResultDictionary { get; }

        Result(Dictionary<string, object> dict, string error, bool cancelled)
        {
            ResultDictionary = dict; Error = error; Cancelled = cancelled;
            RawResult = JsonConvert.SerializeObject(dict);
        }
        public static Result Ok(Dictionary<string, object> dict) => new Result(dict, null, false);
        public static Result Fail(string error) =>
            new Result(new Dictionary<string, object> { ["error"] = new Dictionary<string, object> { ["message"] = error } }, error, false);
        public static Result Cancel() => new Result(new Dictionary<string, object> { ["cancelled"] = true }, null, true);
    }

    // Host side: the graph the answers come from. Requests are the app requests addressed to the user.
    public record GraphUser(string Id, string Name, string Picture);
    public record GraphRequest(string Id, GraphUser From, GraphUser To, string Message, string ActionType, string Data, string CreatedTime);
    public class Graph
    {
        public GraphUser Me;
        public List<GraphUser> Friends = new List<GraphUser>();
        public List<GraphUser> Invitable = new List<GraphUser>();
        public List<GraphRequest> Requests = new List<GraphRequest>();
        public bool LoginAccepted = true;   // false: the login dialog is cancelled
        public bool ShareAccepted = true;   // false: the share dialog is cancelled
        public bool InviteAccepted = true;  // false: the app invite dialog is cancelled
        public bool RequestAccepted = true; // false: an app request dialog is cancelled
    }

    // Host side: what the game sent (successful sends only).
    public record SentRequest(string Id, string Message, OGActionType? ActionType, string ObjectId, string[] To, string Data, string Title);
    public record SentShare(string ToId, Uri Link, string LinkName, string LinkCaption, string LinkDescription, Uri Picture, string MediaSource);
    public record SentInvite(Uri AppLinkUrl, Uri PreviewImageUrl);
    public class SentLog
    {
        public List<SentRequest> Requests = new List<SentRequest>();
        public List<SentShare> Shares = new List<SentShare>();
        public List<SentInvite> Invites = new List<SentInvite>();
        public List<string> Deleted = new List<string>();
    }

    /// <summary>
    /// Callbacks run at once. Every call but Init and LogOut answers an Error while not logged in.
    /// An app request with no recipients answers Cancelled (the dialog closed with nobody chosen); an app
    /// request, a share or an app invite answers Cancelled when the host's graph says its dialog is cancelled.
    /// </summary>
    public static class FB
    {
        public static Graph Graph { get; private set; } = new Graph();
        public static SentLog Sent { get; private set; } = new SentLog();
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        static int nextId = 1000;
        const string NotLoggedIn = "not logged in";

        // A restart of the game ends its session only: the graph and what was sent are the service's and stay.
        internal static void HostReset()
        {
            IsInitialized = false; IsLoggedIn = false;
        }

        // The service emptied: a new graph, nothing sent.
        public static void HostClear()
        {
            Graph = new Graph(); Sent = new SentLog(); nextId = 1000;
        }

        /// <summary>
        /// onHideUnity is never called and authResponse is ignored here; the SDK uses them on the
        /// web platforms, where its dialogs can hide the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result r;
            if (!IsInitialized) r = Result.Fail("FB.Init has not been called");
            else if (!Graph.LoginAccepted) r = Result.Cancel();
            else
            {
                IsLoggedIn = true;
                r = Result.Ok(new Dictionary<string, object> {
                    ["access_token"] = "token-" + Graph.Me.Id, ["user_id"] = Graph.Me.Id,
                    ["granted_permissions"] = string.Join(",", permissions ?? Enumerable.Empty<string>()) });
            }
            callback?.Invoke(r);
        }

        public static void LogOut() { IsLoggedIn = false; }

        /// <summary>
        /// formData is ignored and only a few GET paths and DELETE of a request are answered, where
        /// the SDK sends the call on to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, Dictionary<string, string> formData = null)
        {
            callback?.Invoke(IsLoggedIn ? Answer(query, method) : Result.Fail(NotLoggedIn));
        }

        static Result Answer(string query, HttpMethod method)
        {
            string[] pq = query.TrimStart('/').Split('?', 2);
            string[] path = pq[0].Split('/');
            var args = (pq.Length > 1 ? pq[1] : "").Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(a => a.Split('=', 2)).ToDictionary(a => a[0], a => a.Length > 1 ? Uri.UnescapeDataString(a[1]) : "");
            int limit = args.TryGetValue("limit", out var l) ? int.Parse(l) : int.MaxValue;
            List<string> fields = args.TryGetValue("fields", out var f) ? Fields(f) : null;
            bool isMe = path[0] == "me" || (Graph.Me != null && path[0] == Graph.Me.Id);

            if (method == HttpMethod.DELETE)
            {
                if (path.Length != 1 || Graph.Requests.RemoveAll(q => q.Id == path[0]) == 0)
                    return Result.Fail("unknown object: " + pq[0]);
                Sent.Deleted.Add(path[0]);
                return Result.Ok(new Dictionary<string, object> { ["success"] = true });
            }
            if (method != HttpMethod.GET) return Result.Fail("unsupported request: " + method + " " + query);
            if (path.Length == 1 && isMe) return Result.Ok(UserFields(Graph.Me, fields ?? new List<string> { "id", "name" }));
            if (path.Length == 2 && !isMe) return Result.Fail("(#200) " + path[0] + " is not the user of this session");
            if (path.Length == 2 && path[1] == "friends")
                return Data(Graph.Friends.Take(limit).Select(u => UserFields(u, fields ?? new List<string> { "id", "name" })));
            if (path.Length == 2 && path[1] == "invitable_friends")
                return Data(Graph.Invitable.Take(limit).Select(u => UserFields(u, fields ?? new List<string> { "id", "name", "picture" })));
            if (path.Length == 2 && path[1] == "apprequests")
                return Data(Graph.Requests.Take(limit).Select(q => RequestFields(q, fields ?? new List<string> { "id", "from", "to", "message", "created_time" })));
            return Result.Fail("unknown path: " + pq[0]);
        }

        // "id,name,object.fields(id)" -> id, name, object (commas inside brackets kept together).
        static List<string> Fields(string s)
        {
            var list = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == ',' && depth == 0))
                {
                    string name = s.Substring(start, i - start).Split('.', '{', '(')[0].Trim();
                    if (name.Length > 0) list.Add(name);
                    start = i + 1;
                }
                else if (s[i] == '(' || s[i] == '{') depth++;
                else if (s[i] == ')' || s[i] == '}') depth--;
            }
            return list;
        }

        /// <summary>
        /// Lists come back under data only, with no paging object, and limit just truncates them;
        /// the Graph API also returns paging cursors for further pages.
        /// </summary>
        static Result Data(IEnumerable<Dictionary<string, object>> items) =>
            Result.Ok(new Dictionary<string, object> { ["data"] = items.Cast<object>().ToList() });

        static Dictionary<string, object> UserFields(GraphUser u, List<string> fields)
        {
            var d = new Dictionary<string, object>();
            foreach (var name in fields)
            {
                if (name == "id") d["id"] = u.Id;
                else if (name == "name") d["name"] = u.Name;
                else if (name == "picture")
                    d["picture"] = new Dictionary<string, object> { ["data"] = new Dictionary<string, object> { ["url"] = u.Picture } };
            }
            return d;
        }

        // Fields the graph does not hold (application, object) and unset ones are left out, as the graph does.
        static Dictionary<string, object> RequestFields(GraphRequest q, List<string> fields)
        {
            var d = new Dictionary<string, object>();
            foreach (var name in fields)
            {
                // Nested selections are dropped: from and to always give id and name, whatever
                // subfields the query asked for, unlike the Graph API.
                object v = name switch {
                    "id" => q.Id, "message" => q.Message, "action_type" => q.ActionType, "data" => q.Data, "created_time" => q.CreatedTime,
                    "from" => q.From == null ? null : UserFields(q.From, new List<string> { "id", "name" }),
                    "to" => q.To == null ? null : UserFields(q.To, new List<string> { "id", "name" }),
                    _ => null };
                if (v != null) d[name] = v;
            }
            return d;
        }

        /// <summary>
        /// filters, excludeIds and maxRecipients are ignored here; in the SDK they shape the friend
        /// picker that the dialog shows.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(Request(message, null, null, to, data, title));
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
            string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            callback?.Invoke(Request(message, actionType, objectId, to, data, title));
        }

        static Result Request(string message, OGActionType? actionType, string objectId, IEnumerable<string> to, string data, string title)
        {
            if (!IsLoggedIn) return Result.Fail(NotLoggedIn);
            string[] ids = to?.ToArray() ?? new string[0];
            if (ids.Length == 0 || !Graph.RequestAccepted) return Result.Cancel();
            var sent = new SentRequest((nextId++).ToString(), message, actionType, objectId, ids, data, title);
            Sent.Requests.Add(sent);
            return Result.Ok(new Dictionary<string, object> { ["request"] = sent.Id, ["to"] = string.Join(",", ids) });
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            if (!IsLoggedIn) { callback?.Invoke(Result.Fail(NotLoggedIn)); return; }
            if (!Graph.ShareAccepted) { callback?.Invoke(Result.Cancel()); return; }
            Sent.Shares.Add(new SentShare(toId, link, linkName, linkCaption, linkDescription, picture, mediaSource));
            callback?.Invoke(Result.Ok(new Dictionary<string, object> { ["id"] = Graph.Me.Id + "_" + nextId++ }));
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                if (!IsLoggedIn) { callback?.Invoke(Result.Fail(NotLoggedIn)); return; }
                if (!Graph.InviteAccepted) { callback?.Invoke(Result.Cancel()); return; }
                Sent.Invites.Add(new SentInvite(appLinkUrl, previewImageUrl));
                callback?.Invoke(Result.Ok(new Dictionary<string, object> { ["didComplete"] = true }));
            }
        }
    }
}
