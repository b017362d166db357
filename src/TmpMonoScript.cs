/*
 * While a collider tagged Player is inside this trigger, F10 is bound through KeyManager to Call,
 * which sends a jump event to role 1's control module. Leaving the trigger removes the binding.
 */
using UnityEngine;

public class TmpMonoScript:MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter(Collider Collision)
    {
        if ( Collision.gameObject.tag == "Player")
        {
            KeyManager.addNormalKey(KeyCode.F10, new Callback(Call));
        }
    }
    public void OnTriggerExit(Collider Collision)
    {
        if (Collision.gameObject.tag == "Player")
        {
            KeyManager.removeNormalKey(KeyCode.F10);
        }
    }


    void Call()
    {
        Role role = SceneManager.RoleMan.GetRole(1);
        ModControlMFS _ModControMFS = (ModControlMFS)(role.GetModule(MODULE_TYPE.MT_CONTROL_MFS));
        _ModControMFS.ChangeState(new ControlEventJump(true, 305f, "Tcol1"));
    }


}
