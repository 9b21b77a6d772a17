/*
 * Holds a controller object and classifies it by the components it carries. Setting a new
 * controller enables this object's collider only while a controller is present, then classifies
 * again.
 */
using Game;
using UnityEngine;
using UnityEngine.Serialization;

namespace Utils
{
	public class ControllerWrapper : MonoBehaviour
	{
		[FormerlySerializedAs("controller"), SerializeField] private GameObject _controller;

		private ControllerType _controllerType;

		private void Awake()
		{
			DetectType();
		}

		private void DetectType()
		{
			_controllerType = ControllerType.Unknown;
			if (_controller != null)
			{
				if (_controller.GetComponent<GameTask>() != null)
					_controllerType = ControllerType.Task;

				// This check runs after the task check, so an object carrying both components
				// counts as Character.
				if (_controller.GetComponent<SpecialistController>() != null)
					_controllerType = ControllerType.Character;
			}
		}

		public GameObject GetController()
		{
			return _controller;
		}

		public ControllerType GetControllerType()
		{
			return _controllerType;
		}

		public void SetController(GameObject controller)
		{
			_controller = controller;
			Collider clickCollider = GetComponent<Collider>();
			if (clickCollider != null)
				clickCollider.enabled = controller != null;
			DetectType();
		}
	}
}
