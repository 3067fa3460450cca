/*
 * Maps a config's type to the matching Boost subclass. Any other type gets a plain Boost, which
 * matches nothing and executes nothing.
 */
namespace DorlaRia {
	public static class BoostFactory {
		public static Boost Create( BoostConfig config ) {
			Boost boost;
			switch( config.type ) {
				case BoostType.Grow:
					boost = new GrowBoost( config );
					break;
				case BoostType.Meteor:
					boost = new MeteorBoost( config );
					break;
				case BoostType.Swap:
					boost = new ColorSwapBoost( config );
					break;
				default:
					boost = new Boost( config );
					break;
			}
			return boost;
		}
	}

}
