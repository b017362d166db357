// Stand-in for the sprite UI kit's AutoSpriteControlBase: the base of the sprite controls: data, label text, enabled flag,
// input and value-changed delegates, the method to invoke by name.
using System;
using System.Reflection;
using UnityEngine;

public class AutoSpriteControlBase : SpriteRoot, IUIObject, IEZDragDrop
{
	/// <summary>Whatever the game hangs on the control.</summary>
	public object data;
	/// <summary>A disabled control takes no input and keeps its state.</summary>
	public bool controlIsEnabled = true;
	/// <summary>The label; when not set, the SpriteText on this object or on a direct child.</summary>
	public SpriteText spriteText;
	/// <summary>Called by name when the control is clicked (at whenToInvoke).</summary>
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	[SerializeField] string m_text = "";

	EZInputDelegate m_inputDelegate;
	EZValueChangedDelegate m_changeDelegate;

	// List membership (set by UIScrollList).
	internal UIScrollList m_list;
	internal int m_index = -1;

	public object Data
	{
		get { return data; }
		set { data = value; }
	}

	public virtual string Text
	{
		get
		{
			SpriteText st = FindSpriteText();
			return st != null ? st.Text : m_text;
		}
		set
		{
			m_text = value ?? "";
			SpriteText st = FindSpriteText();
			if (st != null)
				st.Text = value;
		}
	}

	internal SpriteText FindSpriteText()
	{
		if (spriteText != null)
			return spriteText;
		SpriteText st = GetComponent<SpriteText>();
		if (st == null)
		{
			Transform t = transform;
			for (int i = 0; i < t.childCount && st == null; i++)
				st = t.GetChild(i).GetComponent<SpriteText>();
		}
		if (st != null)
			spriteText = st;
		return st;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate -= del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate += del;
	}

	/// <summary>
	/// One pointer event: a disabled control ignores it; otherwise the control reacts (HandleInput), then the
	/// input delegates run, and at whenToInvoke the value-changed delegates, the method to invoke and the
	/// owning list (the list item that holds this control) are told.
	/// </summary>
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!controlIsEnabled)
			return;
		HandleInput(ref ptr);
		if (m_inputDelegate != null)
			m_inputDelegate(ref ptr);
		if (ptr.evt == whenToInvoke)
		{
			FireValueChanged();
			InvokeMethod(scriptWithMethodToInvoke, methodToInvoke, this);
			TellList();
		}
	}

	/// <summary>What the control itself does with an event before its delegates run.</summary>
	protected virtual void HandleInput(ref POINTER_INFO ptr)
	{
	}

	protected void FireValueChanged()
	{
		if (m_changeDelegate != null)
			m_changeDelegate(this);
	}

	// The nearest list item at or above this control tells its list that it was clicked.
	void TellList()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			AutoSpriteControlBase[] controls = t.GetComponents<AutoSpriteControlBase>();
			foreach (AutoSpriteControlBase c in controls)
			{
				if (c.m_list != null && c is IUIListObject)
				{
					c.m_list.ItemClicked((IUIListObject)c);
					return;
				}
			}
			if (t.GetComponent<UIScrollList>() != null)
				return;
		}
	}

	/// <summary>Calls the named method (public or not, no argument or one that takes the control) on the script.</summary>
	internal static void InvokeMethod(MonoBehaviour script, string method, IUIObject sender)
	{
		if (script == null || string.IsNullOrEmpty(method))
			return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
			{
				if (m.Name != method)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					Call(m, script, null);
					return;
				}
				if (ps.Length == 1 && (sender == null || ps[0].ParameterType.IsInstanceOfType(sender)))
				{
					Call(m, script, new object[] { sender });
					return;
				}
			}
		}
		Debug.LogWarning("The method " + method + " was not found on " + script.GetType().Name + ".");
	}

	static void Call(MethodInfo m, object target, object[] args)
	{
		try
		{
			m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			if (e.InnerException == null)
				throw;
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
