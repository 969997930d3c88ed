using FenneFen.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenneFen.Minigames.RepublicDefender
{
    /// <summary>
    /// A turret that aims at enemies under EnemyParent and attacks them, all from FixedUpdate, by
    /// the kind set in AttackType.
    /// </summary>
    public class RDTower : MonoBehaviour
    {
        public enum Type // Targeting Type
        {
            SingleTarget,
            AoE,
            Splash,
            Laser,
            Generator,
            Converter
        }
        public enum EnemyType
        { 
            Ground,
            Air,
            Both
        }
        public enum TargetMode
        {
            closest,
            first,
            last
        }

        public Type AttackType; //Specifies Targeting/Attack Type
        public EnemyType enemyType; // Sets the Target Type the Tower can target
        public float range; //Sets Targeting Range 
        public float splashRange; // Sets Splash Damage Range in Splash Type
        public int level; // Sets Level
        public int Damage; // Sets Damage the Turret does
        public int AttackCount = 1;
        [HideInInspector] public List<GameObject> targets = new List<GameObject>(); //Holds all targets this Turret has Targeted
        public int BuyPrice; // The Amount of Energy you need to spend to build This Turret
        public int SellPrice; // The Amount of Energy you get back when selling this Turret
        public float AttackRate; // Speed at which this Turret Attacks

        public TargetMode targetMode = TargetMode.first; 
        public string Name; // Name of this Turret
        public Transform EnemyParent; // Container in which all enemies spawn
        public Transform DeadEnemyParent; // Container in which all dead enemies spawn
        public GameObject NextUpgrade; // The Turret that comes after this Turret
        private GameObject target; // The target game object This Turret is focused on
        private DateTime LastAttack; // Contains the last time this Turret has done damage
        private int LaserDamage = 0; // Used for the laser type: increments the damage that laser does
        public GameObject PivotBone; // Bone that contains the main weapons; rotates on an X-axis
        public GameObject BlasterBone; // Bone that contains The blasters; rotates on a Y-Axis
        public Animator animator; // Animation Controller for the Turret
        public GameObject TurretStats; // Properties GameObject for this turret
        //If you want to make a turret that has two weapons 
        //Just make a duplicate of the Attack laser scripts in the Attack Laser function and apply it to a new line variable
        private LineRenderer line; //Used for laser Targeting
        private LineRenderer line2; //Laser Target Line 2
        public GameObject EffectLaunchPoint; //Launch point of the effect
        public GameObject EffectLaunchPoint2; //Launch point of the second effect
        public Material EffectMaterial; //Material of the Effect
        public Texture Icon;
        private RDManager manager;
        // Start is called before the first frame update
        void Start()
        {
            LastAttack = DateTime.Now;
            LaserDamage = Damage;
            // The second LineRenderer sits on the first child, since one GameObject holds only one
            // LineRenderer; a prefab without a child throws here.
            line = gameObject.AddComponent<LineRenderer>();
            line2 = gameObject.transform.GetChild(0).gameObject.AddComponent<LineRenderer>();
            line.startWidth = (.5f);
            line2.startWidth = (.5f);
            line.positionCount = 2;
            line.material = EffectMaterial;
            line.enabled = false;
            line2.positionCount = 2;
            line2.material = EffectMaterial;
            line2.enabled = false;
            // Requires a GameObject named "Scripts" that carries an RDManager; the attack timing
            // below divides by its speedUpValue.
            manager = GameObject.Find("Scripts").GetComponent<RDManager>();
        }

        void FixedUpdate()
        {
            // The lasers are turned off before targeting runs, so a turret left with nothing to
            // aim at shows no stale beam.
            if (target == null || targets.Count == 0)
            {
                DisableEffect();
            }
            // Null entries are removed first, because the distance check on the next line would
            // throw on a destroyed enemy.
            targets.RemoveAll(value => value == null); //Removes all destroyed object incase they are still stored
            targets.RemoveAll(e => Vector3.Distance(transform.position, e.transform.position) >= range); // Removes enemies that are out of range
            if (targets.Count == 0) //IF The target list has no targets in it
            {
                if (EnemyParent.transform.childCount > 0) //If there are enemies to target
                {
                    // GetTarget keeps only enemies in range and of the right kind, so this can add
                    // nothing and leave target as it was.
                    foreach (GameObject item in GetTarget(AttackCount)) // Adds an enemy to the target List
                    {
                        targets.Add(item);
                        target = item;
                        // Each new target restarts the laser's growing damage at the base Damage.
                        LaserDamage = Damage;
                    }
                }
            }
            else // Else Targets has objects 
            {
               
               
                    target = targets[0]; // Set Target to the first ememy in the list

                    // With ">" here and ">=" in the pruning above, this branch only runs if the
                    // enemy moved out of range within this frame.
                    if (Vector3.Distance(transform.position, target.transform.position) > range && AttackType != Type.Converter) // If the target is no longer in range, get a new target.
                    {//If the last target for this tower is dead, Get a new Target
                        if(AttackType == Type.Laser)
                        {
                            line.SetPosition(0, EffectLaunchPoint.transform.position);
                            line.SetPosition(1, EffectLaunchPoint.transform.position);
                            if (EffectLaunchPoint2 != null)
                            {
                                line2.SetPosition(0, EffectLaunchPoint2.transform.position);
                                line2.SetPosition(1, EffectLaunchPoint2.transform.position);
                            }
                        }
                        foreach (GameObject item in GetTarget(AttackCount)) // Adds an enemy to the target List
                        {
                            targets.Add(item);
                            target = item;
                            LaserDamage = Damage;
                        }
                    }
                    else if (targets.TrueForAll(value => value.GetComponent<RDEnemy>().Health > 0) || AttackType == Type.Converter) //Makes sures the enemy is still alive
                    {
                        // Lasers always pass this gate.
                        if (((DateTime.Now).Subtract(LastAttack).TotalSeconds >= (1 / manager.speedUpValue)) || (AttackRate < 1 && (DateTime.Now).Subtract(LastAttack).TotalSeconds >= (AttackRate / manager.speedUpValue)) || AttackType == Type.Laser)//Attack Speed/Frequency
                        {
                            // The pivot's forward axis is compared with the aim direction below,
                            // so the turret fires only once it faces within 10 degrees.
                            Vector3 ShootingDirection = PivotBone.transform.TransformDirection(Vector3.forward * 1f);

                            if (AttackType == Type.Laser)
                            {
                                line.SetPosition(0, EffectLaunchPoint.transform.position);
                                line.SetPosition(1, target.GetComponent<RDEnemy>().Target.position);
                                if (EffectLaunchPoint2 != null)
                                {
                                    line2.SetPosition(0, EffectLaunchPoint2.transform.position);
                                    line2.SetPosition(1, target.GetComponent<RDEnemy>().Target.position);
                                }
                                target.GetComponent<RDEnemy>().DamageEffect.Play();
                            }
                            Vector3 aimPoint = target.GetComponent<RDEnemy>().Target.position;
                            // The pivot's own height is kept so that this bone turns only around
                            // the vertical axis; BlasterBone below gets the full aim.
                            aimPoint.y = PivotBone.transform.position.y;
                            Quaternion pivotRotation = Quaternion.LookRotation(aimPoint - PivotBone.transform.position);
                            // Moves 4*deltaTime of the way toward the aim each step, so the turn
                            // eases in rather than snapping.
                            PivotBone.transform.rotation = Quaternion.Slerp(PivotBone.transform.rotation, pivotRotation, 4f * Time.deltaTime);

                            Quaternion blasterRotation = Quaternion.LookRotation(target.GetComponent<RDEnemy>().Target.position - BlasterBone.transform.position);
                            BlasterBone.transform.rotation = Quaternion.Slerp(BlasterBone.transform.rotation, blasterRotation, 4f * Time.deltaTime);
                            if (((DateTime.Now).Subtract(LastAttack).TotalSeconds >= (AttackRate / manager.speedUpValue))
                                && Vector3.Angle(ShootingDirection, (aimPoint - PivotBone.transform.position)) < 10 )
                            {
                                animator.SetTrigger("Attack");
                                if (AttackType == Type.SingleTarget)
                                {
                                    target.GetComponent<RDEnemy>().DealDamage(Damage);
                                    target.GetComponent<RDEnemy>().DamageEffect.Play();
                                    LastAttack = DateTime.Now;
                                    return;
                                }
                                else if (AttackType == Type.AoE)
                                {
                                    // 4096 is a bit mask, so only colliders on that one layer are
                                    // hit; colliders on a child of an enemy are credited to the
                                    // parent.
                                    foreach (Collider item in Physics.OverlapSphere(transform.position, range, 4096))
                                    {
                                        if (item.GetComponent<RDEnemy>())
                                        {
                                            item.GetComponent<RDEnemy>().DealDamage(Damage);
                                        }
                                        else if (item.transform.parent.GetComponent<RDEnemy>())
                                        {
                                            item.transform.parent.GetComponent<RDEnemy>().DealDamage(Damage);
                                            item.transform.parent.GetComponent<RDEnemy>().DamageEffect.Play();
                                        }
                                    }
                                    LastAttack = DateTime.Now;
                                    return;
                                }
                                else if (AttackType == Type.Laser)
                                {

                                    target.GetComponent<RDEnemy>().DealDamage(LaserDamage);
                                    target.GetComponent<RDEnemy>().DamageEffect.Play();
                                    LastAttack = DateTime.Now;
                                    // Damage grows 10% a hit and is rounded, e.g. 10 -> 11 -> 12
                                    // -> 13; while Damage is under 5 the rounding keeps it from
                                    // growing at all.
                                    LaserDamage = (int)Math.Round(1.1f * LaserDamage);//Damage Increments every time it hits
                                    line.enabled = true;
                                    line2.enabled = true;
                                    return;
                                }
                                else if (AttackType == Type.Converter) //Converter turrets turn dead enemies into more energy
                                {
                                    foreach (Transform item in DeadEnemyParent)
                                    {
                                        RDEnemy enemy = item.GetComponent<RDEnemy>();
                                        if (Vector3.Distance(transform.position, item.position) <= range)
                                        {
                                            // Emptying Waypoints marks the dead enemy as
                                            // converted, so each one gives energy only once.
                                            if (enemy.Waypoints.Length > 0)
                                            {
                                                enemy.manager.Energy += Damage;
                                                enemy.Energy += Damage;
                                                enemy.Waypoints = new Transform[0];
                                            }
                                        }
                                    }
                                    foreach (Transform item in EnemyParent)
                                    {
                                        RDEnemy enemy = item.GetComponent<RDEnemy>();
                                        if (Vector3.Distance(transform.position, item.position) <= range && !enemy.CoverterParticle.isEmitting)
                                        {
                                            enemy.CoverterParticle.Play();
                                        }
                                    }
                                }
                                else
                                {
                                    foreach (Collider item in Physics.OverlapSphere(target.transform.position, splashRange, 4096))
                                    {
                                        if (item.GetComponent<RDEnemy>())
                                        {
                                            item.GetComponent<RDEnemy>().DealDamage(Damage);
                                        }
                                        else if (item.transform.parent.GetComponent<RDEnemy>())
                                        {
                                            item.transform.parent.GetComponent<RDEnemy>().DealDamage(Damage);
                                            item.transform.parent.GetComponent<RDEnemy>().DamageEffect.Play();
                                        }
                                    }
                                    LastAttack = DateTime.Now;
                                    return;
                                }
                            }
                        }
                    }
                    else //Else get new Target
                    {
                        // Everything is dropped so the next step, seeing an empty list, picks
                        // fresh targets.
                        target = null; targets.Clear();
                        if (AttackType == Type.Laser)
                        {
                            line.SetPosition(0, EffectLaunchPoint.transform.position);
                            line.SetPosition(1, EffectLaunchPoint.transform.position);
                            if (EffectLaunchPoint2 != null)
                            {
                                line2.SetPosition(0, EffectLaunchPoint2.transform.position);
                                line2.SetPosition(1, EffectLaunchPoint2.transform.position);
                            }
                            DisableEffect();
                        }
                    }
                }
            
        }
        /// <summary>
        /// Gets up to the given amount of targets in range, ordered by the target mode
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public List<GameObject> GetTarget(int amount = 0)
        {
            List<GameObject> candidates = new List<GameObject>();
            for (int i = 0; i < EnemyParent.transform.childCount; i++)
            {
                GameObject enemy = EnemyParent.transform.GetChild(i).gameObject;
                // Distances are refreshed before sorting because the "first" ordering reads
                // targettingDist.
                enemy.GetComponent<RDEnemy>().CalcDist();
                candidates.Add(enemy);
            }
            candidates.RemoveAll(e => isOutOfRange(e.transform));
            // isWrongType returns true for enemies the turret cannot hit, so RemoveAll drops
            // exactly those.
            candidates.RemoveAll(e => isWrongType(e));
            switch (targetMode) // Sorts Distances by mode:- Closest/First
            {
                case TargetMode.closest:
                    break;
                case TargetMode.first:
                    // "first" sorts by targettingDist[0] highest first, then [1] lowest first;
                    // "closest" and "last" keep child order.
                    candidates = candidates.OrderByDescending(item => item.GetComponent<RDEnemy>().targettingDist[0]).ThenBy(item => item.GetComponent<RDEnemy>().targettingDist[1]).ToList();
                    break;
                default:
                    break;
            }
            return candidates.Take(amount).ToList();
        }
        public void DisableEffect()
        {
            line.enabled = false;
            line2.enabled = false;
        }
        private bool isOutOfRange(Transform e)
        {
            return  Vector3.Distance(transform.position, e.position) > range;
        }
        private bool isWrongType(GameObject e)
        {
            // True means the enemy's type is not the one this turret is set to target; Both never
            // excludes anything.
            return enemyType != EnemyType.Both && !(enemyType == e.GetComponent<RDEnemy>().Type);
        }
    }
}
