/*
 * Forwards a trigger call to the game controller, asking it to activate the single task assigned
 * in the inspector.
 */
using Controller;
using Game;
using UnityEngine;

namespace GameUI
{
    public class OpenFakeTaskPanelByTrigger : MonoBehaviour
    {
        [SerializeField] private GUIManager _guiManager;
        [SerializeField] private GameTask _gameTask;
        [SerializeField] private GameController _gameController;

        public void OpenTaskPanel()
        {
            _gameController.ActivateTask(_gameTask);
        }
    }
}
