// Stand-in for the sprite UI kit's UIScrollList: holds list items (GameObjects with an IUIListObject) under its object,
// lays them out in a row or column, scrolls them (optionally with a slider) and reports the clicked item.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public enum ORIENTATION
	{
		HORIZONTAL,
		VERTICAL
	}

	public enum ALIGNMENT
	{
		LEFT_TOP,
		CENTER,
		RIGHT_BOTTOM
	}

	public ORIENTATION orientation = ORIENTATION.VERTICAL;
	public ALIGNMENT alignment = ALIGNMENT.CENTER;
	/// <summary>Size of the visible window (x wide, y high).</summary>
	public Vector2 viewableArea = new Vector2(1f, 1f);
	public float itemSpacing;
	public bool touchScroll = true;
	public bool repositionOnEnable = true;
	/// <summary>Objects already in the scene that the list takes as its items when it starts.</summary>
	public GameObject[] sceneItems = new GameObject[0];
	public UISlider slider;
	/// <summary>Called by name on scriptWithMethodToInvoke when an item is clicked.</summary>
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvokeOnSelect = "";
	public object data;

	readonly List<IUIListObject> m_items = new List<IUIListObject>();
	IUIListObject m_selected;
	IUIObject m_lastClicked;
	float m_scrollPos;
	EZInputDelegate m_inputDelegate;
	EZValueChangedDelegate m_changeDelegate;
	bool m_started;

	public List<IUIListObject> items
	{
		get { return m_items; }
	}

	public int Count
	{
		get { return m_items.Count; }
	}

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>The item last clicked or selected (null when none).</summary>
	public IUIListObject SelectedItem
	{
		get { return m_selected; }
	}

	/// <summary>The item last clicked (directly or through a control within it).</summary>
	public IUIObject LastClickedControl
	{
		get { return m_lastClicked; }
	}

	/// <summary>How far the list is scrolled, from 0 (start) to 1 (end).</summary>
	public float scrollPosition
	{
		get { return m_scrollPos; }
		set { ScrollListTo(value); }
	}

	void Start()
	{
		if (m_started)
			return;
		m_started = true;
		if (slider != null)
			slider.AddValueChangedDelegate(SliderMoved);
		if (sceneItems != null)
		{
			foreach (GameObject go in sceneItems)
			{
				if (go != null)
					AddItem(go);
			}
		}
		PositionItems();
	}

	void OnEnable()
	{
		if (repositionOnEnable)
			PositionItems();
	}

	void SliderMoved(IUIObject obj)
	{
		m_scrollPos = slider.Value;
		PositionItems();
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate += del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate += del;
	}

	public void OnInput(ref POINTER_INFO ptr)
	{
		if (m_inputDelegate != null)
			m_inputDelegate(ref ptr);
	}

	/// <summary>Makes a copy of the prefab and adds it at the end of the list.</summary>
	public IUIListObject CreateItem(GameObject prefab)
	{
		return CreateItem(prefab, m_items.Count, null);
	}

	/// <summary>Makes a copy of the prefab with that text and adds it at the end of the list.</summary>
	public IUIListObject CreateItem(GameObject prefab, string text)
	{
		return CreateItem(prefab, m_items.Count, text);
	}

	/// <summary>Makes a copy of the prefab with that text and inserts it at that position.</summary>
	public IUIListObject CreateItem(GameObject prefab, int position, string text)
	{
		if (prefab == null)
			return null;
		GameObject go = Object.Instantiate(prefab);
		go.SetActive(true);
		IUIListObject item = ListObjectOf(go);
		if (text != null)
			item.Text = text;
		InsertItem(item, position);
		return item;
	}

	/// <summary>Adds the object (taking its IUIListObject; one is added when it has none) at the end.</summary>
	public void AddItem(GameObject go)
	{
		if (go != null)
			InsertItem(ListObjectOf(go), m_items.Count);
	}

	public void AddItem(IUIListObject item)
	{
		InsertItem(item, m_items.Count);
	}

	public void InsertItem(GameObject go, int position)
	{
		if (go != null)
			InsertItem(ListObjectOf(go), position);
	}

	/// <summary>Puts the item at that position (clamped), under the list's object, shown.</summary>
	public void InsertItem(IUIListObject item, int position)
	{
		if (item == null)
			return;
		if (item.List != null && item.List != this)
			item.List.TakeOut(item);
		m_items.Remove(item);
		position = Mathf.Clamp(position, 0, m_items.Count);
		m_items.Insert(position, item);
		item.List = this;
		item.transform.parent = transform;
		item.gameObject.SetActive(true);
		PositionItems();
	}

	/// <summary>Takes the item at that index out; destroyed when destroy is true, else kept hidden for a later InsertItem.</summary>
	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= m_items.Count)
			return;
		RemoveItem(m_items[index], destroy);
	}

	/// <summary>Takes the item out; destroyed when destroy is true, else kept hidden for a later InsertItem.</summary>
	public void RemoveItem(IUIListObject item, bool destroy)
	{
		if (item == null || !m_items.Contains(item))
			return;
		TakeOut(item);
		if (destroy)
			Object.Destroy(item.gameObject);
		else
			item.gameObject.SetActive(false);
		PositionItems();
	}

	internal void TakeOut(IUIListObject item)
	{
		m_items.Remove(item);
		item.List = null;
		item.Index = -1;
		if (m_selected == item)
			m_selected = null;
		if (m_lastClicked == item)
			m_lastClicked = null;
		Reindex();
	}

	/// <summary>Takes every item out; destroyed when destroy is true, else kept hidden.</summary>
	public void ClearList(bool destroy)
	{
		List<IUIListObject> old = new List<IUIListObject>(m_items);
		m_items.Clear();
		m_selected = null;
		m_lastClicked = null;
		foreach (IUIListObject item in old)
		{
			item.List = null;
			item.Index = -1;
			if (item.gameObject == null)
				continue;
			if (destroy)
				Object.Destroy(item.gameObject);
			else
				item.gameObject.SetActive(false);
		}
		m_scrollPos = 0f;
		if (slider != null)
			slider.SetValueQuietly(0f);
	}

	public IUIListObject GetItem(int index)
	{
		if (index < 0 || index >= m_items.Count)
			return null;
		return m_items[index];
	}

	/// <summary>Scrolls so that the item at that index comes into view (at once).</summary>
	public void ScrollToItem(int index, float scrollTime)
	{
		if (index < 0 || index >= m_items.Count)
			return;
		float before = 0f;
		for (int i = 0; i < index; i++)
			before += Extent(m_items[i]) + itemSpacing;
		float over = ContentLength() - ViewLength();
		ScrollListTo(over > 0f ? before / over : 0f);
	}

	public void ScrollToItem(IUIListObject item, float scrollTime)
	{
		ScrollToItem(m_items.IndexOf(item), scrollTime);
	}

	public void ScrollListTo(float pos)
	{
		m_scrollPos = Mathf.Clamp01(pos);
		if (slider != null)
			slider.SetValueQuietly(m_scrollPos);
		PositionItems();
	}

	/// <summary>Lays the items out again after the viewable area or spacing changed.</summary>
	public void SetupCameraAndSizes()
	{
		PositionItems();
	}

	public void PositionItems()
	{
		Reindex();
		float view = ViewLength();
		float over = Mathf.Max(0f, ContentLength() - view);
		float start = -view / 2f - m_scrollPos * over;
		if (alignment == ALIGNMENT.CENTER && over <= 0f)
			start = -ContentLength() / 2f;
		else if (alignment == ALIGNMENT.RIGHT_BOTTOM && over <= 0f)
			start = view / 2f - ContentLength();
		float along = start;
		foreach (IUIListObject item in m_items)
		{
			if (item.gameObject == null)
				continue;
			float ext = Extent(item);
			float centre = along + ext / 2f;
			Vector3 p = item.transform.localPosition;
			if (orientation == ORIENTATION.HORIZONTAL)
			{
				p.x = centre;
				p.y = 0f;
			}
			else
			{
				p.x = 0f;
				p.y = -centre;
			}
			item.transform.localPosition = p;
			along += ext + itemSpacing;
		}
	}

	void Reindex()
	{
		for (int i = 0; i < m_items.Count; i++)
			m_items[i].Index = i;
	}

	float ViewLength()
	{
		return orientation == ORIENTATION.HORIZONTAL ? viewableArea.x : viewableArea.y;
	}

	float ContentLength()
	{
		float len = 0f;
		for (int i = 0; i < m_items.Count; i++)
			len += Extent(m_items[i]) + (i > 0 ? itemSpacing : 0f);
		return len;
	}

	// Size of an item along the list: its sprite size, else its largest child sprite, else 1.
	float Extent(IUIListObject item)
	{
		if (item.gameObject == null)
			return 0f;
		float best = 0f;
		foreach (SpriteRoot s in item.gameObject.GetComponentsInChildren<SpriteRoot>(true))
		{
			float e = orientation == ORIENTATION.HORIZONTAL ? s.width : s.height;
			if (s.gameObject == item.gameObject && e > 0f)
				return e;
			best = Mathf.Max(best, e);
		}
		return best > 0f ? best : 1f;
	}

	static IUIListObject ListObjectOf(GameObject go)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			IUIListObject o = c as IUIListObject;
			if (o != null)
				return o;
		}
		return go.AddComponent<UIListItemContainer>();
	}

	/// <summary>An item (or a control in it) was clicked: it becomes the selection, then the list's
	/// value-changed delegates and its method to invoke on select are called.</summary>
	internal void ItemClicked(IUIListObject item)
	{
		m_selected = item;
		m_lastClicked = item;
		if (m_changeDelegate != null)
			m_changeDelegate(this);
		AutoSpriteControlBase.InvokeMethod(scriptWithMethodToInvoke, methodToInvokeOnSelect, this);
	}
}
