/*
 * Runs a cooldown overlay on a sprite by shrinking its height and shifting its offset a little
 * each step, then hides it and optionally notifies a class named by string. StartCD computes the
 * per-step shrink from the original height, the duration and the frame rate, and it restores full
 * size. Update advances the effect while it is started and not paused. StopCD ends it, and Reset
 * restores the sprite and its original texture for reuse. Awake must run first, since it captures
 * the sprite, texture, size and position the other methods use.
 */
using System;
using System.Reflection;
using UnityEngine;

public class UICDEffect : MonoBehaviour
{
    [HideInInspector]
    public bool IsStart    // 是否开始CD
    {
        get;
        private set;
    }

    public bool IsPause    // 是否暂停
    {
        get;
        private set;
    }

    public bool isUseGameTime = false;  // 是否使用游戏时间CD时间
    
    /// <summary>
    /// Sole argument passed to the notify method, so the receiver can tell which cooldown ended.
    /// </summary>
    public string cdkey = "UICDEffect";
    public float time = 10.0f;
    /// <summary>
    /// Resolved with Type.GetType; the named public method must accept one string argument.
    /// </summary>
    public string notifyclass;
    public string notifymethod;

    Vector2 size = Vector2.zero;
    Vector2 defUV = new Vector2(1, 1);
    Vector3 pos = Vector3.zero;
    /// <summary>
    /// Height removed per step; StartCD replaces it.
    /// </summary>
    float disValue = 0.001f;

    float fStartTime;  // 开始时间
    float fElapseTime;  // 消耗时间
    float fRuntimer;

    SpriteRoot sprite;
    Texture srcTexture;

    void Awake()
    {
        sprite = gameObject.GetComponent<SpriteRoot>();
        srcTexture = sprite.renderer.material.mainTexture;
        size = new Vector2(sprite.width, sprite.height);
        pos = transform.position;
    }

    // 开始CD，时间单位为秒
    public void StartCD(float tm)
    {
        // Non-positive durations are ignored and leave any running cooldown untouched.
        if (tm <= 0f)
            return;

        if (tm != -1f)
            time = tm;

        // Falls back to 60 fps without an FPS instance; e.g. height 60, time 2, 60 fps gives 60 /
        // 120 = 0.5 per step.
        float fps = FPS.instance == null ? 60 : FPS.instance.GetFPS();
        disValue = size.y / (time * fps);

        // The current frame's delta, not a clock time, becomes the starting reference.
        float starttime = isUseGameTime ? GameTime.deltaTime : Time.deltaTime;
        fStartTime = starttime;
        fRuntimer = 0f;
        fElapseTime = 0f;

        sprite.SetOffset(Vector3.zero);
        sprite.SetSize(size.x, size.y);
        IsPause = false;
        IsStart = true;
    }

    // 暂停CD
    public void Pause(bool pause)
    {
        IsPause = pause;
    }

    // 设置CD的材质
    public void SetCDTexture(Texture tex)
    {
        if (sprite.renderer.material.mainTexture != tex)
        {
            sprite.renderer.material.mainTexture = tex;
            // UV offset is reset to zero and scale to one, so the new texture is shown whole.
            sprite.renderer.sharedMaterial.SetTextureOffset("_MainTex", Vector2.zero);
            sprite.renderer.sharedMaterial.SetTextureScale("_MainTex", defUV);
        }
    }

    // 设置Alpha
    public void SetAlpha(float a)
    {
        if (null != sprite.renderer && null != sprite.renderer.material)
        {
            Color pCol = sprite.renderer.material.GetColor("_Color");
            sprite.renderer.material.SetColor("_Color", new Color(pCol.r, pCol.g, pCol.b, a));
        }
    }

    /*
     * 恢复 - 回复的目的就是为了复用，停止CD会设置尺寸为0，恢复就是还原到CD开始前的状态
     */
    public void Reset()
    {
        IsStart = false;
        IsPause = false;

        fRuntimer = 0f;
        fElapseTime = 0f;

        if (null != sprite)
        {
            sprite.SetSize(size.x, size.y);
            sprite.SetOffset(Vector3.zero);
        }
        // Restores the texture captured in Awake, undoing any SetCDTexture.
        SetCDTexture(srcTexture);
    }

    // 停止CD
    public void StopCD()
    {
        IsStart = false;
        End();

        // Size zero hides the overlay after NotifyEnd has run.
        if (null != sprite)
            sprite.SetSize(0f, 0f);
    }

    private void End()
    {
        // 通知CD结束
        NotifyEnd();
    }

    // 通知CD结束
    private void NotifyEnd()
    {
        // Notification is skipped silently when a name is empty or the type or method cannot be
        // found.
        if (String.IsNullOrEmpty(notifyclass) || String.IsNullOrEmpty(notifymethod))
            return;
        Type type = Type.GetType(notifyclass);
        if (null == type)
            return;
        MethodInfo methodInfo = type.GetMethod(notifymethod);
        if (null == methodInfo)
            return;
        // A fresh instance is created for every notification, so the class needs a parameterless
        // constructor and its instance state does not carry over.
        object obj = Activator.CreateInstance(type);
        if (null == obj)
            return;
        object[] objArgs = { cdkey };
        methodInfo.Invoke(obj, objArgs);
    }

    void Update()
    {
        // In debug mode, pressing K starts a two-second cooldown.
        if (Config.DEBUG && Input.GetKeyDown(KeyCode.K))
        {
            StartCD(2);
        }

        if (!IsStart)
            return;
        if (null == sprite)
        {
            StopCD();
            return;
        }

        if (IsPause)
            return;

        // Ends once the counted time reaches the duration or the height has gone below zero.
        if (fElapseTime >= time || sprite.height < 0)
        {
            StopCD();
            return;
        }

        float realtime = isUseGameTime ? GameTime.deltaTime : Time.deltaTime;
        fRuntimer += realtime;
        // fRuntimer sums frame deltas, and fStartTime is the reference from StartCD or the last
        // step; a step runs once their difference reaches 0.01.
        float deltaTime = fRuntimer - fStartTime;
        if(deltaTime >= 0.01f)
        {
            // Each step counts as 0.01 seconds whatever frame time passed, and it moves the offset
            // by disValue as a fraction of the original height, e.g. 0.5 / 60 ≈ 0.0083.
            fElapseTime += 0.01f;
            sprite.SetSize(sprite.width, sprite.height -= disValue);
            float offsety = sprite.offset.y;
            sprite.SetOffset(new Vector3(sprite.offset.x, offsety -= disValue / size.y, sprite.offset.z));
            // The reference becomes this frame's delta, not fRuntimer.
            fStartTime = realtime;
        }

    }
}
