/*
 * The task tracker at the right edge of the play screen: the current task's text. AdjustPosition
 * puts it back against the right edge (after a resolution change).
 */
using UnityEngine;

public class TaskTrackPlane : GUIBase
{
	public const string KEY_OBJ = "EZGUI/TaskTrack";

	public GameObject m_TrackObject;
	public SpriteText m_Text;

	private void Awake()
	{
		RegisterGUI();
	}

	public override bool Init()
	{
		GameObject prefab = ResourceLoader.Load(KEY_OBJ, typeof(GameObject)) as GameObject;
		m_TrackObject = (prefab != null) ? (Instantiate(prefab) as GameObject) : new GameObject("TaskTrack");
		m_TrackObject.name = "TaskTrack";
		Transform text = m_TrackObject.transform.FindChild("Text");
		m_Text = (text != null) ? text.GetComponent<SpriteText>() : null;
		SetParentEx(m_TrackObject);
		AdjustPosition();
		return true;
	}

	public void AdjustPosition()
	{
		if (m_TrackObject == null)
		{
			return;
		}
		UIButton back = m_TrackObject.GetComponent<UIButton>();
		float width = (back != null) ? back.width : 0f;
		m_TrackObject.transform.position = Position(GUI_LAYER.UILAYER_MAIN, GUI_POS.UIPOS_RIGHT, width, 0f);
	}
}
