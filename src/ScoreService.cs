/*
 * Keeps a level's running score by listening to the level play service's match, pop, explosion and
 * collection events and adding points for each event. Each award is a base score for the action,
 * times a multiplier derived from a count, times the tier multiplier. SelectTier sets the tier,
 * subscribes the listeners and zeroes the score. StartBonusScore marks a point from which
 * BonusScore measures further gains, and score changes are announced through OnScoreChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class ScoreService : AbstractService, IScoreService
	{
		public event Action<int> OnScoreChange = delegate { };

		private Dictionary<ScoreAction, int> _baseScoresByAction = new Dictionary<ScoreAction, int>
		{
			{ScoreAction.Match, 15},
			{ScoreAction.Pop, 15},
			{ScoreAction.PopCollect, 10},
			{ScoreAction.Hit, 15},
			{ScoreAction.Destroy, 15}
		};

		/// <summary>
		/// Match and PopCollect round the count up to a multiple of 3, capped at 21: 4 gives
		/// ((3/3)+1)*3 = 6, and 20 gives 21. Pop caps the size at 20; Hit and Destroy ignore the
		/// count.
		/// </summary>
		private Dictionary<ScoreAction, Func<int, int>> _multipliers = new Dictionary<ScoreAction, Func<int, int>>
		{
			{ScoreAction.Match, factor => Mathf.Min(21, ((((factor - 1) / 3) + 1) * 3))},
			{ScoreAction.Pop, factor => Mathf.Min(20, factor)},
			{ScoreAction.PopCollect, factor => Mathf.Min(21, ((((factor - 1) / 3) + 1) * 3))},
			{ScoreAction.Hit, factor => 5},
			{ScoreAction.Destroy, factor => 10}
		};

		private int _currentScore;
		private int _scoreBeforeBonus;
		/// <summary>
		/// The setter raises OnScoreChange only when the value actually changes.
		/// </summary>
		public int CurrentScore
		{
			get { return _currentScore; }
			private set
			{
				if (_currentScore != value)
				{
					_currentScore = value;
					OnScoreChange(_currentScore);
				}
			}
		}
		/// <summary>
		/// Points gained since StartBonusScore, never negative.
		/// </summary>
		public int BonusScore
		{
			get { return Mathf.Max(0, _currentScore - _scoreBeforeBonus); }
		}

		private int _tier;
		/// <summary>
		/// Tiers below 1, including the unset 0, count as 1.
		/// </summary>
		public int TierMultiplier
		{
			get { return Mathf.Max(1, _tier); }
		}


		public override void Cleanup(bool triggeredManually)
		{
			RemoveListeners();
			ClearDelegates();
		}

		public override void Start()
		{
			_currentScore = 0;
			_scoreBeforeBonus = 0;
		}

		/// <summary>
		/// Only drops OnScoreChange subscribers; the score and the event listeners stay as they
		/// are.
		/// </summary>
		public void Reset()
		{
			ClearDelegates();
		}

		private void ClearDelegates()
		{
			OnScoreChange = delegate(int score)
			{
				// nothing to do
			};
		}

		/// <summary>
		/// Removing before adding keeps each handler subscribed once, even if this is called
		/// repeatedly. Zeroing through the property raises OnScoreChange when the previous score
		/// was not 0.
		/// </summary>
		public void SelectTier(int tier)
		{
			RemoveListeners();
			AddListeners();
			CurrentScore = 0;
			_scoreBeforeBonus = 0;
			_tier = tier;
		}

		public void EndLevel()
		{
			ClearDelegates();
		}

		public void StartBonusScore()
		{
			_scoreBeforeBonus = _currentScore;
		}

		private void AddListeners()
		{
			ILevelPlayService levelPlayService = ServiceLocator.Get<ILevelPlayService>();
			levelPlayService.OnMatch += HandleMatch;
			levelPlayService.OnPop += HandlePop;
			levelPlayService.OnExplodeCollect += HandlePopCollect;
			levelPlayService.OnExplodeHit += HandleHit;
			levelPlayService.OnPieceCollected += HandlePieceCollect;
		}

		private void RemoveListeners()
		{
			ILevelPlayService levelPlayService = ServiceLocator.Get<ILevelPlayService>();

			if (levelPlayService != null)
			{
				levelPlayService.OnMatch -= HandleMatch;
				levelPlayService.OnPop -= HandlePop;
				levelPlayService.OnExplodeCollect -= HandlePopCollect;
				levelPlayService.OnExplodeHit -= HandleHit;
				levelPlayService.OnPieceCollected -= HandlePieceCollect;
			}
		}

		/// <summary>
		/// Example: a Match of 4 pieces at tier 2 gives 15 * 6 * 2 = 180.
		/// </summary>
		private int GetScore(ScoreAction action, int factor)
		{
			int baseScore = _baseScoresByAction[action];
			int actionMultiplier = _multipliers[action](factor);
			return (baseScore * actionMultiplier) * TierMultiplier;
		}

		private void UpdateScore(ScoreAction action, int factor)
		{
			CurrentScore += GetScore(action, factor);
		}

		private void ApplyScoreMultipleTimes(ScoreAction action, int factor, int count)
		{
			int count_score = GetScore(action, factor);

			CurrentScore += count_score * count;
		}

		public void HandleMatch(List<IPuzzlePiece> matchedPieces)
		{
			// The piece count is both the multiplier input and the repeat count, so 4 matched
			// pieces at tier 1 give 15 * 6 * 4 = 360.
			ApplyScoreMultipleTimes(ScoreAction.Match, matchedPieces.Count, matchedPieces.Count);
		}

		public void HandlePop(IPuzzlePiece piece)
		{
			UpdateScore(ScoreAction.Pop, piece.Size);
		}

		public void HandlePopCollect(IPuzzlePiece piece, int piecesInExplosion)
		{
			UpdateScore(ScoreAction.PopCollect, piecesInExplosion);
		}

		public void HandleHit(IPuzzlePiece piece, int piecesInExplosion)
		{
			UpdateScore(ScoreAction.Hit, piecesInExplosion);
		}

		public void HandlePieceCollect(IPuzzlePiece piece)
		{
			// Awards a flat 15 * 10 times the tier multiplier, which is 150 at tier 1.
			if (piece.CanAwardDestroyScore())
			{
				UpdateScore(ScoreAction.Destroy, 1);
			}
		}
	}
}
