using System;
using Alsanor.Services.Core.Data;


namespace DorlaRia
{
	
	public abstract class BaseMigration : IComparable<BaseMigration>, IMigration
	{
		public abstract int FromVersion { get; }
		public abstract int ToVersion { get; }
		
		public abstract string Purpose();
		public abstract void Migrate(ISbsData data);
		
		protected BaseMigration() {}
		
		/// <summary>
		/// Sorts ascending by FromVersion so migrations run in order; null entries sort last.
		/// </summary>
		public int CompareTo(BaseMigration other)
		{
			// We want this to be sorted with lowest first, since that is how we want to iterate through them.
			
			if (other == null) // Null sorts last
				return -1;

			return (this.FromVersion > other.FromVersion)
				? 1 // Make higher numbers sort later toward the bottom
				: ((this.FromVersion == other.FromVersion) ? 0 : -1);
		}
	}
}
