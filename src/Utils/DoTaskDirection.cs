namespace Utils
{
    /// <summary>
    /// The side of the task a specialist works from.
    /// </summary>
    public enum DoTaskDirection
    {
        Left,
        Right
    }
}
