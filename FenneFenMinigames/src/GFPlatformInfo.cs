/*
 * Plain data holder for one platform's ID, upgrade path and level.
 */
namespace FenneFen.Minigames
{
    public class GFPlatformInfo
    {
        public int platformID;
        public int upgradePath;
        public int upgradeLevel;
    }
}
