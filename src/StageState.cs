/*
 * Base component for stage objects driven by integer state commands; negative values are reserved
 * here and the rest are left to subclasses. Awake registers the object with StageManager, enables
 * it, and marks it unused if the current scene's save data says so. Read applies either the saved
 * state for this id or m_InitState, in both cases through LoadData and Excute. Subclasses call
 * base.Excute first and act on a command only when it returns true, and SaveData builds the record
 * that Read looks up by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StageState : MonoBehaviour
{
    /// <summary>
    /// Reserved commands: Enable and Disable switch the component, SaveState opts into the save
    /// system, and Unused makes every later Excute return false.
    /// </summary>
    public const int StateEnable = -100;
    public const int StateDisable = -101;
    public const int StateSaveState = -102;
    //休眠调用此，需求不在此关卡系统生成的
    public const int StateUnused = -103;
    public int id = 0;

    protected int m_State = StateEnable;

    public int m_InitState = StateEnable;
    //动态对象
    public bool m_IsDynamic = false;
    //是否数据保存
    private bool m_IsSD= false;
    //新的保存系统适用,否则使用旧的系统
    protected bool m_IsSDEx = true;
    

    //设置物体动态，状态不能是静态取出
    public static void SetDynimicRecursively(GameObject obj, bool bo)
    {
        bool bActive = obj.gameObject.activeSelf;
        obj.SetActive(true);
        StageState[] states = obj.GetComponentsInChildren<StageState>(true);
        foreach (StageState item in states)
        {
            item.m_IsDynamic = bo;
        }
        obj.SetActive(bActive);
    }

    protected virtual void Awake()
    {
        SingletonMono<StageManager>.GetInstance().RegistStage(this);

        SetEnable(true);
        // ReadUnused runs after SetEnable, so a saved Unused state overrides the enabled state set
        // here.
        Reset();

        ReadUnused();
    }
    public virtual void Reset()
    {

    }
    protected virtual void Start()
    {

    }
    public void Read()
    {
        // Dynamic objects ignore saved data and start from m_InitState, as do objects with a zero
        // id, m_IsSDEx unset or no matching record.
        if (m_IsDynamic)
        {
            LoadData(null);
            return;
        }
        if (m_IsSDEx)
        {
            bool bFind = false;
            if (id != 0)
            {
                SaveData.SDSceneDate scene = SDManager.GetCurSceneDate();
                if (scene != null)
                {
                    foreach (SaveData.SDStageState item in scene.StageStateList)
                    {
                        if (item.ID == this.id)
                        {
                            bFind = true;
                            LoadData(item);
                            break;
                        }
                    }
                }
            }
            if (!bFind)
            {
                LoadData(null);
            }
        }
        else
        {
            LoadData(null);
        }
    }
    private void ReadUnused()
    {
        if (m_IsDynamic)
        {

        }
        else if (m_IsSDEx)
        {
            if (id != 0)
            {
                SaveData.SDSceneDate scene = SDManager.GetCurSceneDate();
                if (scene != null)
                {
                    foreach (SaveData.SDStageState item in scene.StageStateList)
                    {
                        if (item.ID == this.id)
                        {
                            // Only a saved Unused state is applied here; any other saved state is
                            // left for Read.
                            if (item.State == StateUnused)
                            {
                                m_State = StateUnused;
                                break;
                            }
                        }
                    }
                }
            }

        }
    }

    public int State
    {
        get { return m_State; }
    }
    /// <summary>
    /// Returns the second-to-last path segment: "关卡2/关卡列表/" is cut at its last slash to "关卡2/关卡列表",
    /// and the part after the remaining last slash, "关卡列表", is kept. A null path gives "其他".
    /// </summary>
    public virtual string GetGroup(string str)
    {
        if (str == null)
        {
            return "其他";
        }
        str = str.Substring(0, str.LastIndexOf("/"));
        str = str.Substring(str.LastIndexOf("/") + 1);
        return str;
    }
    public virtual string GetTitle()
    {
        return string.Empty;
    }
    public virtual Dictionary<string, int> GetCmds()
    {
        return new Dictionary<string, int>();
    }
    public virtual bool Excute(StageGateTriggerArgs args)
    {
        // An unused object ignores every command, Enable and Disable included, and returning false
        // keeps subclasses from acting on it.
        if (m_State == StateUnused)
        {
            return false;
        }
        // Enable only wakes a disabled object; from any other state, such as a subclass's active
        // state, it returns false and changes nothing.
        if (args.State == StateEnable)
        {
            if (m_State != StateEnable)
            {
                if (m_State == StateDisable)
                {
                    SetEnable(true);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (args.State == StateDisable)
        {
            if (m_State != StateDisable)
            {
                SetEnable(false);
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (args.State == StateSaveState)
        {
            m_IsSDEx = true;
            return false;
        }
        else if (args.State == StateUnused)
        {
            m_State = StateUnused;
            return false;
        }
        else
        {
            // Any other command belongs to a subclass; a disabled object is first re-enabled
            // (m_State becomes StateEnable), and true lets the subclass apply the command.
            if (m_State == StateDisable)
            {
                SetEnable(true);
                return true;
            }

            return true;
        }
    }

    public void SendCmd(int state)
    {
        Excute(new StageGateTriggerArgs(null, state));
    }
    /// <summary>
    /// Keeps m_State and Unity's enabled flag in step, so a disabled object also stops getting
    /// Update calls.
    /// </summary>
    public virtual void SetEnable(bool bo)
    {
        m_State = bo ? StateEnable : StateDisable;
        enabled = bo;
    }
    public virtual bool GetEnable()
    {
        return !(m_State == StateDisable);
    }
    public virtual SaveData.SDStageState SaveData()
    {
        // A record is built only for a non-zero id with m_IsSDEx set; a zero id logs a warning,
        // and a non-zero id without m_IsSDEx returns null with no warning.
        if (id != 0 && m_IsSDEx)
        {
            return new SaveData.SDStageState() { ID = this.id, State = m_State };
        }
        else if(id == 0)
        {
            Debug.LogWarning((DU.Warning(gameObject.name, "ID not ", 0)));
            return null;
        }
        return null;
        
    }
    /// <summary>
    /// Both paths go through Excute, so a saved or initial state obeys the same rules as a command
    /// sent at run time.
    /// </summary>
    public virtual void LoadData(SaveData.SDStageState data)
    {
        if (data == null)
        {
            Excute(new StageGateTriggerArgs(null, m_InitState));
        }
        else
        {
            Excute(new StageGateTriggerArgs(null, data.State));
        }
    }
    /// <summary>
    /// Returns the first non-null entry with a matching id; stage is null when nothing matches.
    /// </summary>
    public static bool FindStage(List<StageState> list, int id, out StageState stage)
    {
        foreach (StageState item in list)
        {
            if (item != null && item.id == id)
            {
                stage = item;
                return true;
            }
        }
        stage = null;
        return false;
    }
    
}
