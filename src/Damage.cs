using UnityEngine;

namespace DorlaRia
{
	/// <summary>
	/// Example implementation of IDamage.
	/// </summary>
	public class Damage : IDamage
	{
		/// <summary>
		/// Origin and Attack have private setters, so they keep their default values.
		/// </summary>
		public Vector2 Origin { get; private set; }

		public float Attack { get; private set; }
	}

}
