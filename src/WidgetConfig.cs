/*
 * The configuration of one scripted ambience widget of a scene: the scene name and widget id that
 * FantasyExecute looks it up by, the CFantasyWidget class to run (WidgetName) and the prefab to
 * instantiate (ResPath) with its position, rotation and scale, the start delay and running time,
 * and the widget's parameters (typed values and object paths, each with a description).
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetConfig
{
    public string SceneName = string.Empty;
    public int ID;
    public string WidgetName = string.Empty;
    public string ResPath = string.Empty;
    public Vector3 Position;
    public Quaternion LocalRotation = Quaternion.identity;
    public Vector3 LocalScale = Vector3.one;
    public float StartDelayTime;
    public float LastTime;
    public List<KeyValuePair<object, string>> _Parameters = new List<KeyValuePair<object, string>>();
    public List<KeyValuePair<string, string>> _ObjParameters = new List<KeyValuePair<string, string>>();
}
