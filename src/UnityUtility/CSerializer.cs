/*
 * Binary reader and writer for the exported .dt data files. BeginWrite opens an in-memory buffer,
 * the Write overloads append values (little-endian; strings as a 32-bit byte count followed by
 * UTF-8 bytes; Vector3 as three floats), GetWriteBytes returns what was written and EndWrite
 * releases the buffer. BeginRead takes a whole file's bytes and the Read methods consume them in
 * the order they were written; EndRead releases the buffer.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace UnityUtility
{
    public class CSerializer
    {
        MemoryStream m_cStream;
        BinaryWriter m_cWriter;
        BinaryReader m_cReader;

        public CSerializer()
        {
        }

        public void BeginWrite()
        {
            m_cStream = new MemoryStream();
            m_cWriter = new BinaryWriter(m_cStream, Encoding.UTF8);
        }

        public byte[] GetWriteBytes()
        {
            if (m_cWriter == null)
                return new byte[0];
            m_cWriter.Flush();
            return m_cStream.ToArray();
        }

        public void EndWrite()
        {
            if (m_cWriter != null)
                m_cWriter.Close();
            m_cWriter = null;
            m_cStream = null;
        }

        /// <summary>
        /// A null array (CFile.ReadBytesAll of a missing file) reads as an empty buffer, so the
        /// first Read throws EndOfStreamException.
        /// </summary>
        public void BeginRead(byte[] data)
        {
            m_cStream = new MemoryStream(data ?? new byte[0], false);
            m_cReader = new BinaryReader(m_cStream, Encoding.UTF8);
        }

        public void EndRead()
        {
            if (m_cReader != null)
                m_cReader.Close();
            m_cReader = null;
            m_cStream = null;
        }

        public void Write(int value) { m_cWriter.Write(value); }
        public void Write(short value) { m_cWriter.Write(value); }
        public void Write(float value) { m_cWriter.Write(value); }
        public void Write(bool value) { m_cWriter.Write(value); }

        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            m_cWriter.Write(bytes.Length);
            m_cWriter.Write(bytes);
        }

        public void Write(Vector3 value)
        {
            m_cWriter.Write(value.x);
            m_cWriter.Write(value.y);
            m_cWriter.Write(value.z);
        }

        public int ReadInt32() { return m_cReader.ReadInt32(); }
        public short ReadInt16() { return m_cReader.ReadInt16(); }
        public float ReadFloat() { return m_cReader.ReadSingle(); }
        public bool ReadBool() { return m_cReader.ReadBoolean(); }

        public string ReadStr()
        {
            int length = m_cReader.ReadInt32();
            if (length <= 0)
                return string.Empty;
            byte[] bytes = m_cReader.ReadBytes(length);
            if (bytes.Length < length)
                throw new EndOfStreamException();
            return Encoding.UTF8.GetString(bytes);
        }

        public Vector3 ReadVector3()
        {
            float x = m_cReader.ReadSingle();
            float y = m_cReader.ReadSingle();
            float z = m_cReader.ReadSingle();
            return new Vector3(x, y, z);
        }
    }
}
