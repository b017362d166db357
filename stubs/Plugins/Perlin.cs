// Stand-in for the Perlin noise helper asset: gradient noise in one to three dimensions, values about -1..1.
using System;

public class Perlin
{
	readonly int[] m_perm = new int[512];

	public Perlin() : this(0)
	{
	}

	/// <summary>The same seed gives the same noise.</summary>
	public Perlin(int seed)
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
			p[i] = i;
		Random rng = new Random(seed);
		for (int i = 255; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			int t = p[i];
			p[i] = p[j];
			p[j] = t;
		}
		for (int i = 0; i < 512; i++)
			m_perm[i] = p[i & 255];
	}

	public float Noise(float x)
	{
		return Noise(x, 0f, 0f);
	}

	public float Noise(float x, float y)
	{
		return Noise(x, y, 0f);
	}

	public float Noise(float x, float y, float z)
	{
		int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255, zi = (int)Math.Floor(z) & 255;
		x -= (float)Math.Floor(x);
		y -= (float)Math.Floor(y);
		z -= (float)Math.Floor(z);
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int a = m_perm[xi] + yi, aa = m_perm[a] + zi, ab = m_perm[a + 1] + zi;
		int b = m_perm[xi + 1] + yi, ba = m_perm[b] + zi, bb = m_perm[b + 1] + zi;
		return Lerp(w,
			Lerp(v, Lerp(u, Grad(m_perm[aa], x, y, z), Grad(m_perm[ba], x - 1, y, z)),
				Lerp(u, Grad(m_perm[ab], x, y - 1, z), Grad(m_perm[bb], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(m_perm[aa + 1], x, y, z - 1), Grad(m_perm[ba + 1], x - 1, y, z - 1)),
				Lerp(u, Grad(m_perm[ab + 1], x, y - 1, z - 1), Grad(m_perm[bb + 1], x - 1, y - 1, z - 1))));
	}

	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}

	static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	// Dot product of (x, y, z) with one of twelve edge directions picked by the hash.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}
