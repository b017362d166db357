/*
 * Plays dialog 1 through the DialogController singleton whenever F is pressed.
 */
using UnityEngine;
public class Test:MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            SingletonMono<DialogController>.GetInstance().PlayDialog(1);
        }
    }
}
