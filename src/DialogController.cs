/*
 * Plays a timed list of dialog lines on a shared TextDialogPlane while a movie runs. PlayDialog
 * loads the lines for an id, allocates one played flag and one closed flag per line, and enables
 * the component. Update then advances a timer and shows each line at its StartTime. It hides the
 * plane at StartTime plus LastTime. StopDialog clears everything and disables the component when
 * every line has closed, the data is missing, or MovieManager reports no movie playing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogController : SingletonMono<DialogController>
{
    List<DialogData.Data> currentData;

    private TextDialogPlane plane;

    public TextDialogPlane Plane
    {
        get
        {
            // Fetched lazily on first use and cached; if the GUI is not found, show and close
            // become no-ops.
            if(plane == null)
                plane = Singleton<EZGUIManager>.GetInstance().GetGUI<TextDialogPlane>();
            return plane;
        }
    }

    private bool isPlaneOpen;

    private float timeSount;

    private bool[] isPlayed;        //防止被多次调用

    private bool[] isClosed;        //防止被多次调用

    private int closeCount;         //打开关闭的对话框个数，如果和列表相同，则是播放完毕

    void Update()
    {
        // A PlayDialog id with no data still enables the component, so this first Update shuts it
        // down again.
        if (currentData == null)
        {
            StopDialog();
            return;
        }

        for (int i = 0; i < currentData.Count; ++i)
        {
            if (!isPlayed[i] && timeSount >= currentData[i].StartTime)
            {
                ShowDialog(currentData[i].Content);
                isPlayed[i] = true;
            }
            if (!isClosed[i] && timeSount >= currentData[i].StartTime + currentData[i].LastTime)
            {
                // All lines share one plane, so any line ending hides it even if a later
                // overlapping line is still showing.
                CloseDialog();
                isClosed[i] = true;
                ++closeCount;
            }
        }

        if (closeCount == currentData.Count)
        {
            StopDialog();
        }

        // The timer advances after the checks, so on the first frame lines with StartTime 0 or
        // less appear at time zero.
        timeSount += GameTime.deltaTime;
        if (!MovieManager.MovieMag.IsPlaying())
        {
            StopDialog();
        }
    }

    public void PlayDialog(int id)
    {
        timeSount = 0;
        closeCount = 0;
        // Hides any line still on screen from an earlier dialog before the new list starts.
        CloseDialog();
        currentData = Singleton<DialogData>.GetInstance().GetDialogData(id);
        if (currentData != null)
        {
            isPlayed = new bool[currentData.Count];
            isClosed = new bool[currentData.Count];
        }
        enabled = true;
    }

    public bool IsPlaying()
    {
        return true;
    }

    public void StopDialog()
    {
        currentData = null;
        isPlayed = null;
        isClosed = null;
        timeSount = 0;
        enabled = false;
        CloseDialog();
    }

    void ShowDialog(string content)
    {
        if (Plane == null)
            return;
        Plane.ShowTextDialog(content);
        isPlaneOpen = true;
    }

    void CloseDialog()
    {
        if (Plane == null)
            return;
        Plane.Hide();
        isPlaneOpen = false;
    }
}
