/*
 * Update events that put a texture on a panel's renderer. EquipMedicineImage is the one for the
 * medicine slot of the equipment page.
 */
using UnityEngine;

namespace UpdateEvents
{
	public class SetPanelTextureImage
	{
		public string TexturePath;

		public SetPanelTextureImage(string texturePath)
		{
			TexturePath = texturePath;
		}

		/// <summary>
		/// Puts the texture on the panel's renderer; false when either is missing.
		/// </summary>
		public virtual bool Apply(GameObject panel)
		{
			if (panel == null || string.IsNullOrEmpty(TexturePath))
			{
				return false;
			}
			Renderer renderer = panel.GetComponent<Renderer>();
			Texture texture = ResourceLoader.Load(TexturePath, typeof(Texture2D)) as Texture;
			if (renderer == null || texture == null)
			{
				return false;
			}
			renderer.material.mainTexture = texture;
			return true;
		}

		public class EquipMedicineImage : SetPanelTextureImage
		{
			public EquipMedicineImage(string texturePath) : base(texturePath)
			{
			}
		}
	}
}
