/*
 * Three controller kinds; Unknown is zero, so unset values read Unknown.
 */
namespace Utils
{
    public enum ControllerType
    {
        Unknown,
        Task,
        Character
    }
}
