/*
 * One QTE input: a key, asked each frame whether the player pressed it (CheckInput). Pressing
 * counts only while input is allowed (InputManager.enableInput).
 */
using UnityEngine;

public class QTEButtonBase
{
	protected int m_iID;
	protected KeyCode m_Key;

	public QTEButtonBase(int id, KeyCode key)
	{
		m_iID = id;
		m_Key = key;
	}

	public int ID
	{
		get { return m_iID; }
	}

	public KeyCode Key
	{
		get { return m_Key; }
	}

	/// <summary>
	/// True in the frame the key went down.
	/// </summary>
	public virtual bool CheckInput()
	{
		return InputManager.GetKeyDown(m_Key);
	}
}
