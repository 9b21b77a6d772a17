/*
 * Holds one character's display data as an editor-created asset: three sprites for the figure, a
 * name, a character type and three specialist sprites. Each value is exposed only through a
 * read-only getter, so code holding the asset can read it but cannot change it.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// CreateAssetMenu lets designers create instances from the Create menu at this path, one asset
    /// per character.
    /// </summary>
    [CreateAssetMenu(fileName = "CharacterModel", menuName = "LessonOfNumber/CharacterModel", order = 1)]
    public class CharacterModel : ScriptableObject
    {
        [SerializeField]
        private Sprite _image;
        [SerializeField]
        private Sprite _shadow;
        [SerializeField]
        private Sprite _outline;
        [SerializeField]
        private string _name;
        [SerializeField]
        private CharacterType _characterType;
        [SerializeField]
        private Sprite _specialist;
        [SerializeField]
        private Sprite _specialistFinished;
        [SerializeField]
        private Sprite _specialistFull;

        public Sprite GetSprite()
        {
            return _image;
        }

        public Sprite GetShadow()
        {
            return _shadow;
        }

        public Sprite GetOutline()
        {
            return _outline;
        }

        public string GetName()
        {
            return _name;
        }

        public CharacterType GetCharacterType()
        {
            return _characterType;
        }

        public Sprite GetSpecialist() => _specialist;
        public Sprite GetSpecialistFinished() => _specialistFinished;
        public Sprite GetSpecialistFull() => _specialistFull;


    }
}
