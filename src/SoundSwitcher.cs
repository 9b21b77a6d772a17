/*
 * Toggles sound from a button. Each click flips a flag that starts true, so the first click
 * disables sound. The click also passes the flag to the sound manager and swaps the button sprite.
 */
using GameSound;
using UnityEngine;
using UnityEngine.UI;

public class SoundSwitcher : MonoBehaviour
{
    [SerializeField]
    private SoundManager _soundManager;
    [SerializeField]
    private Button _switchButton;

    [SerializeField]
    private Sprite _switchOffSprite;
    [SerializeField]
    private Sprite _switchOnSprite;

    private bool _soundEnable = true;

    private void Awake()
    {
        _switchButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        _soundEnable = !_soundEnable;
        _soundManager.SwitchSounds(_soundEnable);
        _switchButton.image.sprite = _soundEnable ? _switchOffSprite : _switchOnSprite;
    }
}
