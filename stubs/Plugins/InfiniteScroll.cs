// Stand-in for the third-party uGUI control InfiniteScroll (a recycling scroll list, vertical here); not the real package.
// A small working replacement: on Start it makes a pool of items from its prototype under itself, handing each to
// OnUpdateItem of the IInfiniteScrollSetup components beside it, calls their OnPostSetupItems, then reports every item
// through onUpdateItem, and again for each item it moves to the other end as the content (this object's RectTransform)
// scrolls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

public class InfiniteScroll : MonoBehaviour
{
	/// <summary>(item index, item object): the item now stands for that index.</summary>
	[Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }

	/// <summary>The item to copy; it is hidden once the pool is made.</summary>
	public RectTransform itemPrototype;
	/// <summary>How many items the pool has (enough to cover the view).</summary>
	public int instantiateItemCount = 9;
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	readonly List<RectTransform> items_ = new List<RectTransform>();
	[NonSerialized] int first_;
	[NonSerialized] Vector2 origin_;
	[NonSerialized] float scale_ = -1f;

	/// <summary>Height of one item: the prototype's.</summary>
	public float ItemScale
	{
		get
		{
			if (scale_ < 0f && itemPrototype != null) scale_ = itemPrototype.sizeDelta.y;
			return Mathf.Max(0f, scale_);
		}
	}

	RectTransform content { get { return transform as RectTransform; } }
	Vector2 contentPosition { get { return content != null ? content.anchoredPosition : (Vector2)transform.localPosition; } }

	void Start()
	{
		if (itemPrototype == null) { UnityEngine.Debug.LogWarning("InfiniteScroll on " + name + " has no item prototype."); return; }
		itemPrototype.gameObject.SetActive(false);
		origin_ = contentPosition;
		for (int i = 0; i < instantiateItemCount; i++)
		{
			RectTransform item = Instantiate(itemPrototype, transform, false);
			item.name = itemPrototype.name + i;
			item.gameObject.SetActive(true);
			place(item, i);
			items_.Add(item);
			setup("OnUpdateItem", i, item.gameObject);
		}
		setup("OnPostSetupItems");
		for (int i = 0; i < items_.Count; i++) onUpdateItem.Invoke(i, items_[i].gameObject);
	}

	/// <summary>Calls the method of IInfiniteScrollSetup (OnUpdateItem or OnPostSetupItems) on each component of this
	/// object that implements the game's interface.</summary>
	void setup(string method, params object[] args)
	{
		foreach (MonoBehaviour c in GetComponents<MonoBehaviour>())
		{
			Type setup = c.GetType().GetInterface("IInfiniteScrollSetup");
			MethodInfo m = setup?.GetMethod(method);
			if (m == null) continue;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
		}
	}

	void place(RectTransform item, int index)
	{
		item.anchoredPosition = new Vector2(0f, -ItemScale * index);
	}

	/// <summary>The index of the item at the top edge, from how far the content has scrolled.</summary>
	int firstIndex()
	{
		if (ItemScale <= 0f) return 0;
		return Mathf.FloorToInt((contentPosition.y - origin_.y) / ItemScale);
	}

	void Update()
	{
		if (items_.Count == 0) return;
		int wanted = firstIndex();
		while (first_ < wanted)
		{
			RectTransform item = items_[0];
			items_.RemoveAt(0);
			items_.Add(item);
			int index = first_ + items_.Count;
			first_++;
			place(item, index);
			onUpdateItem.Invoke(index, item.gameObject);
		}
		while (first_ > wanted)
		{
			RectTransform item = items_[items_.Count - 1];
			items_.RemoveAt(items_.Count - 1);
			items_.Insert(0, item);
			first_--;
			place(item, first_);
			onUpdateItem.Invoke(first_, item.gameObject);
		}
	}
}
