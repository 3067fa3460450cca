/*
 * Defines a 2D float value type with exact component equality, a hash, Euclidean distance computed
 * in double, and conversions to Vector2 and from Vector3, where z is dropped.
 */
using System;
using UnityEngine;


namespace DorlaRia
{
	public struct Vec2
	{
		public static Vec2 Zero = new Vec2(0, 0);
		public static Vec2 One = new Vec2(1, 1);


		public float X;
		public float Y;

		public Vec2(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		public Vec2(Vector2 vector)
		{
			this.X = vector.x;
			this.Y = vector.y;
		}

		/// <summary>
		/// Equality is exact float comparison, so nearly equal vectors are unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is Vec2 && this == (Vec2)obj;
		}

		/// <summary>
		/// Combines components as ((13 × 7) + hashX) × 7 + hashY.
		/// </summary>
		public override int GetHashCode()
		{
			var hash = 13;
			hash = (hash * 7) + this.X.GetHashCode();
			hash = (hash * 7) + this.Y.GetHashCode();

			return hash;
		}

		public Vector2 ToVector2()
		{
			return new Vector2(this.X, this.Y);
		}

		/// <summary>
		/// The differences are widened to double before squaring, and the result stays double.
		/// </summary>
		public static double Distance(Vec2 value1, Vec2 value2)
		{
			double v1 = value1.X - value2.X;
			double v2 = value1.Y - value2.Y;

			return Math.Sqrt((v1 * v1) + (v2 * v2));
		}

		public override string ToString()
		{
			return "[ " + this.X + " , " + this.Y + " ]";
		}

		public static implicit operator Vec2(Vector3 v)
		{
			return new Vec2(v.x, v.y);
		}

		public static bool operator ==(Vec2 v1, Vec2 v2)
		{
			return v1.X == v2.X && v1.Y == v2.Y;
		}

		public static bool operator !=(Vec2 v1, Vec2 v2)
		{
			return !(v1 == v2);
		}
	}
}
