/*
 * Groups the UI parts of one mission-loop slot (title, result text and its background, completion
 * overlay, gray arrow, target info and an anchor transform). It is serializable so a list of these
 * slots can be filled in the inspector, and each part is exposed through a get-only property.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI
{
    [Serializable]
    internal class AgileMissionComponentsWidget
    {
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private TextMeshProUGUI _result;
        [SerializeField]
        private Image _resultBackground;
        [SerializeField]
        private Transform _position;
        [SerializeField]
        private TextMeshProUGUI _targetInfo;
        /// <summary>
        /// Unlike the other parts, the completion mark is switched by CanvasGroup alpha (0 or 1)
        /// rather than by enabling a component.
        /// </summary>
        [SerializeField]
        private CanvasGroup _completed;
        [SerializeField]
        private Image _arrowGray;

        public TextMeshProUGUI Title => _title;
        public TextMeshProUGUI Result => _result;
        public Image ResultBackground => _resultBackground;
        public Transform Position => _position;
        public TextMeshProUGUI TargetInfo => _targetInfo;
        public CanvasGroup Completed => _completed;
        public Image ArrowGray => _arrowGray;
    }
}
