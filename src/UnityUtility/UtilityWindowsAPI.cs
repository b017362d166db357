/*
 * Moves the mouse cursor to screen coordinates by loading SetCursorPos from User32.dll through
 * CDllModule and calling it, returning its success flag.
 */
using UnityEngine;

namespace  UnityUtility
{
    public class UtilityWindowsAPI
    {
        public UtilityWindowsAPI()
        {
        }

        private delegate bool SetMousePosition(int x, int y);

        public static bool SetCursorPos(int x,int y)
        {
            CDllModule module = new CDllModule("User32.dll");
            SetMousePosition func = (SetMousePosition)module.GetAPI("SetCursorPos", typeof(SetMousePosition));
            return func(x,y);
        }


    }
}
