/*
 * Base behaviour for animated map nodes. Setup stores the node, derives a target animation state,
 * primes the animator, and then plays the target either at once or when the meta-game view becomes
 * active. With no snapshot, the target comes from the node's current state alone; otherwise it
 * comes from comparing the current state against the snapshot. Subclasses extend both steps
 * through virtual methods. The state is carried by the animator integer parameter named by
 * TriggerName.
 */
namespace DorlaRia
{
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class AnimatedMapNodePrefabScript : MonoBehaviour
	{
		protected const string TriggerName = "TargetAnimationState";

		protected NodeModel _node;
		protected BasicView _viewReference;
		protected AnimatedNodeStates TargetAnimationState;
		protected Animator _animator;

		protected Animator Animator
		{
			get
			{
				// Looked up on first use and then cached.
				return _animator = _animator ?? GetComponent<Animator>();
			}
		}

		private void Awake()
		{
			DestroyIfInTestScene();
		}

		private void DestroyIfInTestScene()
		{
			Scene currentScene = SceneManager.GetActiveScene();
			// In these scenes only this component is removed; the GameObject and its animator stay
			// in place.
			if (currentScene.name == "BeehiveNodeAnimation" || currentScene.name == "BoostsNodeAnimation" || currentScene.name == "ResourceCardNodeAnimation")
			{
				Destroy(this);
			}
		}

		private void OnDisable()
		{
			if (_viewReference != null)
			{
				_viewReference.OnViewActive -= PlayOnMapShown;
			}
		}

		public virtual void Setup(NodeModel node)
		{
			_node = node;

			/// Gets the TargetAnimationState for the Node.
			GetTargetState();

			/// Sets the initial state for the animator.
			SetInitialState();

			//Check if map is visible.
			Option<BasicView> metaGameView = ServiceLocator.Get<ISceneLoadService>().FindView(SceneState.MetaGameUI);
			// When the map view exists but is hidden, playback waits for its OnViewActive event,
			// and the handler is removed in OnDisable. If the view is absent or already active,
			// playback happens now.
			if (metaGameView.HasValue && !metaGameView.Value.IsActive)
			{
				_viewReference = metaGameView.Value;
				_viewReference.OnViewActive += PlayOnMapShown;
			}
			else
			{
				/// Plays the animation.
				PlayOnMapShown();
			}
		}

		protected virtual void SetInitialState()
		{
			if (TargetAnimationState == AnimatedNodeStates.Build)
			{
				Animator.SetInteger(TriggerName, (int)AnimatedNodeStates.Build);
			}
			else if (TargetAnimationState == AnimatedNodeStates.Wake)
			{
				Animator.SetInteger(TriggerName, (int)AnimatedNodeStates.Wake);
			}
			else if (TargetAnimationState == AnimatedNodeStates.Completed || TargetAnimationState == AnimatedNodeStates.Locked || TargetAnimationState == AnimatedNodeStates.Unlocked)
			{
				// Call this functions since the animation for this state has no transition.
				PlayOnMapShown();
			}
		}

		public virtual void PlayOnMapShown()
		{
			Animator.SetInteger(TriggerName, (int)TargetAnimationState);
		}

		/// <summary>
		/// Gets the TargetAnimationState for the Node.
		/// </summary>
		public void GetTargetState()
		{
			if (_node.State.Snapshot == null)
			{
				CheckCurrentState();
			}
			else
			{
				CheckForStateTransition();
			}
		}

		/// <summary>
		/// Compare the current state against some constatants.
		/// </summary>
		public virtual void CheckCurrentState()
		{
			GeneralNodeState currentState = _node.State;

			// Checks run in priority order, so a completed node reports Completed whatever its
			// interaction state.
			if (currentState.IsCompleted)
			{
				TargetAnimationState = AnimatedNodeStates.Completed;
			}
			else if (currentState.InteractionState == InteractionState.Locked)
			{
				TargetAnimationState = AnimatedNodeStates.Locked;
			}
			else if (currentState.InteractionState == InteractionState.Unlocked)
			{
				TargetAnimationState = AnimatedNodeStates.Unlocked;
			}
		}

		/// <summary>
		/// Compare current state versus snapshot state.
		/// </summary>
		public virtual void CheckForStateTransition()
		{
			GeneralNodeState currentState = _node.State;
			GeneralNodeState snapshotState = _node.State.Snapshot;

			// If no transition matches, TargetAnimationState keeps the value it held before.
			if (currentState.IsCompleted && !snapshotState.IsCompleted)
			{
				TargetAnimationState = AnimatedNodeStates.Build;
			}
			else if (currentState.InteractionState == InteractionState.Locked && snapshotState.InteractionState == InteractionState.Unavailable)
			{
				TargetAnimationState = AnimatedNodeStates.Appear;
			}
			else if (currentState.InteractionState == InteractionState.Unlocked && snapshotState.InteractionState != InteractionState.Unlocked)
			{
				TargetAnimationState = AnimatedNodeStates.Wake;
			}
		}

		/// <summary>
		/// Called by the animator to let know that the build animation was completed.
		/// </summary>
		public void BuildComplete()
		{
			IMapService mapService = ServiceLocator.Get<IMapService>();
			// The meta-game scene is refreshed only when a map service is registered.
			if (mapService != null)
			{
				API.UIUpdates.UpdateMetaGameScene(true, true);
			}
		}

		public void Print(string message)
		{
			Debug.Log(message);
		}

		public virtual void SnapshotReset()
		{
			// Resets the node's snapshot, recomputes the target and plays it at once, without
			// waiting for the view.
			_node.State.SnapshotReset();
			GetTargetState();
			PlayOnMapShown();
		}
	}
}
