/// <summary>
/// Callback that receives an area ID and an ID, and returns nothing.
/// </summary>
public delegate void OnFeatureEnd(int areaID, int ID);
