namespace Game
{
    /// <summary>
    /// Result of a logged task. InProgress, Wrong and WrongSkill are the older names of InWork,
    /// RequirementFail and SpecialistFail.
    /// </summary>
    public enum TaskResultType
    {
        Unknown,
        InWork,
        Success,
        RequirementFail,
        SpecialistFail,
        ErrorTask,
        CoolDown,
        InProgress = InWork,
        Wrong = RequirementFail,
        WrongSkill = SpecialistFail
    }
}
