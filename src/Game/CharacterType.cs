/*
 * Enumerates two character kinds; Boy is zero, so the default.
 */
namespace Game
{
    public enum CharacterType
    {
        Boy,
        Girl
    }
}
