// Stand-in for the engine's value types (Vector2, Vector3, Vector4, Quaternion, Color32, Rect) and
// Mathf: plain fields and the real rotation maths that the scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float p_x, float p_y)
		{
			x = p_x; y = p_y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float p_x, float p_y, float p_z)
		{
			x = p_x; y = p_y; z = p_z;
		}

		public static Vector3 operator +(Vector3 p_a, Vector3 p_b)
		{
			return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
		}

		/// <summary>
		/// Uses the default float formatting, where Unity's ToString rounds each component to a
		/// fixed number of decimals.
		/// </summary>
		public override string ToString()
		{
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x; y = p_y; z = p_z; w = p_w;
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte p_r, byte p_g, byte p_b, byte p_a)
		{
			r = p_r; g = p_g; b = p_b; a = p_a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float p_x, float p_y, float p_width, float p_height)
		{
			x = p_x; y = p_y; width = p_width; height = p_height;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float p_x, float p_y, float p_z, float p_w)
		{
			x = p_x; y = p_y; z = p_z; w = p_w;
		}

		public static Quaternion Euler(Vector3 p_angles)
		{
			return Euler(p_angles.x, p_angles.y, p_angles.z);
		}

		/// <summary>
		/// Degrees; applied in the engine's order: z, then x, then y.
		/// </summary>
		public static Quaternion Euler(float p_x, float p_y, float p_z)
		{
			return Axis(0, 1, 0, p_y) * Axis(1, 0, 0, p_x) * Axis(0, 0, 1, p_z);
		}

		private static Quaternion Axis(float p_ax, float p_ay, float p_az, float p_degrees)
		{
			double l_half = p_degrees * Math.PI / 360.0;
			float l_s = (float)Math.Sin(l_half);
			return new Quaternion(p_ax * l_s, p_ay * l_s, p_az * l_s, (float)Math.Cos(l_half));
		}

		public static Quaternion operator *(Quaternion p_a, Quaternion p_b)
		{
			return new Quaternion(
				p_a.w * p_b.x + p_a.x * p_b.w + p_a.y * p_b.z - p_a.z * p_b.y,
				p_a.w * p_b.y + p_a.y * p_b.w + p_a.z * p_b.x - p_a.x * p_b.z,
				p_a.w * p_b.z + p_a.z * p_b.w + p_a.x * p_b.y - p_a.y * p_b.x,
				p_a.w * p_b.w - p_a.x * p_b.x - p_a.y * p_b.y - p_a.z * p_b.z);
		}

		public static Quaternion Slerp(Quaternion p_a, Quaternion p_b, float p_t)
		{
			float l_t = Math.Clamp(p_t, 0f, 1f);
			double l_dot = p_a.x * p_b.x + p_a.y * p_b.y + p_a.z * p_b.z + p_a.w * p_b.w;
			if (l_dot < 0)
			{
				l_dot = -l_dot;
				p_b = new Quaternion(-p_b.x, -p_b.y, -p_b.z, -p_b.w);
			}
			double l_wa = 1 - l_t, l_wb = l_t;
			if (l_dot < 0.9995)
			{
				double l_theta = Math.Acos(l_dot);
				double l_sin = Math.Sin(l_theta);
				l_wa = Math.Sin((1 - l_t) * l_theta) / l_sin;
				l_wb = Math.Sin(l_t * l_theta) / l_sin;
			}
			Quaternion l_q = new Quaternion((float)(l_wa * p_a.x + l_wb * p_b.x), (float)(l_wa * p_a.y + l_wb * p_b.y),
				(float)(l_wa * p_a.z + l_wb * p_b.z), (float)(l_wa * p_a.w + l_wb * p_b.w));
			float l_length = (float)Math.Sqrt(l_q.x * l_q.x + l_q.y * l_q.y + l_q.z * l_q.z + l_q.w * l_q.w);
			return l_length > 0 ? new Quaternion(l_q.x / l_length, l_q.y / l_length, l_q.z / l_length, l_q.w / l_length) : l_q;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sin(float p_f) { return (float)Math.Sin(p_f); }
		public static float Cos(float p_f) { return (float)Math.Cos(p_f); }
		public static float Sqrt(float p_f) { return (float)Math.Sqrt(p_f); }
		public static float Pow(float p_f, float p_p) { return (float)Math.Pow(p_f, p_p); }
	}
}
