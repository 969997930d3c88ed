/*
 * Powerup kinds, with NONE at 0 so the default value means none.
 */
namespace FenneFen.Minigames.FleetCommander
{
    public enum EnumFCPowerup
    {
        NONE,
        Missile,
        Bomber,
        Fighter,
    }
}
