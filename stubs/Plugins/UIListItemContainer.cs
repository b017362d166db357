// Stand-in for the sprite UI kit's UIListItemContainer: a list item made of child controls and texts, found by path.
using UnityEngine;

public class UIListItemContainer : AutoSpriteControlBase, IUIListObject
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

	/// <summary>The control at that path under the item (null when none).</summary>
	public IUIObject GetElement(string path)
	{
		Transform t = transform.Find(path);
		if (t == null)
			return null;
		return t.GetComponent<AutoSpriteControlBase>();
	}

	/// <summary>The text at that path under the item (null when none).</summary>
	public SpriteText GetTextElement(string path)
	{
		Transform t = transform.Find(path);
		return t != null ? t.GetComponent<SpriteText>() : null;
	}
}
