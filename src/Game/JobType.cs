namespace Game
{
    /// <summary>
    /// Specialist skills as bit flags; AnySpecialist is no skill, and also marks a free work point.
    /// </summary>
    [System.Flags]
    public enum JobType
    {
        AnySpecialist = 0,
        Analyst = 1,
        Programmer = 2,
        Tester = 4
    }
}
