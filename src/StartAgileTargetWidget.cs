/*
 * Binds one mission row: shows the mission's target text and makes its button call the given
 * action.
 */
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StartAgileTargetWidget : MonoBehaviour
{
    [SerializeField]
    private Button startTarget;
    [SerializeField]
    private TextMeshProUGUI missionName;

    public void Init(GameMission mission, UnityAction startAction)
    {
        missionName.text = mission?.GetMissionTarget();
        // Clearing first stops a reused row from firing a previous mission's handler.
        startTarget.onClick.RemoveAllListeners();
        startTarget.onClick.AddListener(startAction);
    }
}
