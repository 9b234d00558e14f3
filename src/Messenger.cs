using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static event table by message name. The first use creates the MessengerHelper object, which
/// empties the table when it is disabled.
/// </summary>
static public class Messenger
{
	static Dictionary<string, Callback> eventTable = new Dictionary<string, Callback>();
	static MessengerHelper messengerHelper;

	static void CheckHelper()
	{
		if (messengerHelper == null)
		{
			messengerHelper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		}
	}

	static public void AddListener(string eventType, Callback handler)
	{
		CheckHelper();
		Callback callback;
		eventTable.TryGetValue(eventType, out callback);
		eventTable[eventType] = callback + handler;
	}

	static public void Broadcast(string eventType)
	{
		CheckHelper();
		Callback callback;
		if (eventTable.TryGetValue(eventType, out callback) && callback != null)
		{
			callback();
		}
	}

	static public void Cleanup()
	{
		eventTable.Clear();
	}
}
