/*
 * Base of the journal pages that the SynopsisPlane (notes, J key) holds: achievements, culture
 * notes, guides and missions. A page fills its data (SetInfo), finds its controls under its prefab
 * (SetComponents), places itself (CorrectPos), and shows one option tab (ActiveOption/ChangeOption)
 * with a list (SetList) whose rows show their content (SetContent) when chosen (ActiveItem). The
 * base versions do nothing; ActiveItem(id) answers false when the page has no such entry.
 */
using UnityEngine;

public class SynopsisChildBase : GUIBase
{
	public virtual void Start()
	{
	}

	public virtual void SetInfo()
	{
	}

	public virtual void CorrectPos()
	{
	}

	public virtual void ActiveOption(int index)
	{
	}

	public virtual void ActiveItem(int option, int index)
	{
	}

	/// <summary>
	/// Opens the entry with this id; false when the page has none.
	/// </summary>
	public virtual bool ActiveItem(int id)
	{
		return false;
	}

	protected virtual void ChangeOption(int index)
	{
	}

	protected virtual void SetComponents(Transform father)
	{
	}

	protected virtual void SetContainerActive(int index, bool active)
	{
	}

	protected virtual void SetContent(int option, int index)
	{
	}

	protected virtual void SetContent(int id)
	{
	}

	protected virtual void SetList(int index)
	{
	}
}
