// Stand-in replacement for the engine sample assets' Perlin class, written for this project.

/// <summary>
/// Smooth gradient noise in three dimensions: each integer lattice point gets a pseudo-random
/// gradient, and the point's dot products with its cube's eight gradients are blended with a
/// smooth fade. Zero on lattice points, roughly -1 to 1 between them, same input same output.
/// </summary>
public class Perlin {

	public float Noise(float x, float y, float z)
	{
		int xi = Floor(x);
		int yi = Floor(y);
		int zi = Floor(z);
		float fx = x - xi;
		float fy = y - yi;
		float fz = z - zi;
		float u = Fade(fx);
		float v = Fade(fy);
		float w = Fade(fz);

		float near = Lerp(
			Lerp(Corner(xi, yi, zi, fx, fy, fz), Corner(xi + 1, yi, zi, fx - 1, fy, fz), u),
			Lerp(Corner(xi, yi + 1, zi, fx, fy - 1, fz), Corner(xi + 1, yi + 1, zi, fx - 1, fy - 1, fz), u),
			v);
		float far = Lerp(
			Lerp(Corner(xi, yi, zi + 1, fx, fy, fz - 1), Corner(xi + 1, yi, zi + 1, fx - 1, fy, fz - 1), u),
			Lerp(Corner(xi, yi + 1, zi + 1, fx, fy - 1, fz - 1), Corner(xi + 1, yi + 1, zi + 1, fx - 1, fy - 1, fz - 1), u),
			v);
		return Lerp(near, far, w);
	}

	static int Floor(float f)
	{
		int i = (int)f;
		return f < i ? i - 1 : i;
	}

	// 6t^5 - 15t^4 + 10t^3: flat at 0 and 1, so the blend has no creases at cell borders.
	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static float Lerp(float a, float b, float t)
	{
		return a + (b - a) * t;
	}

	/// <summary>
	/// Dot product of the corner's gradient with the offset (dx, dy, dz) from that corner. The
	/// gradient is one of twelve: two axes out of three, each with a sign.
	/// </summary>
	static float Corner(int xi, int yi, int zi, float dx, float dy, float dz)
	{
		uint h = Hash(xi, yi, zi) % 12;
		float a, b;
		if (h < 4) {
			a = dx;
			b = dy;
		} else if (h < 8) {
			a = dx;
			b = dz;
		} else {
			a = dy;
			b = dz;
		}
		return ((h & 1) == 0 ? a : -a) + ((h & 2) == 0 ? b : -b);
	}

	static uint Hash(int x, int y, int z)
	{
		unchecked {
			uint h = (uint)x * 0x8da6b343u ^ (uint)y * 0xd8163841u ^ (uint)z * 0xcb1ab31fu;
			h ^= h >> 16;
			h *= 0x7feb352du;
			h ^= h >> 15;
			h *= 0x846ca68bu;
			h ^= h >> 16;
			return h;
		}
	}
}
