/*
 * Pulses a sprite's material alpha up and back down. StartPlay derives a step size from the
 * duration, and Update raises alpha in small steps until it passes 1.3. It then calls eft and
 * lowers alpha until it reaches 0 or the elapsed step count reaches time, and StopPlay then calls
 * eftend with cdkey. Awake caches the sprite and its starting texture and makes it transparent;
 * Reset restores that texture.
 */
using UnityEngine;

public delegate void OnUIAlphaEffectEnd(string key);
public class UIAlphaEffect : MonoBehaviour 
{
    public string cdkey ="UIAlphaEffect";
    public float time = 10.0f;
    public bool isUseGameTime = false;
    private Vector2 defUV = new Vector2(1, 1);
    [HideInInspector]
    public bool IsStart { get; private set; }
    public OnUIAlphaEffectEnd eft;
    public OnUIAlphaEffectEnd eftend;
    private SpriteRoot sprite = null;
    private Texture srcTexture = null;
    private int part = 1;
    private float disValue = 0.001f;
    void Awake()
    {
        sprite = this.gameObject.GetComponent<SpriteRoot>();
        srcTexture = sprite.renderer.material.mainTexture;
        SetAlpha(0);
    }
    private float fStartTime = 0;
    private float fElapseTime = 0;
    private float fRuntimer = 0;
	public bool IsPause { get; private set; }
    public void StartPlay(float tm)
    {
        // A tm of -1 keeps the current time, and any other value of zero or less returns without
        // changing playback.
        if (tm <= 0 && tm != -1) return;
        if (tm != -1)
        {
            time = tm;
        } 
        float tick = 15.0f;
        // For example, time 10 gives a step of 1/150, about 0.0067. Alpha then reaches 1.3 after
        // about 195 steps and drops back to 0 after about 195 more. That is well before the 1000
        // steps of 0.01 that fElapseTime needs to reach 10.
        disValue = 1.0f / (time * tick);
        float curTime = isUseGameTime ? GameTime.deltaTime : Time.deltaTime;
        fStartTime = curTime;
        fRuntimer = 0f;
        fElapseTime = 0;
        SetAlpha(0);
        part = 1;
		IsPause = false;
        IsStart = true;
    }
	public void Pause(bool pause)
	{
		IsPause = pause;
	}
    public void SetTexture(Texture tex)
    {
        if (sprite.renderer.material.mainTexture != tex)
        {
            sprite.renderer.material.mainTexture = tex;
            // Offset and scale are reset so the new texture is drawn whole from its origin.
            sprite.renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
            sprite.renderer.sharedMaterial.SetTextureScale("_MainTex", defUV);
        }       
    }
    public void SetSize(float w, float h)
    {
        sprite.SetSize(w, h);
    }
    public void SetAlpha(float a)
    {
        if (sprite.renderer != null && sprite.renderer.material != null)
        {
            Color tmp = GetColor();
            sprite.renderer.material.SetColor("_Color", new Color(tmp.r, tmp.g, tmp.b, a));
        }
    }
    public Color GetColor()
    {
        return sprite.renderer.material.GetColor("_Color");
    }
    public void Reset()
    {
        IsStart = false;
		IsPause = false;
        fRuntimer = 0f;
        fElapseTime = 0f;
        SetAlpha(0);
        SetTexture(srcTexture);
    }
    public void StopPlay()
    {
        IsStart = false;
        SetAlpha(0);
        End();
    }
    void End()
    {
        NotifyEnd();
    }
    void NotifyChange() 
    {
        if (eft == null)
        	return; 
        eft.Invoke(cdkey);
    }
    void NotifyEnd()
    {
        if (eftend == null) 
            return;
        eftend.Invoke(cdkey);
    }

    void Update()
    {
        if (!IsStart) return;
        if (sprite == null)
        {
            IsStart = false;
            End();
            return;
        }
		if(IsPause) return;
        if (fElapseTime >= time)
        {
            StopPlay();
            return;
        }
        // Past 1.3 the phase switches to 2 and eft fires, and disValue is negated so the steps
        // that follow lower alpha.
        if (GetColor().a >= 1.3f)
        {
            part = 2;
            NotifyChange();
            disValue = -disValue; 
        }
        if (part == 2)
        {
            if (GetColor().a <= 0)
            {
                StopPlay();
                return;
            }
        }
        float curTime = isUseGameTime ? GameTime.deltaTime : Time.deltaTime;
        fRuntimer = fRuntimer + curTime;
        // Frame deltas add up in fRuntimer. Once it exceeds the last stored frame delta by 0.01,
        // alpha moves by one step and fElapseTime grows by 0.01, whatever the real time that
        // passed.
        if ((fRuntimer - fStartTime) >= 0.01f)
        {
              fElapseTime = fElapseTime + 0.01f;           
              float a = GetColor().a;
              a += disValue;
              SetAlpha(a);
              fStartTime = curTime;
        }                
    }
}
