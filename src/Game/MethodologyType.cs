/*
 * Two methodology choices; Waterfall is zero and thus the default.
 */
namespace Game
{
    public enum MethodologyType
    {
        Waterfall,
        Agile
    }
}
