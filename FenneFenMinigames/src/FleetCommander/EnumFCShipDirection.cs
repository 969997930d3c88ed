/*
 * Four directions, clockwise from Right, valued 0 to 3.
 */
namespace FenneFen.Minigames.FleetCommander
{
    public enum EnumFCShipDirection
    {
        Right,
        Down,
        Left,
        Up
    }
}
