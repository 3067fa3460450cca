/*
 * Shows a level node on the map. This covers the background sprite for the locked, unlocked or
 * mastered state, and tier markers that show finished tiers as full coins and the rest as coin
 * outlines. It also shows an icon for the next soft currency reward, avatars of Facebook friends
 * stuck at this node, and an optional vertical floating motion. SetupWithNodeModel draws the
 * snapshot state if there is one and stores the live state as _futureState, which
 * DoUpdateToFutureState draws later before the base transition runs. NextSoftCurrency sets
 * _tierWithResource as a side effect, so SetupResourceIcon runs before SetupProgressionVisuals
 * reads it.
 */
using System;
using System.Collections.Generic;
using DorlaRia;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Unity;
using Alsanor.Services.Experiments;

namespace DorlaRia
{
    public class MapNodeLevel : MapNodePrefabScript
    {
        /// <summary>
        /// One half-cycle of floating lasts 0.5 s of accumulated time.
        /// </summary>
        public const float FLOAT_DURATION_IN_SEC = 0.5f;
        /// <summary>
        /// The post-increment check passes when the counter was 4, so the position updates once
        /// every fifth frame. Only one frame's smoothDeltaTime is added per update, so at 60 fps a
        /// 0.5 s half-cycle takes about 30 updates, or about 2.5 s of real time.
        /// </summary>
        public const int FRAMES_PER_FLOAT_UPDATE = 3;
        public const float FLOAT_DISP = 1.0f;

        public GameObject LevelProgress;
        public List<Image> TierImages;
        public Image ResourceIcon;
        public RectTransform FriendsContainer;

        public Sprite LockedSprite;
        public Sprite UnlockedSprite;
        public Sprite MasteredSprite;
        public Sprite CheckmarkSprite;
        public Sprite CoinSprite;

        private GeneralNodeState _futureState;

        private int _tiersCount;
        private int _tierWithResource;

        private float _elapsedTime;
        private int _elapsedFrames;

        private float _floatDispStart = MapNodeLevel.FLOAT_DISP;
        private float _floatDispEnd = -MapNodeLevel.FLOAT_DISP;
        /// <summary>
        /// This flag is static, so all level nodes share it. Whichever node ran SetupWithNodeModel
        /// last sets it.
        /// </summary>
        private static bool _shouldFloat;

        protected override void Update()
        {
            if (_shouldFloat)
            {
                if (_elapsedFrames++ > FRAMES_PER_FLOAT_UPDATE)
                {
                    _elapsedFrames = 0;

                    _elapsedTime += Time.smoothDeltaTime;

                    // The offset is added to the current position, not set. Across a half-cycle it
                    // runs from +1 to -1, so the button drifts one way and back to where it
                    // started.
                    float floatOffset = Mathf.Lerp(_floatDispStart, _floatDispEnd, _elapsedTime / FLOAT_DURATION_IN_SEC);

                    // At the end of each half-cycle the lerp ends are swapped, so the next
                    // half-cycle drifts the other way.
                    if (_elapsedTime >= FLOAT_DURATION_IN_SEC)
                    {
                        _elapsedTime = 0;
                        float tmp = _floatDispStart;
                        _floatDispStart = _floatDispEnd;
                        _floatDispEnd = tmp;
                    }

                    NodeButton.transform.localPosition += new Vector3(0.0f, floatOffset);
                }
            }

            base.Update();
        }

        /// <summary>
        /// This does nothing, so the base image handling is skipped. This class sets NodeButton's
        /// sprite in SetupBackgroundSprite.
        /// </summary>
        public override void SetButtonImage(Image currentImage, Image snapshotImage = null)
        {
        }

        protected override void DoUpdateToFutureState(Action onUpdateFinished)
        {
            SetupProgressionVisuals(_futureState);
            SetupBackgroundSprite(_futureState);

            base.DoUpdateToFutureState(onUpdateFinished);
        }

        private void SetupProgressionVisuals(GeneralNodeState state)
        {
            // Locked hides the index, the progress and the resource icon. States other than Locked
            // and Unlocked leave the visuals as they are.
            if (state.InteractionState == InteractionState.Locked)
            {
                IndexLabel.gameObject.SetActive(false);
                LevelProgress.gameObject.SetActive(false);
                ResourceIcon.gameObject.SetActive(false);
            }
            else if (state.InteractionState == InteractionState.Unlocked)
            {
                int tiersFinished = 0;
                if (state.LevelState != null)
                {
                    IndexLabel.gameObject.SetActive(true);

                    tiersFinished = state.LevelState.LastTierFinished;
                    for (var i = 0; i < TierImages.Count; i++)
                    {
                        // For example, with 3 tiers and 1 finished, marker 0 gets the checkmark,
                        // markers 1 and 2 get coin outlines, and any others are hidden. With a
                        // single tier even its marker is hidden.
                        if (i < _tiersCount)
                        {
                            if (i < tiersFinished)
                            {
                                TierImages[i].sprite = CheckmarkSprite;
                            }
                            else
                            {
                                TierImages[i].sprite = CoinSprite;
                            }

                            TierImages[i].gameObject.SetActive((_tiersCount > 1));
                        }
                        else
                        {
                            TierImages[i].gameObject.SetActive(false);
                        }
                    }
                    // The progress group is hidden once every tier is finished.
                    LevelProgress.gameObject.SetActive(!(_tiersCount == tiersFinished));
                }
                else
                {
                    LevelProgress.gameObject.SetActive(false);
                }

                // The icon stays visible while the tier that gives soft currency is still
                // unfinished. For example, with _tierWithResource 2 and 1 tier finished, it shows.
                // _tierWithResource keeps its earlier value (0 at first) when NextSoftCurrency
                // finds nothing.
                if(tiersFinished < _tierWithResource)
                {
                    ResourceIcon.gameObject.SetActive(true);
                }
                else
                {
                    ResourceIcon.gameObject.SetActive(false);
                }
            }
        }

        override public void SetupWithNodeModel(NodeModel node)
        {
            base.SetupWithNodeModel(node);

            // The snapshot, if there is one, is drawn now. The live state is kept for the later
            // transition.
            var displayState = node.State.Snapshot ?? node.State;
            _futureState = node.State;
            _tiersCount = node.NodeConfig.LevelNode.tiersCount;

            if (node.NodeConfig.LevelNode != null)
            {
                // Only Tier1's rewards pick the coin art, and the last matching reward wins. The
                // outline variant marks unfinished tiers and the plain one marks finished tiers.
                foreach (Resource r in node.NodeConfig.LevelNode.Tier1.Rewards)
                {
                    //soft currency A-K
                    if (r.type >= ResourceType.SoftCurrencyA && r.type <= ResourceType.SoftCurrencyK)
                    {
                        string coinString = ResourceLocator.GetSpriteNameForResource(r.type);
                        CoinSprite = ResourceLocator.GetSpriteForName(coinString+"_outline");
                        CheckmarkSprite = ResourceLocator.GetSpriteForName(coinString);
                    }
                }
            }

           
            SetupBackgroundSprite(displayState);
            SetupResourceIcon(displayState, node);
            SetupProgressionVisuals(displayState);
            SetupFacebookFriends(node);

            // The feature flag is read again on each setup and written to the shared static flag.
            _shouldFloat = ServiceLocator.Get<IConfigService>().IsFeatureEnabled(Feature.FloatingClouds);

            // The float phase is offset by the level index, so neighbouring nodes don't move in
            // step.
            SetElapsedTimeForFloating(node.ShownLevelIndex);
        }

        private void SetElapsedTimeForFloating(int levelIndex)
        {
            float delta = 0.05f;

            // This is a triangle wave over 20 levels. Index 5 gives 0.25 s, index 10 gives a full
            // 0.5 s, index 15 gives 0.05 * 5 = 0.25 s, and index 20 gives 0. The frame counter is
            // spread too: index 7 starts it at 1.
            int wave = levelIndex % 20;
            _elapsedTime = wave > 10 ? delta * (20 - wave) : delta * wave;

            _elapsedFrames = levelIndex % MapNodeLevel.FRAMES_PER_FLOAT_UPDATE;
        }

        private void SetupBackgroundSprite(GeneralNodeState state)
        {
            if (state.InteractionState == InteractionState.Locked ||
                state.LevelState == null)
            {
                NodeButton.image.sprite = LockedSprite;
            }
            else
            {
                // LastTierFinished counts finished tiers, so 2 of 3 finished shows the unlocked
                // sprite and 3 of 3 shows mastered.
                var stillHasResourceToSpend = state.LevelState.LastTierFinished != _tiersCount;
                NodeButton.image.sprite = stillHasResourceToSpend ? UnlockedSprite : MasteredSprite;
            }
        }

        private void SetupResourceIcon(GeneralNodeState state, NodeModel node)
        {
            var nextCurrency = NextSoftCurrency(state, node);
            // With no soft currency left to earn, the icon sprite stays unchanged.
            if (nextCurrency.HasValue)
            {
                var res = nextCurrency.Value;
                ResourceIcon.sprite = ResourceLocator.GetSpriteForResource(res.type);
            }
        }

        private void SetupFacebookFriends(NodeModel nodeModel)
        {
            var facebookService = ServiceLocator.Get<IFacebookService>();
            // Friends are only shown when logged in. Each friend's avatar is taken from the
            // MapNodeMonitor, moved under FriendsContainer as its first child, and set back to
            // unit scale.
            if (nodeModel != null && facebookService.LoginState == LoginState.LoggedIn)
            {
                List<FacebookUser> fbUserAt = facebookService.GetFBUsersStuckAt(nodeModel.BranchName, nodeModel.Index);
                
                foreach (FacebookUser fbUser in fbUserAt)
                {
                    var avatar = MonoSingletons.Get<MapNodeMonitor>(true).GetAvatar(fbUser.FacebookId);
                    if (avatar != null)
                    {
                        avatar.transform.SetParent(FriendsContainer);
                        avatar.transform.SetAsFirstSibling();
                        avatar.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        // A friend without an avatar is logged and skipped.
                        JPDebug.LogWarning("MapNodeLevel", "GetAvatar returned null for " + fbUser.FacebookId);
                    }
                }
            }
        }

        public void UnfoldFriendsList()
        {
            Sequence mySequence = DOTween.Sequence();
            // The container grows to 2x over 0.5 s, holds for 1 s, then shrinks back over 0.5 s,
            // for 2 s in total.
            mySequence.Append(FriendsContainer.DOScale(2.0f, 0.5f)).AppendInterval(1.0f).Append(FriendsContainer.DOScale(1.0f, 0.5f));
        }

        private Option<Resource> NextSoftCurrency(GeneralNodeState state, NodeModel node)
        {
            var lastTier = 0;
            if (state != null && state.LevelState != null)
            {
                lastTier = state.LevelState.LastTierFinished;
            }

            // LastTierFinished is a count, so the loop starts at the first unfinished tier, whose
            // 1-based number is nextTier + 1. For example, with 1 finished of 3, tiers 2 and 3 are
            // checked, and the first soft currency reward in tier 2 returns it and sets
            // _tierWithResource to 2.
            for (int nextTier = lastTier; nextTier < _tiersCount; nextTier++)
            {
                var nextTierConfig = node.NodeConfig.LevelNode.TryGetTierConfig(nextTier + 1);
                if (nextTierConfig.HasValue)
                {
                    foreach (Resource r in nextTierConfig.Value.Rewards)
                    {
                        if (API.SoftCurrency.IsSoftCurrency(r.type))
                        {
                            _tierWithResource = nextTier + 1;
                            return Option.Create(r);
                        }
                    }
                }
            }
            return Option.None;
        }
    }
}
