/*
 * Plain data holder for a coin bonus, two promotion flags and a localisation key.
 */
namespace DorlaRia
{
	public class MetaVisual
	{
		public int CoinBonus;
		public bool BestDeal;
		public bool MostPopular;
		public string NameLocalisationKey;
	}

}
