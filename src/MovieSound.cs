/*
 * The sound track of a cut-scene frame: a list of sounds, each with the time after the frame
 * starts when it plays (through AudioManager, heard everywhere), its sound table id, whether it
 * loops, and the time after the frame starts when it is stopped (0: it plays to its end). The
 * track runs while a sound is still to start or still playing. Cells after the enable flag: the
 * count, then per sound: start time, sound id, loop (0/1), stop time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityUtility;

public class MovieSound : MovieCombine
{
    class SoundEntry
    {
        public float StartTime;
        public int SoundId;
        public bool Loop;
        public float StopTime;
        public SoundData Playing;
        public bool Started;
        public bool Stopped;
    }

    List<SoundEntry> m_lstSound = new List<SoundEntry>();
    float m_fBeginTime;

    public override void Write(CSerializer cs)
    {
        base.Write(cs);
        cs.Write(m_lstSound.Count);
        foreach (SoundEntry e in m_lstSound)
        {
            cs.Write(e.StartTime);
            cs.Write(e.SoundId);
            cs.Write(e.Loop);
            cs.Write(e.StopTime);
        }
    }

    public override void Read(CSerializer cs)
    {
        base.Read(cs);
        m_lstSound.Clear();
        int count = cs.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            SoundEntry e = new SoundEntry();
            e.StartTime = cs.ReadFloat();
            e.SoundId = cs.ReadInt32();
            e.Loop = cs.ReadBool();
            e.StopTime = cs.ReadFloat();
            m_lstSound.Add(e);
        }
    }

    public override void TextRead(List<string> infoList, ref int index)
    {
        base.TextRead(infoList, ref index);
        m_lstSound.Clear();
        int count = Convert.ToInt32(infoList[index++]);
        for (int i = 0; i < count; i++)
        {
            SoundEntry e = new SoundEntry();
            e.StartTime = Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
            e.SoundId = Convert.ToInt32(infoList[index++]);
            e.Loop = Convert.ToInt32(infoList[index++]) != 0;
            e.StopTime = Convert.ToSingle(infoList[index++], System.Globalization.CultureInfo.InvariantCulture);
            m_lstSound.Add(e);
        }
    }

    public override void Clear()
    {
        base.Clear();
        StopAll();
        foreach (SoundEntry e in m_lstSound)
        {
            e.Started = false;
            e.Stopped = false;
            e.Playing = null;
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        StopAll();
    }

    void StopAll()
    {
        foreach (SoundEntry e in m_lstSound)
        {
            if (e.Playing != null)
                SingletonMono<AudioManager>.GetInstance().StopSound(e.Playing.soundIndex, 0f);
            e.Playing = null;
        }
    }

    public override bool Update()
    {
        if (!base.Update())
            return false;
        if (!m_bStart)
        {
            m_bStart = true;
            m_fBeginTime = Time.time;
        }

        float t = Time.time - m_fBeginTime;
        bool running = false;
        foreach (SoundEntry e in m_lstSound)
        {
            if (!e.Started)
            {
                if (t >= e.StartTime)
                {
                    e.Started = true;
                    e.Playing = SingletonMono<AudioManager>.GetInstance().PlaySound(SoundType.gameSound, Vector3.zero, e.SoundId, e.Loop);
                }
                else
                {
                    running = true;
                    continue;
                }
            }
            if (e.Stopped || e.Playing == null)
                continue;
            if (e.StopTime > 0f && t >= e.StopTime)
            {
                SingletonMono<AudioManager>.GetInstance().StopSound(e.Playing.soundIndex, 0f);
                e.Playing = null;
                e.Stopped = true;
                continue;
            }
            if (e.Playing.audioSource != null && (e.Playing.audioSource.isPlaying || e.Loop))
                running = true;
        }
        return running;
    }
}
