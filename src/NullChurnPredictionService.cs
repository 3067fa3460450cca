/*
 * Satisfies the churn prediction service without doing anything: finished levels are not tracked
 * and the group is always None.
 */
namespace DorlaRia
{
	public class NullChurnPredictionService : NullServiceBase, IChurnPredictionService
	{
		public NullChurnPredictionService()
		{
		}

		public void TrackFinishLevel()
		{
		}

		public ChurnGroup GetCurrentChurnGroup()
		{
			return ChurnGroup.None;
		}
	}
}
