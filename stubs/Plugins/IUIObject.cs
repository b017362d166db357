// Stand-in for the sprite UI kit's IUIObject: what every control offers (its object, data and delegates).
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; set; }
	object Data { get; set; }
	void AddInputDelegate(EZInputDelegate del);
	void AddValueChangedDelegate(EZValueChangedDelegate del);
	void OnInput(ref POINTER_INFO ptr);
}
