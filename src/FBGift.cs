/*
 * Holds a gift record as eight strings. The constructor fills them and logs the ids, message and
 * time, and the protected setters keep other classes from changing the values afterwards.
 */
using UnityEngine;

public class FBGift{

	/// <summary>
	/// The parameter order differs from the assignment order: both ids and names come before
	/// message, dateTime and data.
	/// </summary>
	public FBGift(string id, string fromId, string fromName, string toId, string toName, string message, string dateTime, string data)
    {
		this.id = id;
		this.message = message;
		this.dateTime = dateTime;
		this.fromId = fromId;
		this.fromName = fromName;
		this.toId = toId;
		this.toName = toName;
		this.data = data;

		Debug.Log ("FBGift constructor id = " + id + ", fromId = " + fromId + ", toId = " + toId + ", message = " + message + ", dateTime = " + dateTime);
	}

	public string id {
		get;
		protected set;
	}
	public string message {
		get;
		protected set;
	}
	public string dateTime {
		get;
		protected set;
	}
	public string fromId {
		get;
		protected set;
	}
	public string fromName {
		get;
		protected set;
	}
	public string toId {
		get;
		protected set;
	}
	public string toName {
		get;
		protected set;
	}
	public string data {
		get;
		protected set;
	}
}
