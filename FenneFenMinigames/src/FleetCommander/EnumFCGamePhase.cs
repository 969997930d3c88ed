/*
 * Four phases, Placement, Local, Opponent and GameOver, valued 0 to 3.
 */
namespace FenneFen.Minigames.FleetCommander
{
    public enum EnumFCGamePhase
    {
        Placement,
        Local,
        Opponent,
        GameOver
    }
}
