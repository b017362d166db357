/*
 * Default for one timed movie step: serialization and Destroy do nothing, Update reports that it
 * keeps running, and Clear resets the start and done flags.
 */
using System.Collections.Generic;
using UnityUtility;

public class MovieDataBase : IMovieBase
{
    protected bool m_bStart = false;
    protected bool m_bDone = false;

    public virtual void Write(CSerializer cs) {}
    public virtual void Read(CSerializer cs) {}
    public virtual void TextRead(List<string> infoList, ref int index) {}
    public virtual void Destroy() {}
    public virtual void Clear() { m_bDone = false; m_bStart = false; }
    public virtual bool Update() { return true; }
}
