/*
 * The QTE camera moves (conf/QTECamMovie), read once when the singleton is built: per move its id,
 * the key count and per key the time and the x, y, z offset (see QTECamMovie).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityUtility;

public class QTECamManager : Singleton<QTECamManager>
{
    public const string CONFIG_PATH = "conf/QTECamMovie";

    Dictionary<int, QTECamMovie> m_mapMovie = new Dictionary<int, QTECamMovie>();

    public QTECamManager()
    {
        List<string> list = UtilityLoader.LoadConfText(CONFIG_PATH);
        int index = 0;
        while (index < list.Count)
        {
            QTECamMovie movie = new QTECamMovie();
            movie.ID = Convert.ToInt32(list[index++]);
            int count = Convert.ToInt32(list[index++]);
            for (int i = 0; i < count; i++)
            {
                QTECamMovie.Key key = new QTECamMovie.Key();
                key.Time = F(list[index++]);
                key.Offset = new Vector3(F(list[index++]), F(list[index++]), F(list[index++]));
                movie.Keys.Add(key);
            }
            m_mapMovie[movie.ID] = movie;
        }
    }

    static float F(string s)
    {
        return Convert.ToSingle(s, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null for an unknown move.
    /// </summary>
    public QTECamMovie GetQTECamMovie(int index)
    {
        QTECamMovie movie;
        if (m_mapMovie.TryGetValue(index, out movie))
            return movie;
        return null;
    }
}
