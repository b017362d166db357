/*
 * Loads the video table once into a dictionary keyed by video id. Play starts a video under a
 * shared "Video" object, using a PlayVideo component, and hides the cursor. When the video ends,
 * OnPlayEnd clears the playing flag, runs each configured script action and destroys the object.
 * The IsPlay flag on each entry is shared state that stops one id from playing twice at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VideoManager : Singleton<VideoManager>
{
    private GameObject VideoParent;
    private bool bIsCreated = false;
    private Dictionary<int, VideoConfig> _VideosTable = new Dictionary<int, VideoConfig>();

    #region 构造
    public VideoManager()
    {
        // Loading here means the table is ready once the singleton exists.
        OnInitialize();
    }
    #endregion

    //根据id得到视频信息
    public VideoConfig GetVideoInfo(int id)
    {
        if (_VideosTable.ContainsKey(id))
        {
            return _VideosTable[id];
        }

        return null;
    }

    //表初始化
    public void OnInitialize()
    {
        if (bIsCreated)
        {
            return;
        }
        List<string> l = NS_RoleBaseFun.RoleBaseFun.LoadConfInAssets("VideoTable");

        if (l == null)
        {
            // bIsCreated stays false, so a later Play call tries to load again.
            return;
        }

        _VideosTable.Clear();
        foreach (string s in l)
        {
            string[] sArray = s.Split(CacheData.separator);

            if (sArray == null)
            {
                continue;
            }
            else
            {
                if (sArray.Length < 4)
                {
                    continue;
                }
                else
                {
                    // Row layout is id, path, show-load-UI flag (1 means true), allow style, then
                    // pairs of script id and parameter. For example, 5, clip, 1, 0, 31, 10099
                    // gives ID 5, bIsShowLoadUI true, AllowStyle 0 and one action with ScriptID 31
                    // and Par "10099".
                    int i = 0;
                    int id = System.Convert.ToInt32(sArray[i]);

                    // A repeated id is logged and skipped, so the first row with that id wins.
                    if (_VideosTable.ContainsKey(id))
                    {
                        Debug.LogError("Video config id is error!");
                    }
                    else
                    {
                        VideoConfig vc = new VideoConfig();
                        vc.ID = id;
                        i++;
                        vc.Path = sArray[i];
                        i++;
                        vc.bIsShowLoadUI = System.Convert.ToInt32(sArray[i]) == 1 ? true : false;
                        i++;
                        vc.AllowStyle = System.Convert.ToInt32(sArray[i]);
                        i++;

                        #region 执行表
                        for (; i < sArray.Length; i++)
                        {
                            // A trailing field with no partner is dropped; Actions stays null when
                            // a row has no pairs.
                            if (i + 1 >= sArray.Length)
                            {
                                continue;
                            }
                            if (vc.Actions == null)
                            {
                                vc.Actions = new List<VideoConfig.ExcuteAction>();
                            }

                            VideoManager.VideoConfig.ExcuteAction act = new VideoConfig.ExcuteAction();
                            act.ScriptID = System.Convert.ToInt32(sArray[i]);
                            i++;
                            act.Par = sArray[i];

                            vc.Actions.Add(act);
                        }
                        #endregion

                        _VideosTable.Add(id, vc);
                    }
                }
            }
        }
        bIsCreated = true;
    }

    //播放
    public void Play(int id)
    {
        if (!bIsCreated)
        {
            OnInitialize();
        }
        // Unknown ids and ids already playing are ignored, so repeated calls do not stack copies
        // of one video.
        if (!_VideosTable.ContainsKey(id) || _VideosTable[id].IsPlay)
        {
            return;
        }

        // All video objects share one parent, found by name or created, so Stop can reach them
        // with one broadcast.
        VideoParent = GameObject.Find("Video");
        if (VideoParent == null)
        {
            VideoParent = new GameObject("Video");
        }
        GameObject go = new GameObject(id.ToString());
        go.transform.parent = VideoParent.transform;
        go.transform.localScale = new Vector3(0, 0, 1);;

        var tv = go.AddComponent<PlayVideo>();
        // Set before playback starts; only OnPlayEnd clears it.
        _VideosTable[id].IsPlay = true;
        MouseManager.ShowCursor(false);
        tv.Play(_VideosTable[id]);
    }

    //停止播放
    public void Stop(int id)
    {
        if (!_VideosTable.ContainsKey(id) || !_VideosTable[id].IsPlay || VideoParent == null)
        {
            return;
        }

        VideoParent.BroadcastMessage("StopKill", id);
    }

    //播放完成回调
    public void OnPlayEnd(PlayVideo tv)
    {
        if(tv == null || tv._Video == null || !_VideosTable.ContainsKey(tv._Video.ID))
        {
            return;
        }

        //播放完成对应执行的脚本
        int id = tv._Video.ID;
        // Cleared first so the same video can be played again, even by a script run below.
        _VideosTable[id].IsPlay = false;
        tv.gameObject.SetActive(false);
        if (_VideosTable[id].Actions != null)
        {
            foreach (VideoConfig.ExcuteAction ac in _VideosTable[id].Actions)
            {
                // Actions whose script id has no module name are skipped.
                if(string.IsNullOrEmpty(GameData.Instance.ScrMan.GetScrModNameByID(ac.ScriptID)))
                {
                    continue;
                }
                int par = FantasyTools.Toolset.Get<int>(ac.Par);
                GameData.Instance.ScrMan.Exec(ac.ScriptID, par);
                //打开创角面板
                if (ac.ScriptID == 31 && par == 10099)
                {
                    Main.Instance.StartCoroutine(ShowLoadPlane());
                }
            }
        }
        GameObject.Destroy(tv.gameObject);
    }
    /// <summary>
    /// Retries once per fixed update, each time as a new coroutine on Main, until the LandPlane GUI
    /// exists, then shows it.
    /// </summary>
    IEnumerator ShowLoadPlane()
    {
        if (EZGUIManager.GetInstance().GetGUI<LandPlane>() != null)
        {
            EZGUIManager.GetInstance().GetGUI<LandPlane>().Show();
        }
        else
        {
            yield return new WaitForFixedUpdate();
            Main.Instance.StartCoroutine(ShowLoadPlane());
        }
    }
    #region 视频配置
    public class VideoConfig
    {
        public int ID;
        public string Path;
        public bool bIsShowLoadUI;
        public int AllowStyle = 2;//是否允许Esc跳过0不允许按esc退出视频播放 ，1允许按esc退出视频播放，2允许读网络资源的时候来退出视频3 没有任何判断
        public List<ExcuteAction> Actions;

        //是否播放
        public bool IsPlay;

        //执行
        public class ExcuteAction
        {
            public int ScriptID;
            public string Par;
        }
    }
    #endregion
}
