/*
 * Holds integer codes for four unit categories, numbered 1 to 4, and two factions, numbered 0 and
 * 1.
 */
namespace FenneFen.Minigames.Assets.MiniGames.Galactic_Forces.Scripts
{
    public static class GFConstants
    {
        public const int INFANTRY = 1;
        public const int LIGHT_ARMOR = 2;
        public const int HEAVY_ARMOR = 3;
        public const int HERO = 4;
        public static int REPUBLIC = 0;
        public static int CIS = 1;
    }
}
