/*
 * Handles a clickable pickup in the field. A click either applies energy or a life directly to the
 * manager, or stores a Thermal Detonator, Seismic Charge, Scatter Mines or EMP Grenade in the
 * manager's first empty inventory slot, where UsePowerUp can later arm it. This enum has no None
 * member and a different order from RDManager.PowerUp, so each case maps its type by name. A
 * LifedayTree pickup instead acts on enemies passing through its trigger.
 */
using FenneFen.Shared;
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    public class RDPowerUps : MonoBehaviour
    {
        public enum PowerUp
        {
            ExtraLife,
            ExtraEnergy,
            ThermalDetonator,
            EMPGrenade,
            SeismicCharge,
            ScatterMines,
            TankMines,
            SpeederSquad,
            OrbitalStrike,
            YWingRun,
            JediHeroes,
            LifedayTree
        }
        public PowerUp powerUp;
        public RDManager manager;
        public Texture2D Icon;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Unity calls this when the pickup's collider is clicked. Energy grants 200 and a life
        /// grants one, and the pickup is then removed. Inventory pickups fill the first None slot
        /// with their type and icon and are removed. With every slot full, the pickup stays in
        /// place. Other types do nothing on click.
        /// </summary>
        private void OnMouseDown()
        {
            switch (powerUp)
            {
                case PowerUp.ExtraEnergy:
                    manager.AddEnergy(200);
                    Destroy(gameObject);
                    break;
                case PowerUp.ExtraLife:
                    manager.Lives++;
                    Destroy(gameObject);
                    break;
                case PowerUp.ThermalDetonator:
                    // The loop is bounded by PowerUpInv but also indexes manager.powerUp, so
                    // powerUp must be at least as long.
                    for (int d = 0; d < manager.PowerUpInv.Length; d++)
                    {
                        if (manager.powerUp[d] == RDManager.PowerUp.None)
                        {
                            manager.powerUp[d] = RDManager.PowerUp.ThermalDetonator;
                            manager.PowerUpInv[d].texture = Icon;
                            manager.PowerUpInv[d].enabled = true;
                            Destroy(gameObject);
                            // This break leaves only the for loop; the break after the loop leaves
                            // the switch.
                            break;
                        }
                    }
                    break;
                case PowerUp.SeismicCharge:
                    for (int d = 0; d < manager.PowerUpInv.Length; d++)
                    {
                        if (manager.powerUp[d] == RDManager.PowerUp.None)
                        {
                            manager.powerUp[d] = RDManager.PowerUp.SeismicCharge;
                            manager.PowerUpInv[d].texture = Icon;
                            manager.PowerUpInv[d].enabled = true;
                            Destroy(gameObject);
                            break;
                        }
                    }
                    break;
                case PowerUp.ScatterMines:
                    for (int d = 0; d < manager.PowerUpInv.Length; d++)
                    {
                        if (manager.powerUp[d] == RDManager.PowerUp.None)
                        {
                            manager.powerUp[d] = RDManager.PowerUp.ScatterMines;
                            manager.PowerUpInv[d].texture = Icon;
                            manager.PowerUpInv[d].enabled = true;
                            Destroy(gameObject);
                            break;
                        }
                    }
                    break;
                case PowerUp.EMPGrenade:
                    for (int d = 0; d < manager.PowerUpInv.Length; d++)
                    {
                        if (manager.powerUp[d] == RDManager.PowerUp.None)
                        {
                            manager.powerUp[d] = RDManager.PowerUp.EMPGrenade;
                            manager.PowerUpInv[d].texture = Icon;
                            manager.PowerUpInv[d].enabled = true;
                            Destroy(gameObject);
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// For a LifedayTree, any Enemy-layer collider entering the trigger turns on LifeDayPresent
        /// in its parent's RDEnemy, so that parent must carry RDEnemy.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (powerUp == PowerUp.LifedayTree)
            {
                if (other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
                {
                    other.transform.parent.GetComponent<RDEnemy>().LifeDayPresent.SetActive(true);
                }
            }
        }
    }
}
