/*
 * Title screen controller. At Start it finds the buttons tagged Continue and Loading and points
 * their EZ GUI click callbacks, by method name, at this component. Continue revives the player
 * with role id 1 if that player is dead; Loading writes the running game into save slot saveIdx.
 */
using UnityEngine;

public class ControlOne : MonoBehaviour
{
    private UIButton u_ContinueButton;
    private UIButton u_SaveButton;
    static int saveIdx=1;

    // Use this for initialization
    void Start()
    {
        GameObject ContinueButton = GameObject.FindWithTag("Continue");
        if (ContinueButton != null)
        {
            u_ContinueButton = ContinueButton.GetComponent<UIButton>();
            u_ContinueButton.scriptWithMethodToInvoke = this;
            u_ContinueButton.methodToInvoke = "ContinueButton";
        }
        GameObject LoadingButton = GameObject.FindWithTag("Loading");
        if (LoadingButton != null)
        {
            u_SaveButton = LoadingButton.GetComponent<UIButton>();
            u_SaveButton.scriptWithMethodToInvoke = this;
            u_SaveButton.methodToInvoke = "SaveButton";
        }
    }

    void ContinueButton()
    {
        // If role 1 is missing or is not a Player, the cast gives null and the click does nothing.
        Player player = SceneManager.RoleMan.GetRole(1) as Player;
        if (player != null)
        {
            if (player.IsDead())
                player.Revive();
        }
    }

    // Writes the running game into save slot saveIdx.
    void SaveButton()
    {
        SaveLoadManager.Save((SaveLoadManager.tagSL)saveIdx);
    }

    void QuitButton()
    {
        Main.Quit();
    }
}
