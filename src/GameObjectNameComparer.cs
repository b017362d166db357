/*
 * Orders objects by name after casting them to Transform, using string.CompareTo. Arguments of
 * other types throw on the cast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameObjectNameComparer : IComparer
{
    int IComparer.Compare(System.Object a, System.Object b)
    {
        return ((Transform)a).name.CompareTo(((Transform)b).name);
    }
}
