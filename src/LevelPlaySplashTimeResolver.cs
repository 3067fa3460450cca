/*
 * Runs the end-of-level bonus that turns leftover moves into grown jellies and pops them, round by
 * round. Start builds a queue of waves from the moves left, speeds up Time.timeScale, disables
 * touch and requests the first pop. After that, EndRound drives a two-step cycle in which _phase
 * names the next step: Grow schedules ResolveNextRound, which dequeues a wave and grows jellies,
 * and Pop schedules another pop. When the queue is empty after a pop, Done restores time and input
 * and leaves the level.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

namespace DorlaRia
{
    public class LevelPlaySplashTimeResolver
    {
        /// <summary>
        /// Names the step EndRound should trigger next, not the one that just ran.
        /// </summary>
        private enum SplashPhase
        {
            Grow,
            Pop
        }

        private const float _timeScaleFast = 1.3f;
        private const float _spriritFlyTime = 0.3f;
        /// <summary>
        /// Seconds between launches, multiplied by the attempt counter in SplashTimeGrow and by the
        /// iteration in AnimateResources.
        /// </summary>
        private const float _fatJellySpawnDelay = 0.1f;
        private const float _nextRoundStartDelay = 1.3f;

        private Queue<SplashTime> _toResolve;
        private SplashPhase _phase;
        private UIGameHud _inGameHUD;
        private int _movesLeft;
        private List<Resource> _rewards;
        /// <summary>
        /// Launch point for spirits and resource sprites; it is replaced by an offset from the HUD
        /// move counter when that HUD is found.
        /// </summary>
        private Vector3 _animationStartPoint = new Vector3(-2f, 5f, 0f);

        private readonly Vector3[] _path = new Vector3[2] {new Vector3(0, 4f, 0), new Vector3(2, 6f, 0)};


        public void Cleanup()
        {
            _toResolve = null;
            _inGameHUD = null;
            _rewards = null;
        }

        /// <summary>
        /// With no waves for these moves, this finishes at once without changing time scale or
        /// input.
        /// </summary>
        public void Start(int movesLeft)
        {
            Option<Queue<SplashTime>> waves = SplashTimeWaveFactory.CreateWavesForMoves(movesLeft);

            if (waves.HasValue)
            {
                _movesLeft = movesLeft;
                _rewards = ServiceLocator.Get<IMapService>().GetRewardsForSelectedTier();
                _toResolve = waves.Value;

                FindInGameHUD();

                UnityEngine.Time.timeScale = _timeScaleFast;
                ServiceLocator.Get<IScoreService>().StartBonusScore();
                ServiceLocator.Get<ISpawnerService>().IgnoreSizeProgression = true;
                MonoSingletons.Get<TouchController>().IsActive = false;

                ResolveDestroyAllFat();
            }
            else
            {
                Done();
            }
        }

        private void FindInGameHUD()
        {
            Option<BasicView> maybeGameplayHUD = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.InGameUI);

            // If the in-game UI view is not found, _inGameHUD stays null and the default start
            // point is kept.
            if (maybeGameplayHUD.HasValue)
            {
                _inGameHUD = maybeGameplayHUD.Value as UIGameHud;
                _animationStartPoint = new Vector3(_inGameHUD.MoveCounter.transform.position.x + 0.8f, _inGameHUD.MoveCounter.transform.position.y - 0.7f, 0f);
            }
        }

        private void ResolveDestroyAllFat()
        {
            _phase = SplashPhase.Grow;
            ServiceLocator.Get<ILevelPlayService>().SplashTimePhasePop();
        }

        /// <summary>
        /// Traced with two waves, with EndRound reached after each step: pop (phase Grow), grow
        /// wave 1 (phase Pop), pop, grow wave 2, pop. At that point the queue is empty while the
        /// phase is Grow, so Done runs. Once Cleanup or Done has nulled the queue, calls do
        /// nothing.
        /// </summary>
        public void EndRound()
        {
            if (_toResolve != null)
            {
                if (_toResolve.Count > 0 || _phase == SplashPhase.Pop)
                {
                    if (_phase == SplashPhase.Grow)
                    {
                        ServiceLocator.Get<IScheduler>().ScheduleAction(ResolveNextRound, _nextRoundStartDelay);
                        
                    }
                    else
                    {
                        ServiceLocator.Get<IScheduler>().ScheduleAction(ResolveDestroyAllFat, 0f);
                    }
                }
                else
                {
                    Done();
                }
            }
        }

        private void Done()
        {
            Time.timeScale = 1;
            // Clearing the queue makes any EndRound that arrives after this return early.
            _toResolve = null;

            MonoSingletons.Get<TouchController>().IsActive = true;
            
            if (API.GamePlay.IsLevelSequence())
            {
                API.UIUpdates.TweenAlpha(
                    false,
                    () => { ServiceLocator.Get<ISceneLoadService>().Pop(true, API.GamePlay.LoadNextLevelStage); });
            }
            else
            {
                API.LifeCycle.LevelWinToMetaGame();
            }
        }

        private void ResolveNextRound()
        {
            SplashTime toResolve = _toResolve.Dequeue();
            _phase = SplashPhase.Pop;
            SplashTimeGrow(toResolve);
        }

        public void SplashTimeGrow(SplashTime splashRound)
        {
            List<IPuzzlePiece> usedJellies = new List<IPuzzlePiece>();
            int safety = 0;
            Sequence resolveSplashTimeJellies = DOTween.Sequence();

            // Makes up to 30 random picks to find distinct jellies that can grow and are on
            // screen, one per entry in splashRound.Sizes. If too few qualify, the remaining sizes
            // are dropped.
            while (usedJellies.Count < splashRound.Sizes.Count && safety < 30)
            {
                safety++;

                IPuzzlePiece piece = MonoSingletons.Get<PieceMonitor>().GetRandomJelly();

                if (!usedJellies.Contains(piece) && piece.CanGrow() && piece.IsOnScreen)
                {

                    usedJellies.Add(piece);

                    Transform vfx = PoolManager.Pools["Particles"].Spawn("prefab_vfx_splash_time_spirit");
                    vfx.position = _animationStartPoint;

                    // Sizes are handed out in pick order, and each pick spends one move. The
                    // decremented count is copied into a loop-local so each tween's start shows
                    // its own value; for example, 5 moves left gives 4, 3, 2 for three picks.
                    int size = splashRound.Sizes[usedJellies.Count - 1];
                    _movesLeft--;
                    int moves = _movesLeft;

                    Tweener tween = vfx.DOMove(piece.CachedTransform.position, _spriritFlyTime, false)
                        .OnStart(() =>
                        {
                            // Unity's object truth test is false when no HUD was found or it was
                            // destroyed.
                            if (_inGameHUD)
                            {
                                _inGameHUD.UpdateMoveCounter(moves);
                            }
                        })
                        .OnComplete(() =>
                        {
                            PoolManager.Pools["Particles"].Despawn(vfx);
                            piece.GrowToSize(size);
                        });

                    // The insert time follows the attempt count, not the pick count: picks found
                    // on attempts 1 and 4 start at 0.1 s and 0.4 s.
                    resolveSplashTimeJellies.Insert(safety * _fatJellySpawnDelay, tween);
                }
            }

            // With no grown jelly, the round ends immediately instead of waiting on an empty
            // sequence.
            if (usedJellies.Count > 0)
            {
                resolveSplashTimeJellies.AppendInterval(0.4f);
                resolveSplashTimeJellies.OnComplete(() => { EndRound(); });
            }
            else
            {
                EndRound();
            }
        }

		/// <summary>
		/// Flies one sprite per soft-currency reward from the start point along _path, delayed by
		/// iteration times 0.1 s. It raises the sprite's sorting order at each waypoint and returns
		/// it to the pool when the tween is killed.
		/// </summary>
		void AnimateResources(int iteration)
		{
			foreach (var res in _rewards)
			{
				if (res.IsSoftCurrency())
				{
					Transform resVfx = PoolManager.Pools["MapPool"].Spawn("ResourceType" + res.type);
					SpriteRenderer sprite = resVfx.GetComponent<SpriteRenderer>();
					sprite.sortingLayerName = "HUD";
					sprite.sortingOrder = 1;
					resVfx.position = _animationStartPoint;

					resVfx.DOPath(_path, 1.5f, PathType.CatmullRom)
						.SetEase(Ease.OutCubic)
						.SetDelay(iteration * _fatJellySpawnDelay)
						.OnWaypointChange(x => sprite.sortingOrder = x + 1)
						.OnKill(() => {
							PoolManager.Pools["MapPool"].Despawn(resVfx); });
				}
			}
		}
    }
}
