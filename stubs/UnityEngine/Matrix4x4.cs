// Engine stand-in: 4x4 matrices (row, column) with the engine's maths.
using System;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		/// <summary>Column-major index, as the engine's.</summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 zero => new Matrix4x4();

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };

		public Matrix4x4 inverse => Inverse(this);

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
				}
			}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(
			m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
			m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
			m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
			m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);

		/// <summary>
		/// Equality here compares every element exactly, while Unity's == compares columns with a
		/// small tolerance, so nearly equal matrices count as equal there but not here.
		/// </summary>
		public static bool operator ==(Matrix4x4 a, Matrix4x4 b) => a.Equals(b);
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) => !a.Equals(b);

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector4 r = this * new Vector4(p.x, p.y, p.z, 1);
			return new Vector3(r.x / r.w, r.y / r.w, r.z / r.w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => this * new Vector4(p.x, p.y, p.z, 1);

		public Vector3 MultiplyVector(Vector3 v) => this * new Vector4(v.x, v.y, v.z, 0);

		public static Matrix4x4 Scale(Vector3 s) => new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1 };

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0, 0);
			Vector3 y = q * new Vector3(0, s.y, 0);
			Vector3 z = q * new Vector3(0, 0, s.z);
			return new Matrix4x4
			{
				m00 = x.x, m01 = y.x, m02 = z.x, m03 = pos.x,
				m10 = x.y, m11 = y.y, m12 = z.y, m13 = pos.y,
				m20 = x.z, m21 = y.z, m22 = z.z, m23 = pos.z,
				m33 = 1
			};
		}

		/// <summary>A right-handed perspective projection to clip space with depth in [-1, 1].</summary>
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			return new Matrix4x4
			{
				m00 = f / aspect, m11 = f,
				m22 = -(zFar + zNear) / (zFar - zNear), m23 = -2f * zFar * zNear / (zFar - zNear),
				m32 = -1
			};
		}

		/// <summary>Gauss-Jordan inverse; a singular matrix gives zero, as the engine's does.</summary>
		public static Matrix4x4 Inverse(Matrix4x4 m)
		{
			Matrix4x4 r = identity;
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int i = c + 1; i < 4; i++)
				{
					if (Math.Abs(m[i, c]) > Math.Abs(m[p, c]))
					{
						p = i;
					}
				}
				if (Math.Abs(m[p, c]) < 1e-12f)
				{
					return zero;
				}
				for (int j = 0; j < 4; j++)
				{
					(m[c, j], m[p, j]) = (m[p, j], m[c, j]);
					(r[c, j], r[p, j]) = (r[p, j], r[c, j]);
				}
				float d = m[c, c];
				for (int j = 0; j < 4; j++)
				{
					m[c, j] /= d;
					r[c, j] /= d;
				}
				for (int i = 0; i < 4; i++)
				{
					float f = m[i, c];
					if (i != c && f != 0)
					{
						for (int j = 0; j < 4; j++)
						{
							m[i, j] -= f * m[c, j];
							r[i, j] -= f * r[c, j];
						}
					}
				}
			}
			return r;
		}

		public bool Equals(Matrix4x4 o)
		{
			for (int i = 0; i < 16; i++)
			{
				if (this[i] != o[i])
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object o) => o is Matrix4x4 m && Equals(m);

		public override int GetHashCode() => HashCode.Combine(m00, m11, m22, m33, m03, m13, m23);

		public override string ToString()
		{
			string s = "";
			for (int i = 0; i < 4; i++)
			{
				s += $"{this[i, 0]:F5}\t{this[i, 1]:F5}\t{this[i, 2]:F5}\t{this[i, 3]:F5}\n";
			}
			return s;
		}
	}
}
