namespace Game
{
    /// <summary>
    /// The side of the dialog a speaker stands on.
    /// </summary>
    public enum SpeakerType
    {
        Left,
        Right
    }
}
