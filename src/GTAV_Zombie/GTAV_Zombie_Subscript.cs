/*
 * Drives the mode's periodic world updates from a second script: missiles, ambient peds and jets,
 * money and air drops, loot, play area and road barriers. They run in that fixed order each tick,
 * only while GTAV_Zombie.GameActive is set.
 */
using GTA;

namespace GTAV_Zombie
{
    public class GTAV_Zombie_Subscript : Script
    {
        public GTAV_Zombie_Subscript()
        {
            Tick += OnTick;
        }
        private void OnTick(object sender, System.EventArgs e)
        {
            if (GTAV_Zombie.GameActive == true)
            {
                GTAV_Zombie.CurrentGame.UpdateMissle();
                GTAV_Zombie.CurrentGame.UpdateAmbientPeds();
                GTAV_Zombie.CurrentGame.UpdateAmbientJets();
                GTAV_Zombie.CurrentGame.UpdateMoneyDrop();
                GTAV_Zombie.CurrentGame.UpdateAirdrop();
                GTAV_Zombie.CurrentGame.UpdateLoot();
                GTAV_Zombie.CurrentGame.UpdateGameArea();
                GTAV_Zombie.CurrentGame.UpdateRoadBarriers();
            }
        }
    }
}
