/*
 * Holds grade, hover-popup timing and certificate settings; a _gradeId of -1 makes StartGame ask
 * for a class, and _popupTimeout counts down to Update's next hover check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Controller
{
    public partial class GameController : MonoBehaviour
    {
        [SerializeField] private int _gradeId = -1;
        [SerializeField] private float _refreshPopupTimeout = 1.0f;
        private float _popupTimeout = 1.0f;

        private bool _canRaycastTask = true;

        private string _gradeIdParamName = "gradeId";

        [SerializeField] private string _certificateUrl = "https://certificates.example/certificate/projects.html";
    }
}
