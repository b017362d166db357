/*
 * Wraps one file path with whole-file byte reads and writes and tab-separated text reads and
 * writes. Open and Close manage a stream kept in a field, and Open must come before Close. The
 * byte and text methods each open and close their own stream and never use that field. Text is
 * stored as a flat list of fields separated by tabs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityUtility
{
    public class CFile
    {
        string m_strPath;
        FileStream m_cFileStream;

        public CFile(string path)
        {
            m_strPath = path;
        }

        public void Open()
        {
            if (!File.Exists(m_strPath))
            {
                Debug.LogError("There is No file in the path: " + m_strPath);
            }

            // FileMode.Open throws when the file is missing, so a missing file still ends in an
            // exception after the error is logged.
            m_cFileStream = File.Open(m_strPath, FileMode.Open);
        }

        public void Close()
        {
            m_cFileStream.Close();
        }

        public bool WriteBytesAll(byte[] data)
        {
            FileStream stream;

            if (!File.Exists(m_strPath))
            {
                stream = File.Create(m_strPath);
            }
            else
            {
                // Truncate empties the existing contents, so shorter data leaves no old tail
                // behind.
                stream = File.Open(m_strPath, FileMode.Truncate);
            }

            stream.Write(data, 0, data.Length);
            stream.Close();

            return true;
        }

        public byte[] ReadBytesAll()
        {
            if (!File.Exists(m_strPath))
            {
                // Returns null rather than an empty array when the file does not exist.
                return null;
            }

            FileStream stream = File.Open(m_strPath, FileMode.Open);

            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            stream.Close();

            return data;

        }

        public List<string> ReadTextAll()
        {
            string[] datas = File.ReadAllLines(m_strPath, Encoding.UTF8);
            List<string> strs = new List<string>();
            foreach (string s in datas)
            {
                // Splits each line on tabs and drops empty fields, so consecutive tabs count as
                // one separator.
                string[] ss = s.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string str in ss)
                {
                    // Skips any field whose first character is a carriage return.
                    if (str[0] == '\r')
                        continue;
                    strs.Add(str);
                }
            }
            return strs;
        }

        public bool WriteTextAll(List<string> str)
        {
            StreamWriter sw = new StreamWriter(m_strPath);

            StringBuilder sb = new StringBuilder();
            foreach (string s in str)
            {
                sb.Append(s);
                // Every item, the last included, is followed by a tab and no newline is written.
                // ReadTextAll therefore gets back the same items from one line, except empty ones.
                sb.Append("\t");
            }

            sw.Write(sb);
            sw.Close();

            return true;
        }
    }
}
