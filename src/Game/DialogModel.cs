/*
 * Describes a dialog as an asset: an ordered list of phrases, each tagged with a speaker type, and
 * a list of speakers that map each type to a character. Callers walk the phrases by index up to
 * GetPhraseCount and resolve who speaks through the speaker list. SetSpeaker replaces the
 * character for one side at run time; the level, mission and manager classes use it to put the
 * chosen character on the left.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
    [System.Serializable]
    public class Speaker
    {
        /// <summary>
        /// FormerlySerializedAs loads values saved under the old field name into the renamed field.
        /// </summary>
        [FormerlySerializedAs("speakerType")] 
        [SerializeField]
        private SpeakerType _speakerType;
        [SerializeField]
        private CharacterModel _characterModel;

        public SpeakerType GetSpeakerType()
        {
            return _speakerType;
        }

        public CharacterModel GetCharacter()
        {
            return _characterModel;
        }

        public void SetCharacter(CharacterModel character)
        {
            _characterModel = character;
        }
    }

    [System.Serializable]
    public class PhraseModel
    {
        [FormerlySerializedAs("speakerType")] 
        [SerializeField]
        private SpeakerType _speakerType;
        [FormerlySerializedAs("text")] 
        [SerializeField, TextArea]
        private string _text;
        public SpeakerType GetSpeakerType()
        {
            return _speakerType;
        }

        public string GetText()
        {
            return _text;
        }
    }

    [CreateAssetMenu(fileName = "DialogModel", menuName = "LessonOfNumber/Dialog", order = 1)]
    public class DialogModel : ScriptableObject
    {
        [FormerlySerializedAs("phrases")] [SerializeField] 
        private List<PhraseModel> _phrases;

        [FormerlySerializedAs("speakers")] [SerializeField] 
        private List<Speaker> _speakers;
        public int GetPhraseCount()
        {
            return _phrases.Count;
        }

        public PhraseModel GetPhrase(int index)
        {
            // An out-of-range index gives null instead of throwing, so stepping one past the last
            // phrase yields null.
            return index >= 0 && index < _phrases.Count ? _phrases[index] : null;
        }

        public int GetSpeakerCount()
        {
            return _speakers.Count;
        }

        public Speaker GetSpeaker(int index)
        {
            return index >= 0 && index < _speakers.Count ? _speakers[index] : null;
        }

        public void SetSpeaker(SpeakerType speakerType, CharacterModel characterModel)
        {
            // Only the first speaker with a matching type changes, and with no match nothing
            // happens. The change is made on the shared asset, so every holder of this DialogModel
            // sees it.
            _speakers.Find(s => s.GetSpeakerType() == speakerType)?.SetCharacter(characterModel);
        }
    }
}
