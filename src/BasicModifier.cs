/*
 * Base MonoBehaviour for puzzle-piece modifiers. It answers the IModifier queries with permissive
 * defaults (active, touchable, collectable, mergeable, free to move, affected by explosions) and
 * answers false for pop handling, blocking and destroy score. It turns actions such as Touch,
 * Hold, Highlight, Pop and GetCollected into events that other components subscribe to. Subclasses
 * override the queries and raise events through the protected Callback overloads, each of which
 * maps a CallbackType to the event with matching parameters. Configure copies the modifier type
 * from its config, and Reset drops all subscribers by swapping each event back to an empty
 * delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorlaRia
{
    public class BasicModifier : MonoBehaviour, IModifier
    {
        public const float STANDARD_EXPLOSION_BASE = 0.5f;
        public const float STANDARD_EXPLOSION_FACTOR = 0.0075f;

        protected PuzzlePiece _puzzlePiece;

        /// <summary>
        /// Maps each modifier type to its string form and is shared by all instances. The first
        /// constructor call that finds it null fills it. TypeAsString indexes it with Type, so a
        /// type missing from it throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ModifierType, String> _typeAsString;

        /// <summary>
        /// Each subclass constructor sets this, and Configure then overwrites it with the config's
        /// type.
        /// </summary>
        public ModifierType Type { get; protected set; }

        public String TypeAsString()
        {
            return _typeAsString[Type];
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check even when
        /// nothing is subscribed; ClearDelegates restores this same state.
        /// </summary>
        public event Action<bool> OnHighlight = delegate { };
        public event Action<bool> OnTouch = delegate { };
        public event Action<float> OnPop = delegate { };
        public event Action<bool> OnHold = delegate { };
        public event Action<int> OnHit = delegate { };
        public event Action<Transform, int> OnGettingMerged = delegate { };
        public event Action<bool> OnPrepareForExplosion = delegate { };
        public event Action OnPrepareForMerge = delegate { };
        public event Action<MergeInfo> OnMerge = delegate { };
        public event Action OnObjectiveAnimating = delegate { };
        public event Action<String> OnPlayVFX = delegate { };
        public event Action<CollectionReason> OnGettingCollected = delegate { };
        public event Action OnPlayerMoveAction = delegate { };

        /// <summary>
        /// Selects which event a Callback overload raises. Each overload accepts only the values
        /// whose event has its parameter types and throws NotImplementedException for the rest.
        /// </summary>
        public enum CallbackType
        {
            None,
            OnHighlight,
            OnTouch,
            OnPop,
            OnHold,
            OnHit,
            OnGettingMerged,
            OnObjectiveAnimating,
            OnPrepareForExplosion,
            OnMerge,
            OnPlayVFX,
            OnGettingCollected,
            OnPrepareForMerge,
            OnPlayerMoveAction,
        }

        public PuzzlePiece PPiece
        {
            get
            {
                // Looks up the sibling PuzzlePiece on first access and caches it in _puzzlePiece
                // for later calls.
                return _puzzlePiece ?? (_puzzlePiece = GetComponent<PuzzlePiece>());
            }
        }

        public BasicModifier()
        {
            if(_typeAsString == null)
            {
                _typeAsString = EnumUtils.EnumStringsAsDictionary<ModifierType>();
            }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void OnDrawGizmos()
        {
            if (PPiece.Highlighted)
            {
                Gizmos.color = Color.white;
                // Reading _puzzlePiece directly works because the PPiece call above has already
                // cached it. The ring is drawn 0.2 units outside the piece radius.
                Gizmos.DrawWireSphere(transform.position, _puzzlePiece.Radius + 0.2f);
            }
        }

        /// <summary>
        /// Raises the parameterless events; any other type, None included, throws with the
        /// GameObject's name in the message.
        /// </summary>
        protected virtual void Callback(CallbackType type)
        {
            switch (type)
            {
                case CallbackType.OnPrepareForMerge:
                    OnPrepareForMerge();
                    break;
                case CallbackType.OnPlayerMoveAction:
                    OnPlayerMoveAction();
                    break;
                case CallbackType.OnObjectiveAnimating:
                    OnObjectiveAnimating();
                    break;
                default:
                    throw new NotImplementedException(string.Format("Unknown modifier callback type {0} on {1}", type, gameObject.name));
            }
        }
        protected virtual void Callback(CallbackType type, CollectionReason collectionReason)
        {
            switch (type)
            {
                case CallbackType.OnGettingCollected:
                    OnGettingCollected(collectionReason);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }
        protected virtual void Callback(CallbackType type, bool param)
        {
            switch (type)
            {
                case CallbackType.OnHighlight:
                    OnHighlight(param);
                    break;
                case CallbackType.OnTouch:
                    OnTouch(param);
                    break;
                case CallbackType.OnHold:
                    OnHold(param);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }
        /// <summary>
        /// OnHit carries an int, so the float is truncated toward zero: 2.7 reaches subscribers as
        /// 2 and -0.5 as 0.
        /// </summary>
        protected virtual void Callback(CallbackType type, float param)
        {
            switch (type)
            {
                case CallbackType.OnPop:
                    OnPop(param);
                    break;
                case CallbackType.OnHit:
                    OnHit((int)param);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }

        protected virtual void Callback(CallbackType type, String param)
        {
            switch (type)
            {
                case CallbackType.OnPlayVFX:
                    OnPlayVFX(param);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }
        protected virtual void Callback(CallbackType type, MergeInfo param)
        {
            switch (type)
            {
                case CallbackType.OnMerge:
                    OnMerge(param);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }
        /// <summary>
        /// Passes the merge destination and this piece's place in the merge order through to
        /// OnGettingMerged subscribers.
        /// </summary>
        protected virtual void Callback(CallbackType type, Transform param, int orderInMerge)
        {
            switch (type)
            {
                case CallbackType.OnGettingMerged:
                    OnGettingMerged(param, orderInMerge);
                    break;
                default:
                    throw new NotImplementedException(String.Format("Unknown modifier callback type {0}", type));
            }
        }

        /* IModifier implementation */
        public virtual void Configure(ModifierConfig config)
        {
            // Subclasses call this before reading their own config fields, so after configuring,
            // Type reflects the config rather than the constructor value.
            Type = config.Type;
        }

        public virtual void Reset()
        {
            // Subclass overrides call this, so any reset also detaches listeners wired to this
            // modifier's events.
            ClearDelegates();
        }

        /// <summary>
        /// Replaces each of the thirteen declared events with a fresh empty delegate.
        /// </summary>
        protected virtual void ClearDelegates()
        {
            OnHighlight = delegate { };
            OnTouch = delegate { };
            OnPop = delegate { };
            OnHold = delegate { };
            OnHit = delegate { };
            OnGettingMerged = delegate { };
            OnPrepareForExplosion = delegate { };
            OnMerge = delegate { };
            OnPlayVFX = delegate { };
            OnObjectiveAnimating = delegate { };
            OnGettingCollected = delegate { };
            OnPrepareForMerge = delegate { };
            OnPlayerMoveAction = delegate { };
        }

        /// <summary>
        /// A plain modifier never blocks interaction, so the permissive checks here return true and
        /// the capability checks further down return false.
        /// </summary>
        public virtual bool IsActive()
        {
            return true;
        }

        public virtual bool IsLostOnMerge()
        {
            return true;
        }

        public virtual bool IsTouchable(PuzzlePieceColor color)
        {
            return true;
        }

        public virtual bool IsCollectable()
        {
            return true;
        }

        public virtual bool IsAffectedByExplosions()
        {
            return true;
        }

        public virtual bool IsMergeableInto(IPuzzlePiece puzzlePiece)
        {
            return true;
        }

        public virtual bool IsFreeToMove()
        {
            return true;
        }

        /// <summary>
        /// False means this modifier does not handle a pop itself; Pop still raises OnPop either
        /// way.
        /// </summary>
        public virtual bool CanHandlePop()
        {
            return false;
        }

        public virtual bool HasBlocker()
        {
            return false;
        }

        public virtual bool CanAwardDestroyScore()
        {
            return false;
        }

        public virtual void Touch(bool touched)
        {
            OnTouch(touched);
        }

        public virtual void Hold(bool held)
        {
            OnHold(held);
        }

        public virtual void Highlight(bool highlighted)
        {
            OnHighlight(highlighted);
        }

        public virtual void PrepareForExplosion(bool prepared)
        {
            OnPrepareForExplosion(prepared);
        }

        public virtual float GetPopRadius()
        {
            return 0;
        }

        public virtual void Pop()
        {
            // Subscribers receive the value from GetPopRadius, which is 0 unless a subclass
            // overrides it.
            OnPop(GetPopRadius());
        }

        public virtual void GetCollected(CollectionReason collectionReason)
        {
            OnGettingCollected(collectionReason);
        }

        public virtual void Hit(Vector2 origin, float damage)
        {
            // empty hit handler
        }

        /// <summary>
        /// A base modifier has no hit points to report.
        /// </summary>
        public virtual int HitpointsRemaining()
        {
            return 0;
        }

        public virtual void PrepareForMerge()
        {
            OnPrepareForMerge();
        }

        /// <summary>
        /// Overrides such as BoostModifier call this before their own work.
        /// </summary>
        public virtual void Merge(int puzzlePieceSize, int orderInMerge, int totalMergeCount)
        {
            // empty merge handler
        }

        public virtual void GetMergedInto(Transform destination, int orderInMerge)
        {
            // empty get merged handler
        }
    }
}
