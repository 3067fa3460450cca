/*
 * Wraps a map node for the resource card popup; the card counts as buyable only once the node's
 * remaining wait is below zero.
 */
using System;
using Object = UnityEngine.Object;

namespace DorlaRia
{
	public class ResourcesPopupConfig
	{
		public readonly NodeModel Node;

		public ResourcesPopupConfig(NodeModel node)
		{
			Node = node;
		}

		public bool CanBuyCard()
		{
			return Node.TimeUntilCanBuyCard() < 0;
		}
	}
}
