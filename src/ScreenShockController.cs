/*
 * Shakes the main camera through one shared ObjectShock, letting a new shake replace the running
 * one only when its priority is at least as high. Update ticks the shake every frame while one is
 * active and calls Recover when it reports it has finished. A shake can be started directly or
 * from a preset looked up by ID, and stopped by that preset ID.
 */
using UnityEngine;
using System;


public class ScreenShockController : SingletonMono<ScreenShockController>
{
    private GameObject camera;

	private int currentShakeID = 0;
    private bool isShocking = false;
	private int currentShockPriority;
    private ObjectShock shock = new ObjectShock();

    void Update()
    {
        if (!isShocking)
            return;

        if(camera == null){
			return;
		}

        if (!shock.Update())
        {
            Recover();
        }
    }

    public void Shock(Vector3 range, float time)
    {
		this.Shock(range, time, SHAKE_TYPE.SPRING, int.MaxValue, true);
    }

    public void Shock(Vector3 range, float time, SHAKE_TYPE type, int priority, bool fade)
    {
		// The main camera is looked up once, on the first shake, and cached from then on.
		if (this.camera == null) {
			this.camera = Camera.main.gameObject;
		}

		// Equal priority replaces the running shake. The short overload passes int.MaxValue, so it
		// always wins.
		if(isShocking && priority < this.currentShockPriority){
			return;
		}

		this.currentShockPriority = priority;

		isShocking = true;
        shock.SetValue(camera.transform, range, 50f, time);
        shock.ShakeType = type;
        shock.EnableShakeFade = fade;
        shock.Reset();

		this.currentShakeID = 0;
    }

	public void Shock(int shakeID){
		ScreenShockData.Data data = Singleton<ScreenShockData>.GetInstance().GetShockData(shakeID);
		if(data == null){
			return;
		}

		if(isShocking && data.Priority < this.currentShockPriority){
			return;
		}

		this.Shock (data.Range, data.Time, (SHAKE_TYPE)data.ShakeType, data.Priority, data.EnableFade);
		// This is set after the inner call because that call resets the ID to 0. This way
		// StopShock(id) matches only shakes started from a preset.
		this.currentShakeID = shakeID;
	}

	public void StopShock(int id){
		if (this.currentShakeID == id) {
			this.StopShock ();
		}
	}

    public void StopShock()
    {
        Recover();
    }

    public void DestroyManager()
    {
        Destroy(gameObject);
    }

    void Recover()
    {
        // If no shake was ever started, the camera is still null and there is nothing to undo.
        if (camera == null)
            return;

		isShocking = false;
        // Resetting the priority to 0 lets any later shake start.
        currentShockPriority = 0;

        shock.Destroy();
   
		this.currentShakeID = 0;
    }

    void OnDestroy()
    {
        Recover();
    }
}
