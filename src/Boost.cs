/*
 * Base boost, whose virtual methods read radius and power straight from Config. By default it
 * targets any piece, matches nothing and does nothing when executed, and subclasses override these
 * methods.
 */
namespace DorlaRia {
	public class Boost {

		public readonly BoostConfig Config;

		public Boost( BoostConfig config ) {
			Config = config;
		}

		public virtual float GetRadius( IPuzzlePiece piece ) { return Config.radius; }
		public virtual float GetPower() { return Config.power; }
		public virtual void Target( IPuzzlePiece piece ) { }
		public virtual bool MatchPredicate( IPuzzlePiece pieceA, IPuzzlePiece pieceB ) { return false; }
		public virtual bool CanTarget( IPuzzlePiece piece ) { return true; }
		public virtual void ExecuteBoost( IPuzzlePiece piece ) { }

		/// <summary>
		/// Adds the given config's power and radius onto this boost's Config in place. For example,
		/// power 2 charged with power 1 becomes 3.
		/// </summary>
		public void ChargedWithConfig(BoostConfig boostConfig) {
			Config.power += boostConfig.power;
			Config.radius += boostConfig.radius;
		}

	}

}
