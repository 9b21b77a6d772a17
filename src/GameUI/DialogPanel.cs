/*
 * Plays a dialog one phrase at a time. StartDialog raises the open event, shows the panel and fits
 * each speaker widget with the model's character for its speaker type. It then hands over to
 * ProcessDialog, which shows one phrase and its speaker. ProcessDialog rebinds the next button to
 * step to the following phrase, or to close after the last phrase.
 */
using System.Collections.Generic;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GameUI
{

    public class DialogPanel : BaseWidget
    {
        [SerializeField] private List<SpeakerWidget> _speakers;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Button _nextButton;
        [SerializeField] private float _scaleUnselected;
        [SerializeField] private UnityEvent _openWindow;
        [SerializeField] private UnityEvent _closeWindow;

        public void StartDialog(DialogModel dialogModel)
        {
            if (dialogModel == null)
                return;

            _openWindow?.Invoke();

            SetActive(true);

            // Each model speaker is matched to the widget with the same speaker type, so every
            // type the model uses needs a widget in the list.
            for (int i = 0; i < dialogModel?.GetSpeakerCount(); i++)
            {
                var speaker = dialogModel?.GetSpeaker(i);
                _speakers.Find((sW) => sW.GetSpeakerType() == speaker.GetSpeakerType()).Init(speaker?.GetCharacter(), _scaleUnselected);
            }

            ProcessDialog(dialogModel, 0);
        }

        private void ProcessDialog(DialogModel dialogModel, int indexPrase)
        {
            _speakers.ForEach((s) => s.SetActive(false));
            var phrase = dialogModel?.GetPhrase(indexPrase);
            _text.text = phrase.GetText();
            _speakers.Find((sW) => sW.GetSpeakerType() == phrase.GetSpeakerType()).SetActive(true);
            // All listeners are removed first, so a click runs only the handler for the current
            // phrase. With three phrases, a click at index 2 makes it 3, which is not below 3, so
            // the panel closes.
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(() =>
            {
                if (++indexPrase < dialogModel?.GetPhraseCount())
                    ProcessDialog(dialogModel, indexPrase);
                else
                    OnClose();
            });
        }

        private void OnClose()
        {
            SetActive(false);
            _closeWindow?.Invoke();
        }
    }
}
