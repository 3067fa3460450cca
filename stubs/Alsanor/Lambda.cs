// Alsanor framework stand-in: the functional helpers Maybe (a value or nothing) and Unit.
namespace Alsanor.Lambda.Control.Monad
{
	public class Maybe<T>
	{
		internal readonly bool HasValue;
		internal readonly T Value;

		internal Maybe(bool hasValue, T value)
		{
			HasValue = hasValue;
			Value = value;
		}
	}

	public static class Maybe
	{
		/// <summary>
		/// A null value gives nothing.
		/// </summary>
		public static Maybe<T> Return<T>(T value)
		{
			return new Maybe<T>(value != null, value);
		}

		public static T ValueOr<T>(Maybe<T> m, T alternative)
		{
			return m.HasValue ? m.Value : alternative;
		}
	}
}

namespace Alsanor.Lambda.Data
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}
}
