namespace GameUI
{
    /// <summary>
    /// How the specialist panel's current choice was made.
    /// </summary>
    public enum SelectType
    {
        None,
        SelectSpecialist,
        SelectedSameSpecialist
    }
}
