// Stand-in for the sprite UI kit's IUIListObject: a control that can be an item of a UIScrollList.
public interface IUIListObject : IUIObject
{
	/// <summary>Position in the owning list, -1 when in none.</summary>
	int Index { get; set; }
	string Text { get; set; }
	/// <summary>The list that holds the item, null when in none.</summary>
	UIScrollList List { get; set; }
	/// <summary>Takes the item out of its list and destroys it.</summary>
	void Delete();
}
