/*
 * Holds two serialized debug button references; FormerlySerializedAs keeps values saved under
 * their older field names.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GameUI
{

    public class DebugPanel : BaseWidget
    {
	    [FormerlySerializedAs("rightFillTasksButton"), SerializeField]
	    private Button _rightFillTasksButton;

	    [FormerlySerializedAs("randomFillTasksButton"), SerializeField]
	    private Button _randomFillTasksButton;
    }

}
