/*
 * Plain data holder for player level range, payer type and minimum sessions.
 */
namespace DorlaRia
{
	public class PlayerRequirements : IValidatable
	{
		public int MinLevel;
		public int MaxLevel;
		public PayerType PayerType;
		public int MinSessions;
	}
}
