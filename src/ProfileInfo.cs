/*
 * Editor-only memory inspector. Ctrl+Shift+J takes a snapshot of all loaded objects of the type
 * chosen in m_Type and logs the heap sizes, the ten largest objects and the total. Ctrl+Shift+K
 * only triggers Main's GC. Each snapshot is kept per type in lastObjs, and the next snapshot of
 * the same type is diffed against it, logging objects that disappeared (Miss) and appeared (Add)
 * with their sizes. Sizes are shown through ToM, which turns bytes into megabytes truncated to
 * three decimals.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProfileInfo : MonoBehaviour
{
    public enum ProfileType
    {
        Texture,
        GameObject,
        Mesh,
        Material,
        AnimationClip,
        AudioClip
    }
    public ProfileType m_Type;
    /// <summary>
    /// Indexed by (int)m_Type, so its order must match the ProfileType enum; reordering either one
    /// makes Record inspect the wrong type.
    /// </summary>
    private System.Type[] Types = new System.Type[] { typeof(Texture), typeof(GameObject), typeof(Mesh), typeof(Material), typeof(AnimationClip), typeof(AudioClip) };


    /// <summary>
    /// Holds the last snapshot per type; Record replaces the entry each time, so a diff is always
    /// against the preceding record of that type.
    /// </summary>
    private Dictionary<ProfileType, List<SubItem>> lastObjs = new Dictionary<ProfileType, List<SubItem>>();

    // Use this for initialization
    void Start()
    {
        Profiler.enabled = true;
    }

    void Update()
    {
        // The hotkeys work only in the editor; in a build Update does nothing.
        if (Application.isEditor)
        {
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.J))
            {
                Record();
            }
            if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.K))
            {
                Main.Instance.GC();
            }
        }
    }

    public void Record()
    {
        System.Type type = Types[(int)m_Type];
        // Every entry in Types derives from UnityEngine.Object, so this guard passes for all
        // current enum values and matters only if a non-asset type is added.
        if (type != null && type.IsSubclassOf(typeof(Object))) //仅限于记录资源
        {
            // GC runs before anything is measured, so the heap figures and the object list are
            // taken after it.
            Main.Instance.GC();

            Debug.Log("Profiler :Heap=" + ToM(Profiler.GetMonoHeapSize()) + ",Used=" + ToM(Profiler.GetMonoUsedSize()));

            Object[] objs = Resources.FindObjectsOfTypeAll(type);
            // Ten largest by runtime size; with fewer than ten objects the remaining slots are
            // null, hence the null check in the loop.
            Object[] tops = SortMemory(objs, 10);
            string last = string.Empty;
            foreach (Object obj in tops)
            {
                if (obj != null)
                {
                    last += obj + " using:" + ToM(Profiler.GetRuntimeMemorySize(obj)) + "\n";
                }
            }
            Debug.Log("Detail:" + type.Name + ":" + objs.Length + " / " + ToM(GetAllMemory(objs)) + "\n" + last);

            // Runs only when a previous snapshot of this type exists; the first record of each
            // type produces no change log.
            if (lastObjs.ContainsKey(m_Type))
            {
                List<SubItem> lastitems = lastObjs[m_Type];
                string logitems = string.Empty;

                int missnums = 0;
                uint missmemory = 0;
                int addnums = 0;
                uint addmemory = 0;

                // Miss pass: each previously recorded object that is not among the current objects
                // is counted with its stored size, because the object itself may no longer report
                // one.
                foreach (SubItem lastitem in lastitems)
                {
                    bool finded = false;
                    foreach (Object obj in objs)
                    {
                        if (lastitem.m_Target == obj)
                        {
                            finded = true;
                        }
                    }
                    if (finded == false)
                    {
                        missnums++;
                        missmemory += lastitem.m_Memory;
                        logitems += "Miss:" + lastitem.m_Target + "##" + lastitem.m_Name + "##" + ToM(lastitem.m_Memory) + "\n";
                    }
                }

                // Add pass: each current object that is not in the last snapshot is sized now.
                // Both passes are nested loops, so the cost grows with the old count times the new
                // count.
                foreach (Object obj in objs)
                {
                    bool finded = false;
                    foreach (SubItem lastitem in lastitems)
                    {
                        if (obj == lastitem.m_Target)
                        {
                            finded = true;
                        }
                    }
                    if (finded == false)
                    {
                        addnums++;
                        addmemory += (uint)Profiler.GetRuntimeMemorySize(obj);
                        logitems += "Add:" + obj + "##" + obj.ToString() + "##" + ToM(Profiler.GetRuntimeMemorySize(obj)) + "\n";
                    }
                }

                // The Change log is written only if at least one Miss or Add was found, and its
                // header lists only the nonzero counts.
                if (logitems != string.Empty)
                {
                    string logstart = "Change:";
                    if (missnums > 0)
                    {
                        logstart += "  Miss=" + missnums + "/" + ToM(missmemory);
                    }
                    if (addnums > 0)
                    {
                        logstart += "  Add=" + addnums + "/" + ToM(addmemory);
                    }
                    logstart += "\n" + logitems;
                    Debug.Log(logstart);
                }
            }

            // Build the new snapshot, capturing the name and size now so that a later Miss entry
            // can still print them.
            List<SubItem> items = new List<SubItem>();
            foreach (Object obj in objs)
            {
                SubItem item = new SubItem();
                item.m_Target = obj;
                item.m_Name = obj.ToString();
                if (obj != null)
                {
                    item.m_Memory = (uint)Profiler.GetRuntimeMemorySize(obj);
                }
                else
                {
                    item.m_Memory = 0;
                }
                items.Add(item);
            }
            if (!lastObjs.ContainsKey(m_Type))
            {
                lastObjs.Add(m_Type, items);
            }
            else
            {
                lastObjs[m_Type] = items;
            }
        }
    }

    private static float ToM(int val)
    {
        return ToM((uint)val);
    }

    private static float ToM(uint val)
    {
        // Bytes to megabytes, truncated; for example 3,670,016 bytes / 1024 / 1024 = 3.5.
        return CutFloat(val / 1024f / 1024f, 3);
    }

    private static float CutFloat(float tmp, int count)
    {
        if (count < 0)
        {
            return tmp;
        }
        // Truncates toward zero rather than rounding: 1.23456 with count 3 gives (int)1234.56 =
        // 1234, then 1234 / 1000 = 1.234. A negative count returns the value unchanged.
        return (int)(tmp * Mathf.Pow(10, count)) / Mathf.Pow(10, count);
    }

    private static int GetAllMemory(Object[] objs)
    {
        int last = 0;
        foreach (Object obj in objs)
        {
            last += Profiler.GetRuntimeMemorySize(obj);
        }
        return last;
    }

    /// <summary>
    /// One snapshot entry: the object, its ToString text at record time and its size in bytes at
    /// that time.
    /// </summary>
    public class SubItem
    {
        public Object m_Target;
        public string m_Name;
        public uint m_Memory;
    }

    /// <summary>
    /// Selection by repeated max search. Each round scans the remaining sizes, takes the largest
    /// (the first one on ties, index 0 when all are zero) and removes it from both parallel lists.
    /// Example: sizes 5, 9, 2 with topnum 2 give the size-9 object, then the size-5 object. Once
    /// sizes is empty the remaining rounds do nothing and leave null slots.
    /// </summary>
    private static Object[] SortMemory(Object[] objs, int topnum)
    {
        List<int> sizes = new List<int>();
        List<Object> objectlist = new List<Object>();
        for (int i = 0; i < objs.Length; i++)
        {
            sizes.Add(Profiler.GetRuntimeMemorySize(objs[i]));
            objectlist.Add(objs[i]);
        }

        Object[] res = new Object[topnum];
        int record = 0;
        while (topnum-- != 0)
        {
            if (sizes.Count > 0)
            {
                int maxsize = 0;
                int maxindex = 0;
                for (int i = 0; i < sizes.Count; i++)
                {
                    if (sizes[i] > maxsize)
                    {
                        maxsize = sizes[i];
                        maxindex = i;
                    }
                }
                res[record++] = objectlist[maxindex];
                sizes.RemoveAt(maxindex);
                objectlist.RemoveAt(maxindex);
            }
        }
        return res;
    }
}
