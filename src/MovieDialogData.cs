/*
 * Runs one scripted dialog inside a movie and can optionally drive the main camera along an
 * animated rig while the dialog is shown. On its first Update it subscribes to the "game movie"
 * message and starts the dialog through the script manager. If camera work is enabled, it also
 * spawns a camera prefab whose nested DialogCamera parents the main camera under the rig and plays
 * the rig's clip within a time window. The step ends when the message arrives. Update, Clear and
 * Destroy then unsubscribe, hand the main camera back to its saved parent and destroy the prefab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityUtility;
//Movie碌禄掳艧潞禄录砮隆垄,隆拢
public class MovieDialogData : MovieDataBase
{
    int m_iType;
    int m_iId;
    bool m_bDoCamera = false;
    /// <summary>
    /// Placement of the camera prefab (position and Euler angles), plus the clip window and stop
    /// flag that are passed on to DialogCamera; all of them are used only when the camera flag is
    /// set.
    /// </summary>
    Vector3 m_vecPos;
    Vector3 m_vecRot;
    float m_fStartAniTime;
    float m_fEndAniTime;
    bool m_bStop = false;
    DialogCamera m_cDialogCamera;

    public MovieDialogData()
    {
    }

    /// <summary>
    /// The field order here must match Read and TextRead: type, id, camera flag, position,
    /// rotation, start time, end time, stop flag.
    /// </summary>
    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_iType);
        cs.Write(m_iId);

        cs.Write(m_bDoCamera);
        cs.Write(m_vecPos);
        cs.Write(m_vecRot);

        cs.Write(m_fStartAniTime);
        cs.Write(m_fEndAniTime);
        cs.Write(m_bStop);
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_iType = cs.ReadInt32();
        m_iId = cs.ReadInt32();

        m_bDoCamera = cs.ReadBool();
        m_vecPos = cs.ReadVector3();
        m_vecRot = cs.ReadVector3();

        m_fStartAniTime = cs.ReadFloat();
        m_fEndAniTime = cs.ReadFloat();
        m_bStop = cs.ReadBool();
    }

    /// <summary>
    /// Consumes twelve tokens after the base fields. Each vector takes three consecutive tokens in
    /// x, y, z order.
    /// </summary>
    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_iType = System.Convert.ToInt32(infoList[index++]);
        m_iId = System.Convert.ToInt32(infoList[index++]);
        m_bDoCamera = System.Convert.ToBoolean(infoList[index++]);
        float fx = System.Convert.ToSingle(infoList[index++]);
        float fy = System.Convert.ToSingle(infoList[index++]);
        float fz = System.Convert.ToSingle(infoList[index++]);
        m_vecPos = new Vector3(fx, fy, fz );
        fx = System.Convert.ToSingle(infoList[index++]);
        fy = System.Convert.ToSingle(infoList[index++]);
        fz = System.Convert.ToSingle(infoList[index++]);
        m_vecRot = new Vector3(fx, fy, fz);
        m_fStartAniTime = System.Convert.ToSingle(infoList[index++]);
        m_fEndAniTime = System.Convert.ToSingle(infoList[index++]);
        m_bStop = System.Convert.ToBoolean(infoList[index++]);
    }

    /// <summary>
    /// Drops the camera prefab and the message listener of a running dialog so the step can run
    /// again.
    /// </summary>
    public override void Clear()
    {
        // The listener is registered only between the first Update and completion, because Update
        // removes it itself once the step is done. Removing it only in that window avoids a second
        // removal.
        if (m_bStart && !m_bDone)
        {
            Messenger<int, int>.RemoveListener("game movie", OnDialogOver);
        }
        if (m_cMainObj != null)
        {
            // The main camera may still be parented under the prefab, so it is handed back first.
            // Otherwise, destroying the prefab would destroy the camera along with it as a child.
            DetachMainCamera();
            GameObject.Destroy(m_cMainObj);
        }
		base.Clear();
        m_cMainObj = null;
    }

    public override bool Update()
    {
        if (!m_bStart)
        {
            m_bStart = true;
            // The subscription is made before Exec, so a message sent while the dialog is starting
            // can still reach OnDialogOver.
            Messenger<int, int>.AddListener("game movie", OnDialogOver);
            GameData.Instance.ScrMan.Exec(m_iType, m_iId , 0);
            if (m_bDoCamera)
            {
                m_cMainObj = (GameObject)LoadMachine.InstantiateObject(ResourceLoader.Load("Prefabs/Movie/DialogCamera", typeof(GameObject)));
                m_cMainObj.transform.position = m_vecPos;
                m_cMainObj.transform.rotation = Quaternion.Euler(m_vecRot);
                m_cDialogCamera = new DialogCamera();
                // Clear must run before the setters because it zeroes the animation times and the
                // stop flag.
                m_cDialogCamera.Clear();
                m_cDialogCamera.SetStartAniTime(m_fStartAniTime);
                m_cDialogCamera.SetEndAniTime(m_fEndAniTime);
                m_cDialogCamera.SetStop(m_bStop);
                // The main camera's current parent is saved before SetMainObj reparents the camera
                // under the rig, so that DetachMainCamera can restore it.
                m_cCameraParent = Singleton<ActorManager>.GetInstance().MainCamera.transform.parent;
                m_cDialogCamera.SetMainObj(m_cMainObj);
            }
        }
        if (m_bDoCamera)
        {
            // Drives the rig clip on every frame while the dialog is shown, including the frame on
            // which the first call sets it up.
            m_cDialogCamera.Update();
        }
        // m_bDone is set by OnDialogOver. Cleanup happens here on the first Update after that, and
        // returning false ends the step.
        if (m_bDone)
        {
            Messenger<int, int>.RemoveListener("game movie", OnDialogOver);
            if (m_cMainObj != null)
            {
                DetachMainCamera();
                GameObject.Destroy(m_cMainObj);
                m_cMainObj = null;
            }
            return false;
        }
        return true;
    }

    public void OnDialogOver(int type,int id)
    {
        // Type and id are ignored, so any "game movie" message ends this step.
        m_bDone = true;
    }

    public override void Destroy()
    {
        if (m_bStart && !m_bDone)
        {
            Messenger<int, int>.RemoveListener("game movie", OnDialogOver);
        }
		base.Destroy();
        if (m_cMainObj != null)
        {
            DetachMainCamera();
            GameObject.Destroy(m_cMainObj);
            m_cMainObj = null;
        }
    }

    GameObject m_cMainObj;
    Transform m_cCameraParent;

    /// <summary>
    /// Acts only if the main camera is still somewhere under the prefab. The camera is then moved
    /// back to the parent saved at start, and its local offset and rotation are zeroed.
    /// </summary>
    private void DetachMainCamera()
    {
        GameObject cCamera = Singleton<ActorManager>.GetInstance().MainCamera;
        if (cCamera != null && cCamera.transform.IsChildOf(m_cMainObj.transform))
        {
            cCamera.transform.parent = m_cCameraParent;
            cCamera.transform.localPosition = Vector3.zero;
            cCamera.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Plays the rig's "Take 001" clip between a start time and an end time. It also keeps the main
    /// camera attached to the rig's camera node and aimed at the rig's target node.
    /// </summary>
    class DialogCamera
    {
        float m_fStartAniTime = 0f;
        float m_fEndAniTime = 0f;
        bool m_bStop = false;

        float m_fStartTime;
        bool m_bStart = false;
        GameObject m_cMainObj;
        GameObject m_cCameraObj;
        GameObject m_cCameraAttachObj;
        GameObject m_cCameraLookAttachObj;
        Animation m_cAnimation;
        bool m_bAniPingPong = false;
        AnimationState m_cAniState;
        List<Vector3> m_lstPos = new List<Vector3>();
        List<Vector3> m_lstLooking = new List<Vector3>();
        List<float> m_lstCostTime = new List<float>();
        List<GameObject> m_lstCameraTracks = new List<GameObject>();
        List<GameObject> m_lstPosObjs = new List<GameObject>();
        List<GameObject> m_lstLookObjs = new List<GameObject>();
		public DialogCamera()
        {
            m_lstPos.Clear();
            m_lstLooking.Clear();
            m_lstCostTime.Clear();
        }

        /// <summary>
        /// Must be called before Update, which uses the camera, target and animation state found
        /// here. The main camera is reparented to the child named "Camera001" with zero local
        /// offset. The children "A" to "F" are collected only to draw debug lines.
        /// </summary>
        public void SetMainObj(GameObject go)
        {
            m_cCameraObj = Singleton<ActorManager>.GetInstance().MainCamera;
            m_cMainObj = go;
            m_cCameraAttachObj = go.transform.FindChild("Camera001").gameObject;
            m_cCameraObj.transform.parent = m_cCameraAttachObj.transform;
            m_cCameraObj.transform.localPosition = Vector3.zero;
            m_cCameraObj.transform.localRotation = Quaternion.identity;
            m_cCameraLookAttachObj = go.transform.FindChild("Camera001.Target").gameObject;
            m_lstCameraTracks.Add(go.transform.FindChild("A").gameObject);
            m_lstCameraTracks.Add(go.transform.FindChild("B").gameObject);
            m_lstCameraTracks.Add(go.transform.FindChild("C").gameObject);
            m_lstCameraTracks.Add(go.transform.FindChild("D").gameObject);
            m_lstCameraTracks.Add(go.transform.FindChild("E").gameObject);
            m_lstCameraTracks.Add(go.transform.FindChild("F").gameObject);
            m_cAnimation = go.GetComponent<Animation>();
            m_cAniState = m_cAnimation["Take 001"];
        }

        /// <summary>
        /// Also empties the track list, so a following SetMainObj does not append to tracks left
        /// over from an earlier rig.
        /// </summary>
        public void Clear()
        {
            m_bStart = false;
            m_bStop = false;
            m_fStartTime = GameTime.time;
            m_lstLookObjs.Clear();
            m_lstPosObjs.Clear();
            m_cCameraObj = null;
            m_cMainObj = null;
            m_cCameraAttachObj = null;
            m_cCameraLookAttachObj = null;
            m_cAnimation = null;
            m_cAniState = null;
            m_fStartAniTime = 0f;
            m_fEndAniTime = 0f;
            m_bAniPingPong = false;
            m_lstCameraTracks.Clear();
        }

        public void SetStartAniTime(float time)
        {
            m_fStartAniTime = time;
        }

        public void SetEndAniTime(float time)
        {
            m_fEndAniTime = time;
        }

        public void SetStop(bool value)
        {
            m_bStop = value;
        }

        /// <summary>
        /// Update
        /// </summary>
        public bool Update()
        {
            // Starts the clip once, at the start time. Loop wrap keeps the clip from stopping when
            // it reaches its own end.
            if (!m_bStart)
            {
                m_bStart = true;
                m_cAniState.time = m_fStartAniTime;
                m_cAniState.speed = 1;
                m_cAniState.wrapMode = WrapMode.Loop;
                m_cAnimation.Play("Take 001");
            }
            for (int i = 0; i < m_lstCameraTracks.Count - 1; i++)
            {
                Debug.DrawLine(m_lstCameraTracks[i].transform.position, m_lstCameraTracks[i + 1].transform.position, Color.red);
            }
            // Past the end time, the clip either freezes at the end (when the stop flag is set) or
            // turns back. For example, with start 2, end 5 and no stop flag, time runs from 2 to
            // 5, back to 2, then forward again.
            if (m_cAniState.time > m_fEndAniTime)
            {
                if (m_bStop)
                {
                    m_cAniState.speed = 0;
                    m_cAniState.time = m_fEndAniTime;
                }
                else
                {
                    m_bAniPingPong = true;
                    m_cAniState.speed = -1;
                    m_cAniState.time = m_fEndAniTime;
                }
            }
            if (m_cAniState.time <= m_fStartAniTime && m_bAniPingPong)
            {
                m_bAniPingPong = false;
                m_cAniState.speed = 1;
                m_cAniState.time = m_fStartAniTime;
            }
            // Resetting the local position each frame keeps the camera on the animated node, and
            // LookAt aims it at the target node.
            m_cCameraObj.transform.localPosition = Vector3.zero;
            m_cCameraObj.transform.LookAt(m_cCameraLookAttachObj.transform.position);
            return true;
        }
    }
}
