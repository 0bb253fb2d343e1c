/*
 * Character font selector; SetCharacterFont sends the 0, 1 or 2 after ESC M.
 */
namespace CyroRex.EscPos;

public enum CharacterFont : byte
{
    FontA = 0,
    FontB = 1,
    FontC = 2
}
