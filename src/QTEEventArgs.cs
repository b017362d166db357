/*
 * Wraps a QTEBase for events; the parameterless constructor leaves QTE null.
 */
using System;

public class QTEEventArgs : EventArgs
{
    public QTEEventArgs()
    {
    }

    public QTEEventArgs(QTEBase qte)
    {
        QTE = qte;
    }

    public QTEBase QTE
    {
        get;
        private set;
    }
}
