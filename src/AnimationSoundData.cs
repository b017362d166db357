/*
 * Loads the animation-to-sound cue table from a text resource once, when the singleton is
 * constructed, and serves rows by animation id. ReadData turns each meaningful line into a Data,
 * whose own ReadData splits it into fields, and GetData returns the row or null when the id is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 动画与声音关系数据配置
/// </summary>
public class AnimationSoundData : Singleton<AnimationSoundData>
{
    private const string CONFIG_PATH = "conf/AnimationSound";
    public const int DEFAULT_BORN_BEV = 100;
    Dictionary<int, Data> soundData = new Dictionary<int, Data>();

    /// <summary>
    /// 实例化方法
    /// </summary>
    public AnimationSoundData()
    {
        ReadData();
    }

    /// <summary>
    /// 获得配置表
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Data GetData(int id)
    {
        if (!soundData.ContainsKey(id))
        {
            return null;
        }

        return soundData[id];
    }

    /// <summary>
    ///读取生产数据
    /// </summary>    
    private void ReadData()
    {
        TextAsset ta = (TextAsset)ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset));

        using (StringReader sr = new StringReader(ta.text))
        {
            while (sr.Peek() >= 0)
            {
                string str = sr.ReadLine();
                // Trimming first means a line indented before its # is still skipped as a comment,
                // and a whitespace-only line becomes empty and is skipped.
                str = str.Trim();
                if (str.StartsWith("#") || string.IsNullOrEmpty(str) || str.StartsWith("\n"))
                {
                    continue;
                }
                Data data = new Data();
                data.ReadData(str);
                soundData.Add(data.ID, data);
            }
        }
    }

    /// <summary>
    /// 列表，数据的获得类
    /// </summary>
    public class Data
    {
        
        public int ID { get; private set; }                 //动画ID
        public int[] SoundID { get; private set; }                 //音乐ID
        public float[] StartTime { get; private set; }             //对应播音效时间点
        public bool[] EndDestroy { get; private set; }			//该声音是否更随动画结束而销毁

        public void ReadData(string s)
        {
            // Fields are tab-separated: ID is column 0, then the sound ids, start times and
            // end-destroy flags come from columns 1 to 3, each a combined string expanded into an
            // array by UtilityStringData.
            string[] strs = s.Split(new char[] { '\r', '\n', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            ID = int.Parse(strs[0]);
            SoundID = UtilityStringData.GetIntFromCombineStr(strs[1]);
            StartTime = UtilityStringData.GetFloatFromCombineStr(strs[2]);
            EndDestroy = UtilityStringData.GetBooltFromCombineStr(strs[3]);
        }
    }
}
