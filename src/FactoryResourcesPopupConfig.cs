/*
 * Popup config for a node that also carries a caller-supplied current amount, stored unchanged.
 */
namespace DorlaRia
{
	public class FactoryResourcesPopupConfig : ResourcesPopupConfig
	{
		public int CurrentAmount;

		public FactoryResourcesPopupConfig(NodeModel node, int currentAmount) : base(node) {
			CurrentAmount = currentAmount;
		}
	}
}
