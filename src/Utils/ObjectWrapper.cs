/*
 * Gathers the scene parts of one interactive object: camera points, icon anchor, effects, work
 * points, and normal and used visual states. Awake works out which side of the camera view the
 * task is done on. It also turns each state into a list of SpriteRendererControl, which callers
 * use to show or fade that state. Setting a new state transform rebuilds its list and frees every
 * work point.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using VisualUtils;

namespace Utils
{
	public class ObjectWrapper : MonoBehaviour
	{
		[SerializeField] private ControllerWrapper _controllerWrappaer;

		[SerializeField] private Transform _cameraPosition;
		[SerializeField] private Transform _cameraPositionDoTask;
		private DoTaskDirection _doTaskDirection;

		[SerializeField] private Transform _normalState;
		private List<SpriteRendererControl> _normalStateControl;

		[SerializeField] private DOTweenAnimation _fadeAnimationState;

		[SerializeField] private Transform _usedState;
		private List<SpriteRendererControl> _usedStateControl;

		[SerializeField] private List<WorkPoint> _workPoints;

		[SerializeField] private Transform _iconAnchor;

		[SerializeField] private ParticleSystem _changeStateParticleSystem;

		[SerializeField] private List<SpriteRendererControl> _hideObjects;

		public ControllerWrapper GetControllerWrappaer() => _controllerWrappaer;
		public Transform GetCameraPosition() => _cameraPosition;
		public Transform GetCameraPositionDoTask() => _cameraPositionDoTask;
		public DoTaskDirection GetDoTaskDirection() => _doTaskDirection;
		public List<SpriteRendererControl> GetNormalState() => _normalStateControl;
		public void SetNormalState(Transform normalState)
		{
			_normalState = normalState;
			InitState(_normalState, ref _normalStateControl);
		}

		public DOTweenAnimation GetFadeAnimationState() => _fadeAnimationState;
		public List<SpriteRendererControl> GetUsedState() => _usedStateControl;
		public void SetUsedState(Transform usedState)
		{
			_usedState = usedState;
			InitState(_usedState, ref _usedStateControl);
		}

		public WorkPoint GetWorkPoint()
		{
			if (_workPoints.Count <= 0)
				return null;

			return _workPoints[0];
		}

		/// <summary>
		/// Find returns null when every point is in use.
		/// </summary>
		public WorkPoint GetUnusedWorkPoint()
		{
			return _workPoints?.Find((p) => !p.IsUsed());
		}

		public Transform GetIconAnchor() => _iconAnchor;
		public ParticleSystem GetChangeStateParticleSystem() => _changeStateParticleSystem;
		public List<SpriteRendererControl> GetHideObjects() => _hideObjects;

		private void Awake()
		{
			if (_workPoints.Count > 0)
			{
				// The side comes from the sign of the offset to the first work point along the
				// camera's right axis. An offset of (-2,0,0) with right (1,0,0) gives -2, so Left;
				// zero counts as Right.
				_doTaskDirection = Vector3.Dot(
					_workPoints[0].GetTransform().position - transform.position,
					Camera.main.transform.right
				) < 0 ? DoTaskDirection.Left : DoTaskDirection.Right;
			}

			InitState(_normalState, ref _normalStateControl);
			InitState(_usedState, ref _usedStateControl);
		}

		private void InitState(Transform state, ref List<SpriteRendererControl> control)
		{
			if (state == null)
				return;

			// The state is activated so GetComponentsInChildren, which skips inactive objects by
			// default, finds its controls. Its earlier active flag is then applied as visibility
			// rather than restored.
			bool active = state.gameObject.activeSelf;
			state.gameObject.SetActive(true);

			var found = state.gameObject.GetComponentsInChildren<SpriteRendererControl>();
			// A new list each time, so a state set later replaces the controls of the one before.
			control = new List<SpriteRendererControl>();

			if (found.Length > 0)
				control.AddRange(found);
			else
				control.Add(state.gameObject.AddComponent<SpriteRendererControl>());

			control.ForEach((c) => c.SetVisible(active));
			// Reached only with a non-null state; it frees every work point.
			_workPoints.ForEach((rp) => rp.Clear());
		}
	}
}
