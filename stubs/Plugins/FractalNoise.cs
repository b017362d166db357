// Stand-in for the fractal noise helper asset: sums octaves of Perlin noise (hybrid multifractal).
using System;

public class FractalNoise
{
	readonly Perlin m_noise;
	readonly float m_lacunarity;
	readonly float m_octaves;
	readonly float[] m_exponents;

	/// <summary>h: roughness; lacunarity: frequency step between octaves; octaves: how many (may be fractional).</summary>
	public FractalNoise(float h, float lacunarity, float octaves) : this(h, lacunarity, octaves, null)
	{
	}

	public FractalNoise(float h, float lacunarity, float octaves, Perlin noise)
	{
		m_lacunarity = lacunarity;
		m_octaves = octaves;
		m_noise = noise ?? new Perlin();
		m_exponents = new float[(int)octaves + 1];
		float frequency = 1f;
		for (int i = 0; i < m_exponents.Length; i++)
		{
			m_exponents[i] = (float)Math.Pow(frequency, -h);
			frequency *= lacunarity;
		}
	}

	/// <summary>Each octave adds its signal weighted by the octaves before it, so smooth areas stay smooth.</summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (m_noise.Noise(x, y) + offset) * m_exponents[0];
		float weight = result;
		x *= m_lacunarity;
		y *= m_lacunarity;
		int i;
		for (i = 1; i < (int)m_octaves; i++)
		{
			if (weight > 1f)
				weight = 1f;
			float signal = (m_noise.Noise(x, y) + offset) * m_exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= m_lacunarity;
			y *= m_lacunarity;
		}
		float remainder = m_octaves - (int)m_octaves;
		result += remainder * m_noise.Noise(x, y) * m_exponents[Math.Min(i, m_exponents.Length - 1)];
		return result;
	}
}
