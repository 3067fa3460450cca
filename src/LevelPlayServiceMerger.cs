/*
 * Checks and runs the merge of the pieces the player has touched in the current level. The merging
 * piece is the first or last touched piece, depending on GameConfig.MergeIntoFront.
 * CouldMergeTouchedPieces picks that piece and validates the whole touched list. DoMerge, given
 * the same merger, staggers every other touched piece into it by ActionDelay and wires the
 * caller's callbacks onto the merger and the absorbed pieces.
 */
using System;
using UnityEngine;

namespace DorlaRia
{
	public static class LevelPlayServiceMerger
	{
		public static bool
			CouldMergeTouchedPieces(LevelPlayModel levelPlayModel, GameConfig gameConfig, JellyConfig jellyConfig, out IPuzzlePiece merger, out int mergeSizeSum, out int biggestJellySize)
		{
			merger = FindMerger(levelPlayModel, gameConfig);

			return IsValidMerge(levelPlayModel, merger, jellyConfig, out mergeSizeSum, out biggestJellySize);
		}

		public static void DoMerge(LevelPlayModel levelPlayModel, GameConfig gameConfig, JellyConfig jellyConfig, IPuzzlePiece merger, Action<IPuzzlePiece, int, float> OnStartingMerge, Action<PuzzlePiece> OnMergeFinished, Action<PuzzlePiece> OnGettingMerged)
		{
			int touchedPiecesCount = levelPlayModel.TouchedPieces.Count;
			int firstPieceToMerge;
			int lastPieceToMerge;

			// The loop skips the merger's own index. With 4 touched pieces and MergeIntoFront,
			// indices 1 to 3 merge in with sizeDelta 1, 2, 3 and start delays of ActionDelay times
			// 1, 2, 3. Otherwise indices 0 to 2 merge into index 3.
			if (gameConfig.MergeIntoFront)
			{
				firstPieceToMerge = 1;
				lastPieceToMerge = touchedPiecesCount;
			}
			else
			{
				firstPieceToMerge = 0;
				lastPieceToMerge = touchedPiecesCount - 1;
			}

			int sizeDelta = 1;

			merger.PrepareForMerge(jellyConfig.MergeDurationInSeconds / 2);

			merger.OnMergeFinished += OnMergeFinished;
			OnStartingMerge(merger, touchedPiecesCount, gameConfig.ActionDelay * touchedPiecesCount);

			for (int i = firstPieceToMerge; i < lastPieceToMerge; i++)
			{
				IPuzzlePiece touchedPiece = levelPlayModel.TouchedPieces[i];

				merger.Merge(touchedPiece, sizeDelta, touchedPiecesCount - 1, (gameConfig.ActionDelay * i) + jellyConfig.MergeDurationInSeconds);

				touchedPiece.OnGettingMerged += OnGettingMerged;
				touchedPiece.GetMergedInto(merger, sizeDelta, gameConfig.ActionDelay * i);

				sizeDelta++;
			}
		}

		/// <summary>
		/// Needs at least one touched piece, since an empty list leaves no valid index.
		/// </summary>
		private static IPuzzlePiece FindMerger(LevelPlayModel levelPlayModel, GameConfig gameConfig)
		{
			int mergerIndex = (gameConfig.MergeIntoFront) ? 0 : levelPlayModel.TouchedPieces.Count - 1;
			return levelPlayModel.TouchedPieces[mergerIndex];
		}

		private static bool IsValidMerge(LevelPlayModel levelPlayModel, IPuzzlePiece merger, JellyConfig jellyConfig, out int mergeSizeSum, out int biggestJellySize)
		{
			int mergeableCount = 0;
			mergeSizeSum = 0;
			biggestJellySize = 0;

			for (int i = 0; i < levelPlayModel.TouchedPieces.Count; ++i)
			{
				IPuzzlePiece piece = levelPlayModel.TouchedPieces[i];

				if (piece.IsMergeableInto(merger))
				{
					int jellySize = piece.Size;

					mergeableCount++;
					mergeSizeSum += jellySize;
					biggestJellySize = Mathf.Max(jellySize, biggestJellySize);
				}
			}

			// Every touched piece, the merger included, must accept the merger. A partial match
			// fails even when the count and size thresholds pass.
			bool mergeIsValid = mergeableCount == levelPlayModel.TouchedPieces.Count;
			mergeIsValid &= mergeableCount >= jellyConfig.JellyMinMergeSize;
			mergeIsValid &= mergeSizeSum >= jellyConfig.JellyMinPopSize;
			mergeIsValid &= ServiceLocator.Get<ITutorialService>().IsValidMergeCountForCurrentStep(mergeableCount);
			return mergeIsValid;
		}

	}


}
