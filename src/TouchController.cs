/*
 * Turns mouse or single-touch input into one pointer state per frame and hands it to the level
 * play service, together with the piece nearest the pointer, if any. Update reads the state
 * through GetInputStatus and skips frames with no input or with the pointer outside the optional
 * restriction rect. It then looks for pieces in a circle of TOUCH_TOLERANCE around the world point
 * and forwards the state, piece, world point and TouchOverBlockingUIElement to HandleInput.
 * Movement and hold timing live in fields kept across frames, which GetTouchStatus and
 * GetMouseStatus update.
 */
using System.Linq.Expressions;
using UnityEngine;

namespace DorlaRia
{
    public class TouchController : MonoBehaviour
    {
        /// <summary>
        /// A default TouchInfo has State Null, the enum's first member, which marks a frame with no
        /// input.
        /// </summary>
        public struct TouchInfo
        {
            public TouchStatus State;
            public Vector3 Position;
        }

        public enum TouchBlockerState
        {
            None,
            BoostButton,
            PauseButton
        }

        public bool IsActive { get; set; }
        public bool InputMoved { get; private set; }
        public bool TouchOnlyJellies { get; set; }
        public float BoostRadius { get; set; }
        public TouchBlockerState TouchOverBlockingUIElement { get; set; }

        public const int LEFT_MOUSE_BUTTON = 0;
        /// <summary>
        /// Size of the overlap buffer; colliders in the circle beyond the first 15 are not
        /// considered.
        /// </summary>
        public const int MAX_TOUCHED_COLLIDER_COUNT = 15;
        public const float TOUCH_TOLERANCE = 0.5f;
        /// <summary>
        /// At 0, the first stationary frame already reports TouchHeldStationary, since 0 &lt; 0 is
        /// false and the timer is never advanced.
        /// </summary>
        public const float TOUCH_HOLD_TIME = 0f;
        const float MOUSE_MOVE_THRESHOLD = 1f;

        bool _touchSupported;
        float _touchHeldTime;
        TouchInfo _lastTouchStatus;

        Collider2D[] _touchedColliders = new Collider2D[MAX_TOUCHED_COLLIDER_COUNT];
        Vector3 _lastMouseCoordinate = Vector3.zero;
        LayerMask _jellyLayer;
        LayerMask _allPiecesLayer;

        RectTransform _validArea;

        ILevelPlayService _levelPlayService;

        private ILevelPlayService LevelPlayService
        {
            get { return _levelPlayService ?? ( _levelPlayService = ServiceLocator.Get<ILevelPlayService>() ); }
        }

        /// <summary>
        /// The rect is tested in screen space against the main camera; while it is set, input
        /// outside it is ignored.
        /// </summary>
        public void Restrict( RectTransform rect )
        {
            _validArea = rect;
        }

        public void UnRestrict()
        {
            _validArea = null;
        }

        public bool IsRestricted
        {
            get { return _validArea != null; }
        }

        void Awake()
        {
            // Touch input is read only on devices that support touch and have no mouse; everything
            // else takes the mouse path.
            _touchSupported = Input.touchSupported && !Input.mousePresent;
            _jellyLayer = LayerMask.GetMask( "Jelly" );
            // Every layer except layer 2, Unity's built-in Ignore Raycast layer.
            _allPiecesLayer = ~( 1 << 2 );  // Should work with all pieces layer
            IsActive = true;
            TouchOnlyJellies = true;
        }

        void Update()
        {
            if ( IsActive )
            {
                _lastTouchStatus = GetInputStatus();
                if ( _lastTouchStatus.State != TouchStatus.Null && IsInValidArea() )
                {
                    Option<IPuzzlePiece> touchedObject = TryGetTouchedObject( _lastTouchStatus.Position, TouchOnlyJellies );

                    // An empty Option still reaches HandleInput when no piece lies within the
                    // tolerance.
                    LevelPlayService.HandleInput( _lastTouchStatus.State, 
                        touchedObject,
                        (Vec2)Camera.main.ScreenToWorldPoint( _lastTouchStatus.Position ), 
                        TouchOverBlockingUIElement );
                }
            }
        }

        private bool IsInValidArea()
        {
            return !IsRestricted || RectTransformUtility.RectangleContainsScreenPoint( _validArea, _lastTouchStatus.Position, Camera.main );
        }

        void OnDrawGizmos()
        {
            // Draws a cyan circle of TOUCH_TOLERANCE for jelly-only picking, otherwise a red
            // circle of BoostRadius, which the shown code uses only here.
            if ( _lastTouchStatus.State != TouchStatus.Null )
            {
                if ( TouchOnlyJellies )
                {
                    Gizmos.color = Color.cyan;
                    Gizmos.DrawWireSphere( Camera.main.ScreenToWorldPoint( _lastTouchStatus.Position ), TOUCH_TOLERANCE );
                }
                else
                {
                    Gizmos.color = Color.red;
                    Gizmos.DrawWireSphere( Camera.main.ScreenToWorldPoint( _lastTouchStatus.Position ), BoostRadius );
                }
            }
        }

        Option<IPuzzlePiece> TryGetTouchedObject( Vector3 screenPosition, bool jelliesOnly = false )
        {
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint( screenPosition );

            int colliderCount = Physics2D.OverlapCircleNonAlloc( worldPosition, TOUCH_TOLERANCE, _touchedColliders, jelliesOnly ? _jellyLayer : _allPiecesLayer );

            return colliderCount != 0 ? FindClosestTouchedPiece( worldPosition, colliderCount ) : Option.None;
        }

        Option<IPuzzlePiece> FindClosestTouchedPiece( Vector3 touchPosition, int touchedColliderCount )
        {
            if ( touchedColliderCount == 1 ) { return Option.Create<IPuzzlePiece>( _touchedColliders[0].gameObject.GetComponent<PuzzlePiece>() ); }

            int closestColliderIndex = 0;
            float closestSqDistance = float.PositiveInfinity;
            // Picks the collider whose transform position is nearest by squared distance, which
            // gives the same order as true distance without a square root.
            for ( int i = 0; i < touchedColliderCount; ++i )
            {
                float sqDistance = ( touchPosition - _touchedColliders[i].transform.position ).sqrMagnitude;
                if ( sqDistance < closestSqDistance )
                {
                    closestSqDistance = sqDistance;
                    closestColliderIndex = i;
                }
            }

            return Option.Create<IPuzzlePiece>( _touchedColliders[closestColliderIndex].gameObject.GetComponent<PuzzlePiece>() );
        }

        public TouchInfo GetInputStatus()
        {
            return !_touchSupported ? GetMouseStatus() : GetTouchStatus();
        }

        TouchInfo GetTouchStatus()
        {
            TouchInfo outTouch = new TouchInfo();

            if(Input.touches.Length < 1)
            {
                return outTouch;
            }

            // Only the first touch is read; LEFT_MOUSE_BUTTON serves here as touch index 0.
            Touch pointer = Input.GetTouch( LEFT_MOUSE_BUTTON );

            switch ( pointer.phase )
            {
                case TouchPhase.Began:
                    outTouch.State = TouchStatus.TouchDown;
                    break;
                case TouchPhase.Moved:
                    InputMoved = true;
                    _touchHeldTime = 0f;
                    outTouch.State = TouchStatus.TouchHeld;
                    break;
                case TouchPhase.Stationary:
                    outTouch.State = TouchStatus.TouchHeld;
                    if ( _touchHeldTime < TOUCH_HOLD_TIME )
                    {
                        _touchHeldTime += Time.deltaTime;
                    }
                    else
                    {
                        outTouch.State = TouchStatus.TouchHeldStationary;
                    }
                    break;
                // Ended and Canceled both land here as TouchUp and reset the movement and hold
                // state.
                default:
                    outTouch.State = TouchStatus.TouchUp;
                    _touchHeldTime = 0f;
                    InputMoved = false;
                    break;
            }

            outTouch.Position = pointer.position;

            return outTouch;
        }

        TouchInfo GetMouseStatus()
        {
            TouchInfo outTouch = new TouchInfo();

            // The press frame records the pointer as the reference point for later movement
            // checks.
            if ( Input.GetMouseButtonDown( LEFT_MOUSE_BUTTON ) )
            {
                outTouch.State = TouchStatus.TouchDown;
                _lastMouseCoordinate = Input.mousePosition;
            }

            if ( Input.GetMouseButtonUp( LEFT_MOUSE_BUTTON ) )
            {
                outTouch.State = TouchStatus.TouchUp;
                InputMoved = false;
                _touchHeldTime = 0f;
            }

            // This runs after the down and up checks and overwrites their state on any frame the
            // button is held, except the frame it is pressed.
            if ( Input.GetMouseButton( LEFT_MOUSE_BUTTON ) && !Input.GetMouseButtonDown( LEFT_MOUSE_BUTTON ) )
            {
                outTouch.State = TouchStatus.TouchHeld;
                // Movement is measured from the last recorded coordinate, which updates only while
                // moving: pressed at (100,100), a move to (100.6,100.6) is about 0.85 away and
                // counts as still, while (101,101) is about 1.41 away and counts as moving.
                if ( IsMouseMoving() )
                {
                    InputMoved = true;
                    _touchHeldTime = 0f;
                    _lastMouseCoordinate = GetMouseOrStylusPosition();
                }
                else
                {
                    InputMoved = false;
                }

                if ( !InputMoved )
                {
                    if ( _touchHeldTime < TOUCH_HOLD_TIME )
                    {
                        _touchHeldTime += Time.deltaTime;
                    }
                    else
                    {
                        outTouch.State = TouchStatus.TouchHeldStationary;
                    }
                }
            }

            // Frames with no button activity keep the default zero position, and Update ignores
            // them.
            if ( outTouch.State != TouchStatus.Null )
            {
                outTouch.Position = GetMouseOrStylusPosition();
            }

            return outTouch;
        }

        bool IsMouseMoving()
        {
            return ( _lastMouseCoordinate - Input.mousePosition ).magnitude > MOUSE_MOVE_THRESHOLD;
        }

        Vector3 GetMouseOrStylusPosition()
        {
            // Uses the first touch's position whenever a touch exists, otherwise the mouse
            // position.
            return Input.touchCount >= 1 ? new Vector3( Input.touches[0].position.x, Input.touches[0].position.y ) : Input.mousePosition;
        }
    }
}
