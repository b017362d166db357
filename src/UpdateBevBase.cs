/*
 * Base of the small per-frame behaviours (timers, movers, harm counters, stage behaviours) that
 * their owner steps by calling Update() each frame. Update returns false once the behaviour has
 * nothing more to do; a disabled behaviour (Enable false) does nothing and returns false. Reset
 * makes it ready to run again from the start (isStarted lets a subclass do its first-frame work
 * once), Quit stops it early, Destroy drops what it holds.
 */
using UnityEngine;

public class UpdateBevBase
{
    public bool Enable = true;
    public bool isStarted = false;

    public UpdateBevBase()
    {
    }

    public virtual bool Update()
    {
        return Enable;
    }

    public virtual void Reset()
    {
        Enable = true;
        isStarted = false;
    }

    public virtual void Quit()
    {
        Enable = false;
    }

    public virtual void Destroy()
    {
        isStarted = false;
    }

    /// <summary>
    /// Seconds this behaviour has run; 0 for behaviours that do not count time.
    /// </summary>
    public virtual float GetCurrentTime()
    {
        return 0;
    }

    /// <summary>
    /// Total seconds the behaviour lasts; 0 when it has no fixed length.
    /// </summary>
    public virtual float GetLength()
    {
        return 0;
    }
}
