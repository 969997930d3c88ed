/*
 * Three difficulty levels numbered 1 to 3, with no member at zero.
 */
namespace FenneFen.Minigames.FleetCommander
{
    public enum EnumFCDifficulty
    {
        Easy = 1,
        Medium = 2,
        Hard = 3
    }
}
