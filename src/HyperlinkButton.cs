/*
 * Colors the label of a UIButton like a hyperlink: normalColor at start and after the pointer
 * leaves or is released off the button, overColor while the pointer moves over it, and activeColor
 * while it is pressed. Start falls back to the button's own spriteText and registers four input
 * delegates, each reacting to one pointer event.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class HyperlinkButton : MonoBehaviour
{
    public SpriteText text = null;

    public Color overColor = Color.yellow;
    public Color activeColor = Color.white;
    public Color normalColor = Color.red;

	// Use this for initialization
	private void Start () 
    {
        UIButton button = GetComponent<UIButton>();

        if (null == text)
        {
            text = button.spriteText;
        }
	
        // Without any label the method returns before registering delegates, so the handlers never
        // touch a null text.
        if (null == text) { return; }

        text.Color = normalColor;

        button.AddInputDelegate(new EZInputDelegate(ChangeColorOver));
        button.AddInputDelegate(new EZInputDelegate(ChangeColorLeft));
        button.AddInputDelegate(new EZInputDelegate(ChangeColorActive));
        button.AddInputDelegate(new EZInputDelegate(ChangeColorRelease));
	}

    private void ChangeColorOver(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE)
        {
            text.Color = overColor;
        }
    }

    private void ChangeColorLeft(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
        {
            text.Color = normalColor;
        }

    }

    private void ChangeColorActive(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            text.Color = activeColor;
        }

    }

    private void ChangeColorRelease(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            text.Color = normalColor;
        }

    }
}
