// Stand-in for the sprite UI kit's UIListItem: a button that is an item of a UIScrollList.
using UnityEngine;

public class UIListItem : UIButton, IUIListObject
{
	public int Index
	{
		get { return m_index; }
		set { m_index = value; }
	}

	public UIScrollList List
	{
		get { return m_list; }
		set { m_list = value; }
	}

	public void Delete()
	{
		if (m_list != null)
			m_list.RemoveItem(this, true);
		else
			Destroy(gameObject);
	}
}
