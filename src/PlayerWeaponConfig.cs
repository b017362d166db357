/*
 * Reads one text line per weapon and stores each line by ID. A line holds an ID and eight vectors:
 * left and right hand positions and angles, in a closed and an open state. Reading happens once,
 * in the constructor. Every getter returns null for an ID that is absent. Three fixed IDs, 100,
 * 200 and 300, act as the default big sword, double sword and magic entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class PlayerWeaponConfig : Singleton<PlayerWeaponConfig> 
{
    private const int DEFAULT_SWORD = 100;
    private const int DEFAULT_DSWORD = 200;
    private const int DEFAULT_MAGIC = 300;

    private const string CONFIG_PATH = "conf/PlayerWeaponConfig";

    /// <summary>
    /// Holds one weapon's hand placement set. Its properties are set only by ReadData, so a fresh
    /// Data has ID 0 and zero vectors until a line is read into it.
    /// </summary>
    public class Data
    {
        public Data()
        {
        }

        public int ID
        {
            get;
            private set;
        }
        
        public Vector3 LeftClosePos
        {
            get;
            private set;
        }

        public Vector3 LeftCloseAngle
        {
            get;
            private set;
        }

        public Vector3 LeftOpenPos
        {
            get;
            private set;
        }

        public Vector3 LeftOpenAngle
        {
            get;
            private set;
        }

        public Vector3 RightClosePos
        {
            get;
            private set;
        }

        public Vector3 RightCloseAngle
        {
            get;
            private set;
        }

        public Vector3 RightOpenPos
        {
            get;
            private set;
        }

        public Vector3 RightOpenAngle
        {
            get;
            private set;
        }

        /// <summary>
        /// Splits on tabs and line breaks and drops empty pieces. It then needs at least nine
        /// fields in this order: ID, left close pos, left close angle, left open pos, left open
        /// angle, and the same four for the right hand. Fewer fields throw index out of range, and
        /// fields past nine are ignored.
        /// </summary>
        public void ReadData(string s)
        {
            string [] tempStr = s.Split(new char[] { '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);

            int index = 0;
            ID = int.Parse(tempStr[index++]);

            LeftClosePos = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            LeftCloseAngle = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            LeftOpenPos = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            LeftOpenAngle = UtilityStringData.GetVector3FromStr(tempStr[index++]);

            RightClosePos = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            RightCloseAngle = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            RightOpenPos = UtilityStringData.GetVector3FromStr(tempStr[index++]);
            RightOpenAngle = UtilityStringData.GetVector3FromStr(tempStr[index++]);
        }
    };

    /// <summary>
    /// Keyed by the ID in each line's first field.
    /// </summary>
    Dictionary<int, Data> weaponData = new Dictionary<int,Data>();

    public PlayerWeaponConfig()
    {
        ReadData();
    }

    public Data GetWeaponData(int id)
    {
        if (weaponData.ContainsKey(id))
        {
            return weaponData[id];
        }

        return null;
    }

    /// <summary>
    /// These default getters differ only in the fixed ID they look up. Each returns null when the
    /// file has no line with that ID.
    /// </summary>
    public Data GetDefaultBigSword()
    {
        if (weaponData.ContainsKey(DEFAULT_SWORD))
        {
            return weaponData[DEFAULT_SWORD];
        }

        return null;
    }

    public Data GetDefaultDoubleSword()
    {
        if (weaponData.ContainsKey(DEFAULT_DSWORD))
        {
            return weaponData[DEFAULT_DSWORD];
        }

        return null;
    }

    public Data GetDefaultMagic()
    {
        if (weaponData.ContainsKey(DEFAULT_MAGIC))
        {
            return weaponData[DEFAULT_MAGIC];
        }

        return null;
    }

    void ReadData()
    {        
        TextAsset msText = (TextAsset)ResourceLoader.Load(CONFIG_PATH, typeof(TextAsset));

        using (StringReader sr = new StringReader(msText.text))
        {
            // Peek returns -1 only at the end of the text, so the last line is read even without a
            // trailing newline.
            while (sr.Peek() >= 0)
            {
                // Trimming before the checks turns whitespace-only lines into empty ones, which
                // are skipped. It also lets a # preceded by spaces still mark a comment line.
                string s = sr.ReadLine();

                // 去掉默认的换行符
                s = s.Trim();

                // 跳过以#开头的调试信息
                if (s.StartsWith("#") || string.IsNullOrEmpty(s) || s.StartsWith("\n"))
                {
                    continue;
                }

                // A repeated weapon ID makes Add throw, which stops the load partway.
                Data data = new Data();
                data.ReadData(s);
                weaponData.Add(data.ID, data);
            }
        }
    }
}
