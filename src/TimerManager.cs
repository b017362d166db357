using System.Collections.Generic;

/// <summary>
/// Runs countdown timers from one list, advancing each by GameTime.deltaTime every frame. A
/// finished timer runs its script ID (if above 0) and its callback once, then it is removed. Each
/// AddTimer call returns an ID. That ID can cancel the timer silently or fire it early, and
/// PauseTimer freezes every timer by disabling the component.
/// </summary>
public class TimerManager : SingletonMono<TimerManager> {
	public class TimerScript{

		public float Time;
		public int ID;

		private float Timecount;
		public int ExeScript;
		public Callback EndCall;

		/// <summary>
		/// Guards EndHandle, so the script and callback run at most once even if the timer is fired
		/// early and then ends.
		/// </summary>
		private bool isEnd = false;

		public TimerScript(float time, int script, Callback call){
			this.Time = time;
			this.ExeScript = script;
			this.EndCall = call;
		}

		public TimerScript(float time, int script){
			this.Time = time;
			this.ExeScript = script;
		}

		public TimerScript(float time, Callback call){
			this.Time = time;
			this.EndCall = call;
		}

		public bool Update(){
			// The time is checked before it is added, so a timer fires on the frame after the
			// count reaches Time. With Time 1 and deltaTime 0.5, the count goes 0.5, then 1.0, and
			// the timer fires on the third frame. A Time of 0 fires on the first Update.
			if (this.Timecount >= this.Time) {
				this.EndHandle ();
				return false;
			}
			this.Timecount += GameTime.deltaTime;

			return true;
		}

		public void EndHandle(){
			if (this.isEnd) {
				return;
			}

			if (this.ExeScript > 0) {
				Singleton<ScriptDataManager>.GetInstance().RunScript (ExeScript);
			}

			if (this.EndCall != null) {
				this.EndCall.Invoke();
			}

			this.isEnd = true;
		}
	}

    private static int TimerID = 0;

    List<TimerScript> timer = new List<TimerScript>();

    void Update()
    {
		if (this.timer.Count == 0) {
			return;
		}

		// Finished timers are collected and removed after the loop, because removing them while
		// indexing would skip the next entry.
		List<TimerScript> removeScript = new List<TimerScript> ();

		for (int i = 0; i < this.timer.Count; i++) {
			if (!this.timer [i].Update()) {
				removeScript.Add (this.timer[i]);
			}
		}

		if (removeScript.Count > 0) {
			foreach (TimerScript t in removeScript) {
				this.timer.Remove (t);
			}
		}


    }

    static int GetTimerID()
    {
        TimerID++;
        // After wrapping, the counter restarts at 0, so the first ID handed out after a wrap is 0.
        if (TimerID >= int.MaxValue)
        {
            TimerID = 0;
        }
        return TimerID;
    }

    public int AddTimer(float time, int scriptID)
    {

		TimerScript timerScript = new TimerScript (time, scriptID);
		return this.AddTimer (timerScript);
    }

    public int AddTimer(float time, Callback call)
    {

			TimerScript timerScript = new TimerScript (time, call);
			return this.AddTimer (timerScript);

    }

    public void RemoveTimer(int id)
    {
		TimerScript timerScript = null;
		// If IDs repeat, the last match in the list is the one removed. No script or callback
		// runs.
		foreach (TimerScript t in this.timer) {
			if (t.ID == id) {
				timerScript = t;
			}

		}

		if (timerScript != null) {
			this.timer.Remove(timerScript);
		}
    }

    public void RemoveTimerAndHandle(int id)
    {
		TimerScript timerScript = null;
		foreach (TimerScript t in this.timer) {
			if (t.ID == id) {
				timerScript = t;
			}

		}

		if (timerScript != null) {
			// This fires the timer early, running its script and callback before it is removed.
			timerScript.EndHandle ();
			this.timer.Remove(timerScript);
		}
    }

	public void ClearTimer(){
		this.timer.Clear ();
	}

	public void PauseTimer(bool enable){
		// While disabled, Unity does not call Update, so the timers keep their counts until
		// PauseTimer(false) is called.
		this.enabled = !enable;
	}

	private int AddTimer(TimerScript timerScript){
		if (timerScript == null) {
			return -1;
		}

		int ID = GetTimerID ();
		this.timer.Add (timerScript);
		timerScript.ID = ID;
		return ID;
	}

}
