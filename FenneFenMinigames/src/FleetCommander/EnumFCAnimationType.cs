/*
 * Animation kinds; SIZE follows the last entry and equals their count, 6.
 */
namespace FenneFen.Minigames.FleetCommander
{
    public enum EnumFCAnimationType
    {
        Powerup,
        Projectile,
        Miss,
        Damage,
        Explosion,
        ShipDeath,
        SIZE
    }
}
