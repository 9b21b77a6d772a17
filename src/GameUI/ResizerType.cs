/*
 * Holds one member, Square, which is zero and so the default.
 */
namespace GameUI
{
    public enum ResizerType
    {
        Square
    }
}
