/*
 * Mirrors Unity log messages into a daily log file. Open picks the file and hooks LogCallback into
 * Unity's threaded log callback, which filters messages by level and appends entries to the
 * tempInfo buffer. The buffer reaches disk only in CloseFile, DES-encrypted if requested. Every
 * Error or Exception closes the file to flush it, starts the bug reporter on Exception, then
 * reopens at level High without encryption. Close unhooks the callback and writes whatever is
 * still buffered.
 */
using UnityEngine;
using System;  
using System.IO;
using System.Diagnostics;

public class PublishLog
{
    public enum Level
    {
        Lower,
        Normal,
        High,
        Debug,
    }

	static private FileStream _LogFile = null;
    static private StreamWriter _LogWriter = null;

    private static string tempInfo = string.Empty;

    private static readonly object _Lock = new object();

    static private Level _Level = Level.Lower;

    static DES _des = new DES();
    static bool _IsDes = false;
    public static void Open()
    {
        Open(Level.High, false);
    }
    public static void Open(Level lev, bool bIsDes)
    {
        // If the file cannot be opened, Debug.Break pauses the editor and no callback is hooked.
        try
        {
            ApplyFile();
            tempInfo = "\n";
        }
        catch (Exception)
        {
            UnityEngine.Debug.Break();
            return;
        }

        _IsDes = bIsDes;
        _Level = lev;
        _des.IV = "PLACEHOLDER_IV";
        _des.Key = "KEYPLACE";
        Application.RegisterLogCallbackThreaded(LogCallback);
    }

    public static void Close()
    {
        // The callback is unhooked first so no message arrives while the file is closing.
        Application.RegisterLogCallbackThreaded(null);
        try
        {
            lock (_Lock)
            {
                CloseFile();
            }
        }
        catch (Exception)
        {
            UnityEngine.Debug.Break();
        }
	}

	static void ApplyFile()
    {
        // Cutting dataPath just after the slash puts Log beside the Assets or player data folder,
        // e.g. "C:/Proj/Assets" gives "C:/Proj/Log". If the marker is absent, LastIndexOf returns
        // −1 and the path becomes the relative "Log".
        int fileIndex = Application.isEditor ? Application.dataPath.LastIndexOf("/Assets") : Application.dataPath.LastIndexOf("/Immortal_Data");//从末尾
        // Year, month and day are joined with underscores without zero padding.
        string[] timestring = { DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString(), DateTime.Now.Day.ToString() };
        string curLogFileTime = timestring[0];
        for (int i = 1; i < timestring.Length; ++i)
        {
            curLogFileTime += "_";
            curLogFileTime += timestring[i];
        }

        string curLogFilePath = Application.dataPath.Substring(0, fileIndex + 1) + "Log";
        if (!Directory.Exists(curLogFilePath))
            Directory.CreateDirectory(curLogFilePath);

        curLogFilePath += "/game_";
        curLogFilePath += curLogFileTime;

        int curLogFileNameInc = 0;
        string curLogFileFullPath = curLogFilePath + ".log";

        bool bIsAppend = false;
        FileInfo fi = null;
        bool bHasRemove = true;
        // Today's file is appended to while it is under 10 MiB. Otherwise the loop tries
        // game_<date>_0, then _1, and so on, until it finds a small file or a free name.
        while (File.Exists(curLogFileFullPath) && bHasRemove)
        {
            fi = new FileInfo(curLogFileFullPath);
            if (fi.Length / 1024 / 1024 < 10)
            {
                fi = null;
                bIsAppend = true;
                bHasRemove = false;
                break;
            }
            else
            {
                bHasRemove = true;
                curLogFilePath = Application.dataPath.Substring(0, fileIndex + 1) + "Log/game_" + curLogFileTime + "_" + curLogFileNameInc;
                curLogFileFullPath = curLogFilePath + ".log";
                curLogFileNameInc++;
            }
        }

        _LogFile = new FileStream(curLogFileFullPath, bIsAppend ? FileMode.Append : FileMode.OpenOrCreate);
        _LogWriter = new StreamWriter(_LogFile);
    }

    static void CloseFile()
    {
        if (_LogWriter != null)
        {
            // This is the only place buffered text is written to the file.
            if (!string.IsNullOrEmpty(tempInfo))
            {
                if (_IsDes == true)
                {
                    tempInfo.Replace(' ', '+');
                    tempInfo = _des.Encrypt(tempInfo);
                }
                _LogWriter.Write(tempInfo);
            }
            _LogWriter.Close();
            _LogWriter = null;
        }

        if (_LogFile != null)
        {
            _LogFile.Close();
            _LogFile = null;
        }
        
        tempInfo = string.Empty;
        System.GC.Collect();
    }

    public static void LogCallback(string condition, string stackTrace, LogType type)
    {
        lock (_Lock)
        {
        // Messages arriving while no file is open are dropped.
        if (_LogWriter == null || _LogFile == null)
            return;
        // Lower keeps errors and exceptions, Normal adds warnings and asserts, and High and Debug
        // keep every type.
        if (_Level == Level.Lower)
        {
            if (type != LogType.Error && type!= LogType.Exception)
                return;
        }
		else if ( _Level == Level.Normal )
        {
			if ( type != LogType.Error && type != LogType.Exception && type != LogType.Warning && type != LogType.Assert )
                return;
        }

        tempInfo += DateTime.Now.ToString();
        tempInfo += " =>";
        tempInfo += type.ToString();
        tempInfo += " : ";
        tempInfo += condition;
        tempInfo += "\n___Stack : ";
        if (!string.IsNullOrEmpty(stackTrace))
        {
            tempInfo += stackTrace;
        }
        else
        {
			// When Unity supplies no trace, High captures one only for errors and exceptions; the
			// other levels always capture one.
			if ( _Level == Level.High )
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    tempInfo += StackTraceUtility.ExtractStackTrace();
                }
            }
            else
            {
                tempInfo += StackTraceUtility.ExtractStackTrace();
            }
        }
        tempInfo += "\n";

        if (type == LogType.Exception || type == LogType.Error)
        {
            // Closing flushes the buffer to disk at once. Open then picks today's file again and
            // appends to it, since it is under the size limit.
            CloseFile();
            if (type == LogType.Exception)
            {
                try
                {
                    Process.Start(Application.dataPath + "/ImmortalBugReport.exe");
                }
                catch (Exception)
                {
                }
            }
            PublishLog.Open(); 
        }
        }
    }
}
