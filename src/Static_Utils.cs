/*
 * Static helpers, hosted on a MonoBehaviour, for making child objects with a component, searching
 * and copying transform hierarchies, swapping objects, recursive activation, instantiating under a
 * parent, joining strings and parsing hex colours. ReplaceGameObject relies on
 * CopyTransformsRecurse. Both initTransformByLocal overloads copy through
 * LoadMachine.InstantiateObject before reparenting.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
///   Provides some basic utility and helper methods.
///   这个类中的东西是无状态的
/// </summary>
public class Static_Utils : MonoBehaviour
{

	// factory

	/// <summary>
	///   Creates a new child GameObject carrying the given component.
	///   新建一个带指定组件的子物体
	/// </summary>
	/// <typeparam name="T">The kind of component to add.
	///                     类型</typeparam>
	/// <param name="Caller">The Component that is calling this method.
	///                      当前MonoBehaviour组件</param>
	/// <returns>
	///   The newly created component.
	///   一个新建的Mono组件
	/// </returns>
	public static T newScriptedGO<T>(Component Caller) where T : MonoBehaviour
	{
		GameObject go = new GameObject();
		string typeStr = typeof(T).ToString();
		go.name = typeStr;
		go.transform.parent = Caller.transform;
		go.AddComponent(typeof(T));
		// The component is fetched back by the same type-name string used for the object's name,
		// then cast to T.
		Component t = go.GetComponent(typeStr);
		return (T)t;
	}
	/// <summary>
	///   Searches all children of the given transform for the given name.
	///   子节点深度搜寻
	/// </summary>
	/// <param name="t">The transform whose children to search</param>
	/// <param name="s">The name of the transform to look for.</param>
	/// <returns>The transform with the given name, or null if nothing
	///          matched.
	///          相应的transform，或者没有找到则为null</returns>
	public static Transform deepSearch(Transform t, string s)
	{
		Transform tf;
		tf = t.Find(s);
		// Direct children are checked first; only then does the search descend depth-first, so a
		// deep match under an earlier child beats a shallower match under a later one.
		if (tf != null) return tf;
		else
		{
			//深度查找方式
			foreach (Transform tch in t)
			{
				tf = deepSearch(tch, s);
				if (tf != null) return tf;
			}
		}
		return null;
	}

	/// <summary>
	///   Copies the transform (position and rotation) from one
	///   transform to another.
	///   将一个节点的位置和旋转复制到另一个节点(包括孩子节点)
	/// </summary>
	/// <param name="src">The source transform.
	///                   资源transform</param>
	/// <param name="dst">The destination transform.
	///                   目标transform</param>
	public static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		// The parent pose is written before the children's, so their world values end up correct.
		// A dst child with no same-named direct child in src keeps its pose.
		foreach (Transform child in dst)
		{
			// match the transform with the same name
			Transform curSrc = src.Find(child.name);
			if(curSrc)
			{
				CopyTransformsRecurse(curSrc, child);
			}
		}
	}
	
	/// <summary>
	///   Replaces the game object, keeping (most) it's position/rotation
	/// values.
	///   替换物体
	/// </summary>
	/// <param name="oldGo">The old game object.
	///                     旧物品</param>
	/// <param name="newGo">The new game object.
	///                     新物体</param>
	public static void ReplaceGameObject(GameObject oldGo, GameObject newGo)
	{
		// match it in the hierarchy
		if (oldGo.transform.parent)
		{
			// newGo keeps its current parent when oldGo sits at the root.
			newGo.transform.parent = oldGo.transform.parent;
		}
		
		// match all of the transforms
		CopyTransformsRecurse(oldGo.transform, newGo.transform);
		
		// destroy the old object
		Destroy(oldGo.gameObject);
	}
	/// <summary>
	/// 设置当前tf及其孩子节点的激活状态
	/// </summary>
	public static void SetActiveChildren(Transform tf, bool active)
	{
		if(tf==null)return;
		// Sets this object before recursing into every descendant.
		tf.gameObject.SetActive(active);
		foreach(Transform tfitem in tf)
		{
			SetActiveChildren(tfitem, active);
		}
	}
	
	/// <summary>
	///   Instantiates the given GameObject under the given parent.
	/// 将GameObject放在指定的父物体下
	/// </summary>
	/// <returns>
	///   The instantiated GameObject.
	/// 被初始化的GameObject
	/// </returns>
	/// <param name="go">The object to instantiate.
	/// 需要被初始化的对象</param>
	public static GameObject initTransformByLocal(GameObject go, GameObject parent)
	{
		if (go == null || parent == null) return null;
		go = (GameObject)LoadMachine.InstantiateObject(go);
		// The fresh instance's world pose is read before parenting and reapplied as local values.
		// An instance at (0,1,0) under an unrotated, unit-scale parent at (5,0,0) ends at world
		// (5,1,0).
		Vector3 pos = go.transform.position;
		Quaternion rot = go.transform.rotation;
		go.transform.parent = parent.transform;
		//由于之前的那个位置和这个parent的坐标系是统一的，只不过parent有自己的坐标系，在自己的坐标系位置不断循环运行,
		//所以现在将其直接设置为原来的位置就可以了.
		go.transform.localPosition = pos;
		go.transform.localRotation = rot;
		return go;
	}

	///<summary>
	///将物体创建到父类物体上，并和父类同participant
	///</summary>
	///<parameter name="go">
	///创建对象
	///</parameter>
	///<parameter name="perant">
	///参考物体
	///</parameter>
	///<parameter name="pos">
	///参考的位置
	///</parameter>
	///<parameter name="rot">
	///参考的旋转角度
	///</parameter>
	///<returns>
	///返回创建的物体
	///</returns>
	public static GameObject initTransformByLocal(GameObject go, GameObject parent, Vector3 pos, Vector3 rot)
	{
		if (go == null || parent == null) return null;
		go = (GameObject)LoadMachine.InstantiateObject(go);
		go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		// rot holds Euler angles in degrees.
		go.transform.localRotation = Quaternion.Euler(rot);
		return go;
	}
	/// <summary>
	/// 测试时使用的一个函数用来显示ArrayList内容
	/// </summary>
	public static string ArrayToString(System.Collections.ArrayList arr)
	{
		// Starts as null, so an empty list returns null; the first append treats null as empty.
		string infor = null;
		foreach (System.Object obj in arr)
		{
			infor += obj.ToString();
		}
		return infor;
	}

	public static string ListToString(List<string> strList)
	{
		string res = string.Empty;
		foreach (var item in strList)
		{
			// Items are trimmed and joined with no separator: ["a ", " b"] gives "ab", and an
			// empty list gives an empty string.
			res += item.Trim();

		}
		return res;
	}
	/// <summary>
	///        解析颜色
	/// </summary>
	public static Color ParseHexColor(string str)
	{
		Color color = Color.black;
		// Expects RRGGBB or RRGGBBAA with no prefix. Shorter input returns black, and non-hex
		// characters make int.Parse throw FormatException.
		if (str.Length < 6) return color;
		int r = int.Parse(str.Substring(0, 2), NumberStyles.AllowHexSpecifier);
		int g = int.Parse(str.Substring(2, 2), NumberStyles.AllowHexSpecifier);
		int b = int.Parse(str.Substring(4, 2), NumberStyles.AllowHexSpecifier);
		int a = 255;
		// Alpha is read only at exactly eight characters; a seven- or nine-character string keeps
		// 255.
		if (str.Length == 8)
			a = int.Parse(str.Substring(6, 2), NumberStyles.AllowHexSpecifier);
		// "FF8000" gives r 255, g 128, b 0, so about (1, 0.5, 0, 1); multiplying by white leaves
		// it unchanged.
		return Color.white * new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}
}
