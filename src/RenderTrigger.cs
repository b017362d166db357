/*
 * Trigger that applies its fog and ambient light settings through RenderManager when its script
 * module runs. Linear and Exponential modes set colour, distances or density at once.
 * ExponentialSquared only records the start time, current fog colour and a per-second density
 * step. Update then blends colour and density toward the targets over their delay times.
 */
using UnityEngine;

/**
	* 渲染相关的触发器设置
	*		地图中放置相关的触发器
	*		触发器配置相关的信息
	*	主题场景渲染参数进行设置
	*/
public class RenderTrigger : GameTrigger 
{
	//雾效开关
	public bool fog = true;

	//雾效渲染方式
	public FogMode fogMode = FogMode.Linear;

	//环境光
	public bool openAmbientLight = false;
	public Color ambientLight;

	public Color fogColor;							              // 雾的颜色
	
	public float linearFogStart;                            // 线性方式下雾开始的位置	
	public float linearFogEnd = 300.0f;                     // 线性方式下雾结束的位置
    private Color lerpedColor;                              // 渐变中的颜色

    public float colorDelayTime = 1.0f;                     // 颜色渐变的总时间
    private float lastTime;                                 // 最后一次改变时间
    private Color startFogColor;

    public float fogDensity = 0.02f;                        // 密度的值
    public float densityDelayTime = 1.0f;               // 密度渐变的总时间
    private float stepDensity;                              // 密度渐变每一步的值
    
    void Awake()
    {
        // -1 passes the check in DoScriptMoudle. GetComponent needs a BoxCollider on this object,
        // or the next line throws.
        _count = -1;
        boxCollider = this.GetComponent<BoxCollider>();
        boxCollider.isTrigger = true;
    }

	void Update()
	{
		// Only an ExponentialSquared trigger animates here.
		if(fogMode == FogMode.ExponentialSquared)
		{
	        // 尚未触发过渐变则直接返回
	        if (lastTime == 0) return;
	        // 距离上一次改变的时间
	        float totalTime = GameTime.time - lastTime;
	        SettingsColor(totalTime);
	        SettingsFogDensity(totalTime, Time.deltaTime);
		}
    }
	
	/**
	    为颜色进行设置，包括渐变的过程
	*/
	void SettingsColor(float totalTime)
    {
        if (totalTime > this.colorDelayTime) return;                // 超出设置的时间就返回，防止颜色溢出
        // t is elapsed time over total time: 0.5 s into a 1 s delay gives the colour halfway
        // between start and target.
        this.lerpedColor = Color.Lerp(this.startFogColor, fogColor, totalTime / colorDelayTime);// 线性插值中的那个 t 就是从上往下线性变化而已，
        RenderManager.FogColorSettings(this.lerpedColor);
    }
	
	/* 设置渐变的雾的密度 */
    void SettingsFogDensity(float totalTime , float deltaTime)
    {
        if (totalTime > this.densityDelayTime) return;
        
        // 逐步调整雾的密度
        if (RenderSettings.fogDensity < this.fogDensity)
        {
            // Moves by stepDensity per second. Going from 0.05 to 0.02 over 1 s gives a step of
            // 0.03, so density falls about 0.03 per second.
            RenderSettings.fogDensity += stepDensity * deltaTime;
        }
        if (RenderSettings.fogDensity > this.fogDensity)
        {
            RenderSettings.fogDensity -= stepDensity * deltaTime;
        }

        // Within 0.01 of the target, the exact value is set through RenderManager.
        if (Mathf.Abs(RenderSettings.fogDensity - fogDensity) < .01f)
        {
            RenderManager.FogDensitySettings(fogDensity);
        }
    }
	
	public override void DoScriptMoudle ()
	{
	    if(_count>0 || _count==-1)
		{
			// The fog switch and mode are applied in every mode before the mode-specific values.
			RenderManager.IsFogSettings (fog);
			RenderManager.FogModeSettings (fogMode);
			
			if(openAmbientLight)
				RenderManager.AmbientLightSettings (ambientLight);
			
			switch(fogMode)
			{
			case FogMode.Linear:
				RenderManager.LinearFogStartSettings (linearFogStart);
				RenderManager.LinearFogEndSettings (linearFogEnd);
				RenderManager.FogColorSettings (fogColor);
				break;
			case FogMode.Exponential:
				RenderManager.FogColorSettings (fogColor);
				RenderManager.FogDensitySettings (fogDensity);
				break;
			case FogMode.ExponentialSquared:
				this.lastTime = GameTime.time;				// 记录最后一次改变雾的时间 
                
				this.lerpedColor = this.startFogColor = RenderSettings.fogColor;	// 初始化颜色
                // 获得每一个 step 的大小
                this.stepDensity = Mathf.Abs(RenderSettings.fogDensity - fogDensity) / densityDelayTime;
				break;
			}
		}
	}
}
