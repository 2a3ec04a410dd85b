// Stand-in for the NGUI user-interface kit: its helpers (EventDelegate, BetterList, NGUITools).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A callback kept in a list of callbacks, such as a tween's onFinished.
/// </summary>
[System.Serializable]
public class EventDelegate {
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback Call) { callback = Call; }

	public void Execute() {
		if(callback != null) callback();
	}

	/// <summary>
	/// Runs each delegate that is in the list when the call starts and still in it when its turn
	/// comes; delegates added meanwhile wait for the next call.
	/// </summary>
	public static void Execute(List<EventDelegate> List) {
		if(List == null) return;
		foreach(EventDelegate Del in List.ToArray()) {
			if(Del != null && List.Contains(Del)) Del.Execute();
		}
	}

	public static void Set(List<EventDelegate> List, Callback Call) { Set(List, new EventDelegate(Call)); }

	public static void Set(List<EventDelegate> List, EventDelegate Del) {
		List.Clear();
		if(Del != null) List.Add(Del);
	}

	public static void Add(List<EventDelegate> List, Callback Call) { Add(List, new EventDelegate(Call)); }

	/// <summary>
	/// Adds the delegate unless it, or one with the same callback, is already there.
	/// </summary>
	public static void Add(List<EventDelegate> List, EventDelegate Del) {
		if(Del == null) return;
		foreach(EventDelegate Old in List) {
			if(Old == Del || (Old != null && Old.callback == Del.callback)) return;
		}
		List.Add(Del);
	}

	/// <summary>
	/// Removes the delegate and any with the same callback; true if one went.
	/// </summary>
	public static bool Remove(List<EventDelegate> List, EventDelegate Del) {
		if(List == null || Del == null) return false;
		return List.RemoveAll(Old => Old == Del || (Old != null && Old.callback == Del.callback)) > 0;
	}
}

/// <summary>
/// NGUI's growable list: an array and a count.
/// </summary>
public class BetterList<T> {
	public T[] buffer = new T[8];
	public int size = 0;

	public void Add(T Item) {
		if(size == buffer.Length) System.Array.Resize(ref buffer, buffer.Length * 2);
		buffer[size++] = Item;
	}

	public IEnumerator<T> GetEnumerator() {
		for(int i = 0; i < size; i++) yield return buffer[i];
	}
}

/// <summary>
/// NGUI's helper functions.
/// </summary>
public static class NGUITools {
	/// <summary>
	/// Clones Prefab under Parent at local zero, unrotated and unscaled, on Parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject Parent, GameObject Prefab) {
		GameObject Child = UnityEngine.Object.Instantiate(Prefab);
		if(Child == null || Parent == null) return Child;
		Transform T = Child.transform;
		T.SetParent(Parent.transform, false);
		T.localPosition = Vector3.zero;
		T.localRotation = Quaternion.identity;
		T.localScale = Vector3.one;
		Child.layer = Parent.layer;
		return Child;
	}
}
