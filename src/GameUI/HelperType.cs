/*
 * Three helper kinds; DefaultHelperType is zero, so unset fields get it.
 */
namespace GameUI
{
    public enum HelperType
    {
        DefaultHelperType,
        StartHelperType,
        FinishLevelHelperType
    }
}
