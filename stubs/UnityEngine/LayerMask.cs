// Stand-in for UnityEngine.LayerMask: a bit mask of layers, and layer names. Unity's built-in names are known;
// any other name gets a free user layer (31 downwards) the first time it is asked for, and keeps it.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];
		static int s_NextFree = 31;

		int m_Mask;

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.m_Mask = intVal;
			return m;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName)
					return i;
			while (s_NextFree >= 8 && s_Names[s_NextFree] != null)
				s_NextFree--;
			if (s_NextFree < 8)
				return -1;
			s_Names[s_NextFree] = layerName;
			return s_NextFree--;
		}

		public override string ToString() { return m_Mask.ToString(); }
	}
}
