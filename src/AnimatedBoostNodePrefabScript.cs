namespace DorlaRia
{
	using UnityEngine;
	using UnityEngine.UI;

	public class AnimatedBoostNodePrefabScript : AnimatedMapNodePrefabScript
	{
		/// <summary>
		/// Base Setup runs first, then the card sprite is chosen. Only Grow, Meteor and Swap boosts
		/// map to a sprite name.
		/// </summary>
		public override void Setup(NodeModel node)
		{
			// Set the sprite for the view before starting the animation.
			base.Setup(node);
			TesterSpriteSwitch spriteSwitch = GetComponent<TesterSpriteSwitch>();

			// Set the node sprite before animation starts.
			ResourceType resourceType = node.NodeConfig.BoostNode.awardedBoost.type;
			string spriteName = string.Empty;
			switch (resourceType)
			{
				case ResourceType.GrowBoost:
					spriteName = ResourceLocator.MAP_GROW_BOOST; // grow boost
					break;

				case ResourceType.MeteorBoost:
					spriteName = ResourceLocator.MAP_METEOR_BOOST; // meteor boost
					break;

				case ResourceType.SwapBoost:
					spriteName = ResourceLocator.MAP_COLOR_BOOST;
					break;
			}
			spriteSwitch.newCardSprite = ResourceLocator.GetSpriteForName(spriteName, ResourceLocator.MAP_ASSETS_PATH);
		}
	}
}
