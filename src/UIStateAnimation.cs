/*
 * Plays the states of a UIStateToggleBtn once as a timed frame sequence, then hides it; Start
 * hides the toggle and disables this component until PlayAnimation enables it.
 */
using UnityEngine;

public class UIStateAnimation : MonoBehaviour {

    //--------------------------------
    public UIStateToggleBtn stateUI;
    //--------------------------------

    private float deltaTime;
    private bool isStart;
    private float timecount;
    private int aniLength;
    private int index;

    // Use this for initialization
    void Start()
    {
        if (stateUI == null)
            stateUI = GetComponent<UIStateToggleBtn>();

        if (stateUI != null)
        {
            stateUI.Hide(true);
            stateUI.ignoreClipping = true;
            // Steps run through index aniLength minus one; reaching aniLength stops and hides.
            aniLength = stateUI.States.Length - 1;
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            timecount += GameTime.deltaTime;
            if (timecount >= deltaTime)
            {
                index++;
                if (index >= aniLength)
                {
                    isStart = false;
                    this.enabled = false;
                    stateUI.Hide(true);
                    return;
                }

                stateUI.SetToggleState(index);
                // Leftover time beyond the interval is dropped.
                timecount = 0;
            }
        }
    }

    public void StopAnimation()
    {
        isStart = false;
        this.enabled = false;
        stateUI.Hide(true);
    }
    public void PlayAnimation(float time)
    {
        if (stateUI == null)
            return;
        if (aniLength > 0)
        {
            stateUI.Hide(false);
            stateUI.SetToggleState(0);
            // For 5 states and time 2, aniLength is 4, so each step lasts 0.5 and states 0 to 3
            // show before hiding; one state or none does nothing.
            deltaTime = time / aniLength;
            index = 0;
            timecount = 0;
            this.enabled = true;
            isStart = true;
        }
    }
}
