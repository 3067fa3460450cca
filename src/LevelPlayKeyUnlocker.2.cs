/*
 * Inspects the pieces touched in the current move for Key and Lock modifiers. TouchedKeyOrLock
 * reports whether both, neither or only one is present, and for a key alone whether it can trade
 * places with the last touched piece; SwapLastKeyWithLastTouchedPiece exchanges those two
 * positions. Both scan through FindKeyAndLock, so the last key in touch order is used.
 */
using UnityEngine;

namespace DorlaRia
{
	public static class LevelPlayKeyUnlocker
	{
		#region public methods
		public static KeyAndLockFound TouchedKeyOrLock(LevelPlayModel levelPlayModel)
		{
			IPuzzlePiece keyPiece, lockPiece;
			FindKeyAndLock (levelPlayModel, out keyPiece, out lockPiece);
		
			// Equal null tests mean both are missing or both present.
			if (keyPiece == null == (lockPiece == null)) {
				return KeyAndLockFound.BothOrNeither;
			}

			if (keyPiece == null) {
				return KeyAndLockFound.OnlyLock;
			}

			// A key was found, so TouchedPieces is non-empty and the last index is valid.
			var lastTouch = levelPlayModel.TouchedPieces [levelPlayModel.TouchedPieces.Count - 1];

			return CanBeSwapped (keyPiece, lastTouch) ?
				KeyAndLockFound.Possible : KeyAndLockFound.KeyBlocked;
		}

		/// <summary>
		/// Expects a touched key and non-empty TouchedPieces; the key's position is saved first so
		/// the exchange keeps it.
		/// </summary>
		public static void SwapLastKeyWithLastTouchedPiece(LevelPlayModel levelPlayModel)
		{
			IPuzzlePiece keyPiece;
			IPuzzlePiece lockPiece;
			FindKeyAndLock (levelPlayModel, out keyPiece, out lockPiece);
			var lastTouchedPiece = levelPlayModel.TouchedPieces[levelPlayModel.TouchedPieces.Count - 1];
		
			var keyPos = keyPiece.CachedTransform.position;
		
			keyPiece.CachedTransform.position = lastTouchedPiece.CachedTransform.position;
			lastTouchedPiece.CachedTransform.position = keyPos;
		}
		#endregion
		#region private methods
		/// <summary>
		/// Fails when the key is itself the last touched piece or that piece has either
		/// non-destroyable modifier.
		/// </summary>
		private static bool CanBeSwapped(IPuzzlePiece keyPiece, IPuzzlePiece lastPiece)
		{
			return keyPiece != lastPiece &&
			       !lastPiece.HasModifier (ModifierType.NonDestroyable) &&
			       !lastPiece.HasModifier (ModifierType.NonDestroyableFixed);
		}
		/// <summary>
		/// Later matches overwrite earlier ones, giving the last match in touch order, or null.
		/// </summary>
		private static void FindKeyAndLock(LevelPlayModel levelPlayModel, out IPuzzlePiece keyPiece, out IPuzzlePiece lockPiece)
		{
			keyPiece = null;
			lockPiece = null;
			foreach (var piece in levelPlayModel.TouchedPieces) {
				if (piece.HasModifier (ModifierType.Key)) {
					keyPiece = piece;
				}
				if (piece.HasModifier (ModifierType.Lock)) {
					lockPiece = piece;
				}
			}
		}
		#endregion
	}
}
