/*
 * Static shared values: faction, energy pool and a troop ID counter issuing IDs from 1.
 */
namespace FenneFen.Minigames
{
    public static class GFStats
    {
        public static int faction = 2;
        public static int energy = 1000;

        public static int troopIDCounter = 0;


        public static int GetIDNumber()
        {
            troopIDCounter += 1;
            return troopIDCounter;
        }
    }
}
