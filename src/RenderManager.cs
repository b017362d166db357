/*
 * Static wrappers over Unity's global RenderSettings for fog and ambient light. Every fog setter
 * other than IsFogSettings does nothing while fog is off, so fog must be enabled before its
 * colour, mode, density or distances are set.
 */
using UnityEngine;

/// <summary>
/// Render manager.控制场景渲染设置
/// </summary>
public class RenderManager 
{
    public RenderManager()
    {

    }

    /// <summary>
    /// Holds the ambient colour to restore. It is first taken when the class initialises and is
    /// overwritten each time UI ambient light is switched on.
    /// </summary>
    private static Color currentAmbientLight = RenderSettings.ambientLight;

    public static void IsFogSettings(bool isFog)
    {
        RenderSettings.fog = isFog;
    }

	public static void FogColorSettings(Color fogColor)
	{
		if(RenderSettings.fog)
		{
			RenderSettings.fogColor = fogColor;
			// The camera background takes the fog colour too, so the clear colour matches the
			// distant fog.
			Player.Instance.m_cModCamera.mainCamera.backgroundColor = RenderSettings.fogColor;
		}
	}

    /// <summary>
    /// Calls are meant to pair: on saves the current ambient and applies white, off restores the
    /// saved colour.
    /// </summary>
    public static void UseUIAmbientLight( bool isOpen )
    {
        if (isOpen)
        {
            currentAmbientLight = RenderSettings.ambientLight;

            AmbientLightSettings(Color.white);
        }
        else
        {
            AmbientLightSettings(currentAmbientLight);

        }
    }

	public static void AmbientLightSettings(Color ambientLight)
	{
		RenderSettings.ambientLight = ambientLight;
	}
    

    public static void FogDensitySettings(float fogDensity)
    {
        if(RenderSettings.fog)
        {
            RenderSettings.fogDensity = fogDensity;
        }    
    }

    public static void FogModeSettings(FogMode fogMode)
    {
        if(RenderSettings.fog)
        {
            RenderSettings.fogMode = fogMode;
        }        
    }

    public static void LinearFogStartSettings(float linearFogStart)
    {
        if(RenderSettings.fog)
        {
            RenderSettings.fogStartDistance = linearFogStart;
        }        
    }

    public static void LinearFogEndSettings(float linearFogEnd)
    {
        if(RenderSettings.fog)
        {
            RenderSettings.fogEndDistance = linearFogEnd;
        }        
    }
}
