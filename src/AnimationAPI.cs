/*
 * Builds linear animation clips when the object starts and plays them on the required Animation
 * component. One clip animates a single Transform property chosen by transformType, and the other
 * animates the x offset of the main texture. The Inspector fields give each curve's start and end
 * time and value as whole numbers, and the curve interpolates linearly between them.
 * MaterialOffset and MaterialScale build material clips in the same way, from the same material
 * fields.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]

public class AnimationAPI : MonoBehaviour {

    public string ClassName = "AnimationAPI";

	public bool transformAnimation = true;

	public enum TransformType
	{
		localPosition_x,
		localPosition_y,
		localPosition_z,
		localRotation_x,
		localRotation_y,
		localRotation_z,
		localRotation_w,
		localScale_x,
		localScale_y,
		localScale_z
	}

    public int transformTimeStart = 0;
    public int transformValueStart = 0;
    public int transformTimeEnd = 10;
    public int transformValueEnd = 10;
	public TransformType transformType = TransformType.localPosition_x;

	public bool materialAnimation;
	public int materialTimeStart = 0;
	public int materialValueStart = 0;
	public int materialTimeEnd = 10;
	public int materialValueEnd = 10;

	/// <summary>
	/// The TransformType value is used as an index into this array, so its entries must match the
	/// enum order one for one; for example, localScale_y is 8, which maps to "localScale.y".
	/// </summary>
	private string[] PropertyName = new string[]{
		"localPosition.x",
		"localPosition.y",
		"localPosition.z",
		"localRotation.x",
		"localRotation.y",
		"localRotation.z",
		"localRotation.w",
		"localScale.x",
		"localScale.y",
		"localScale.z"
	};


    void Start()
    {
		if(transformAnimation)
        	TransformAnimation();

		if(materialAnimation)
			MaterialAnimation();
    }


	// Update is called once per frame
	void Update () {
   	}



	/// <summary>
	/// transform animation
	/// </summary>
    void TransformAnimation()
    {
		// With the defaults, the value goes from 0 at time 0 to 10 at time 10, which is one unit
		// per second.
		AnimationCurve curve = AnimationCurve.Linear (transformTimeStart, transformValueStart, transformTimeEnd, transformValueEnd);
        AnimationClip clip = new AnimationClip();

		// GetHashCode on this int-backed enum returns its underlying value; for example,
		// localRotation_w gives 6, which picks "localRotation.w". The empty path makes the curve
		// target this object's own Transform.
		clip.SetCurve(string.Empty, typeof(Transform), PropertyName[transformType.GetHashCode()], curve);
        animation.AddClip(clip, clip.name);
        animation.Play(clip.name);
    }

	/// <summary>
	/// material animation
	/// </summary>
	void MaterialAnimation()
	{
		AnimationClip clip = new AnimationClip();

		// Scrolls the main texture along x, moving its offset from materialValueStart to
		// materialValueEnd over the material time range.
		clip.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.x",
			              AnimationCurve.Linear (materialTimeStart, materialValueStart, materialTimeEnd, materialValueEnd));

		animation.AddClip(clip, "MaterialAnimation");
		animation["MaterialAnimation"].layer = 1;
        animation.Play("MaterialAnimation");
	}

	void MaterialOffset()
	{
		AnimationClip clip = new AnimationClip();
		
		clip.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.x",
			              AnimationCurve.Linear (materialTimeStart, materialValueStart, materialTimeEnd, materialValueEnd));
		
		animation.AddClip(clip, clip.name);
        animation.Play(clip.name);
	}

	/// <summary>
	/// Follows the same pattern, but animates the main texture's x scale (tiling) instead of its
	/// offset.
	/// </summary>
	void MaterialScale()
	{
		AnimationClip clip = new AnimationClip();
		
		clip.SetCurve(string.Empty, typeof(Material), "_MainTex.scale.x",
			              AnimationCurve.Linear (materialTimeStart, materialValueStart, materialTimeEnd, materialValueEnd));
		
		animation.AddClip(clip, clip.name);
        animation.Play(clip.name);
	}


}
