/*
 * Adds no overrides; its inherited Clone returns a plain QTEBev.
 */
using UnityEngine;

public class QTEBevDisableAI : QTEBev
{
    public QTEBevDisableAI()
    {

    }
}
