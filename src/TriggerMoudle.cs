/*
 * Turns a box collider into a one-way script trigger. On Start it registers its ID, position, size
 * and prefab name with the area manager. When an object with the matching tag stays inside, it
 * runs a script once per visit, passing scriptModID with either scriptDataID or the first extra
 * argument. When that object leaves, one use is taken from triggercount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 包含触发区域信息数据类型
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class TriggerMoudle : MonoBehaviour
{
	/// <summary>
    /// _areaManagement用到的数据结构
	/// </summary>
	public class AreaContent
	{
		public int vAreaID;
		public Vector3 vPos;
		public Vector3 vSize;
        public string PrefabName;
        public AreaContent(int id, Vector3 pos, Vector3 size, string pbName)
		{
			vAreaID = id;
			vPos = pos;
			vSize = size;
            PrefabName = pbName;
		}
	}

    public int ID;                                      /// 触发编号
    public string PrefabName;                           /// 预设名称
    public string Name;                                 /// 名称
    public string className = "TriggerMoudle";          /// 类名称
    public string tagName = "Player";                   /// 标签名称
    public int scriptModID = 2;                         /// 调用脚本的模块的ID
    public int scriptDataID;                            /// 调用脚本数据的ID
    public int triggercount = 1;                        /// 该触发能被触发的次数，默认为1次，-1表示无限次
    public List<string> _args = new List<string>();     /// 存储其他参数
    private Transform triggerTransform;
    private BoxCollider boxCollider;
    /// <summary>
    /// Holds tags, not colliders, so a second object with the same tag cannot re-fire the trigger
    /// until an exit clears the list.
    /// </summary>
    private ArrayList colliderList = new ArrayList();


    /// <summary>
    /// Awake forces the collider into trigger mode so that the OnTrigger callbacks fire instead of
    /// physical collisions.
    /// </summary>
    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.isTrigger = true;
    }

    void Start()
    {
        GameData.Instance.AreaMan.AddArea(new AreaContent(ID, transform.position, boxCollider.size, PrefabName));
    }

    void OnTriggerStay(Collider other)
    {
        if (triggercount > 0 || triggercount == -1)
        {
            // Example: with triggercount 1, entering fires once, leaving drops the count to 0, and
            // every later visit is ignored.
            if (other.tag == tagName && !colliderList.Contains(other.tag))
            {
                colliderList.Add(other.tag);
                DoScriptMoudle();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == tagName)
        {
            CheckCount();
        }
    }

    private void CheckCount()
    {
        if (triggercount > 0 || triggercount == -1)
        {
            if (triggercount > 0)
            {
                triggercount--;
            }

            // Clearing the list lets the next stay run the script again while uses remain; at 0
            // the list is left as it is.
            colliderList.Clear();
        }
    }

    private void DoScriptMoudle()
    {
        if (triggercount > 0 || triggercount == -1)
        {
            // With no extra arguments the integer data ID is passed; otherwise _args[0] is passed
            // as a string in its place.
            if (_args.Count == 0)
            {
                if (MovieManager.MovieMag.IsPlaying())
                    GameData.Instance.ScrMan.Exec(scriptModID, scriptDataID, 0);
                else
                    GameData.Instance.ScrMan.Exec(scriptModID, scriptDataID, 1);
            }
            else
            {
                if (MovieManager.MovieMag.IsPlaying())
                    GameData.Instance.ScrMan.Exec(scriptModID, _args[0], 0);
                else
                    GameData.Instance.ScrMan.Exec(scriptModID, _args[0], 1);
            }
        }
    }
}
