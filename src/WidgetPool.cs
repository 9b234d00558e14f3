using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses shells and effects by prefab name. Pooled objects are not kept across scene loads; the
/// destroyed ones are dropped.
/// </summary>
public class WidgetPool : Singleton<WidgetPool>
{
	Dictionary<string, List<Shell>> shells = new Dictionary<string, List<Shell>>();
	Dictionary<Shell, string> shellPrefabNames = new Dictionary<Shell, string>();
	Dictionary<string, List<SelfDestroyParticle>> particals = new Dictionary<string, List<SelfDestroyParticle>>();

	/// <summary>
	/// An inactive shell of that prefab.
	/// </summary>
	public Shell GetShell(string prefabName)
	{
		Shell shell = Take(shells, prefabName);
		if (shell == null)
		{
			// Forgets the shells destroyed by a scene load.
			Dictionary<Shell, string> live = new Dictionary<Shell, string>();
			foreach (KeyValuePair<Shell, string> pair in shellPrefabNames)
			{
				if (pair.Key != null)
					live.Add(pair.Key, pair.Value);
			}
			shellPrefabNames = live;

			shell = Shell.Create(prefabName);
			shell.SetActive(false);
			shellPrefabNames[shell] = prefabName;
		}
		return shell;
	}

	public void RecycleShell(Shell shell)
	{
		shell.SetActive(false);
		string prefabName;
		if (shellPrefabNames.TryGetValue(shell, out prefabName))
		{
			Keep(shells, prefabName, shell);
		}
	}

	/// <summary>
	/// An inactive effect of that prefab.
	/// </summary>
	public SelfDestroyParticle GetPartical(string prefabName)
	{
		SelfDestroyParticle partical = Take(particals, prefabName);
		if (partical == null)
		{
			partical = SelfDestroyParticle.Create(prefabName);
			partical.SetActive(false);
		}
		return partical;
	}

	public void RecyclePartical(SelfDestroyParticle partical)
	{
		partical.SetActive(false);
		Keep(particals, partical.GetPrefabName(), partical);
	}

	static T Take<T>(Dictionary<string, List<T>> pool, string prefabName) where T : Component
	{
		List<T> list;
		if (!pool.TryGetValue(prefabName, out list))
			return null;
		list.RemoveAll(item => item == null);
		if (list.Count == 0)
			return null;
		T widget = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return widget;
	}

	static void Keep<T>(Dictionary<string, List<T>> pool, string prefabName, T widget) where T : Component
	{
		List<T> list;
		if (!pool.TryGetValue(prefabName, out list))
		{
			list = new List<T>();
			pool[prefabName] = list;
		}
		if (!list.Contains(widget))
			list.Add(widget);
	}
}
