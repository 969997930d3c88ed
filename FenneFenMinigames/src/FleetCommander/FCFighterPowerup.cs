/*
 * Flies a fighter or bomber squadron from the attacker's ship to a target slot, circles it for
 * half a turn and flies back, firing at the defender's grid on the way. usePowerup sets up the
 * path, picks targets and starts a Powerup animation with FCManager. Update then steps Flying,
 * Circling and Returning, and the return leg ends that animation. While active, fighters shoot up
 * to six pooled projectiles at random nearby slots. Bombers launch one torpedo per fighter; each
 * hit strikes a column of a block around the target, and the third hit starts an explosion
 * animation.
 */
using System;
using System.Collections.Generic;

using Random = UnityEngine.Random;
using UnityEngine;
using FenneFen.Minigames.FleetCommander.VoiceOvers;

namespace FenneFen.Minigames.FleetCommander
{
    /// <summary>
    /// The squadron class controller squad of fighters
    /// </summary>
    public class FCFighterPowerup : MonoBehaviour
    {

        /// <summary>
        /// Chooses the bomber behaviour, one volley of torpedoes onto a block, over the fighter
        /// behaviour of six single shots at nearby slots.
        /// </summary>
        public bool isBomber;

        public Transform squadron;

        public Animator animator;

        /// <summary>
        /// Images whose alpha follows the alpha field during the fade in and fade out.
        /// </summary>
        public UnityEngine.UI.Image[] images;

        /// <summary>
        /// Fire origins: each fighter shot leaves from a random one, while in bomber mode fighter i
        /// launches bomberProjectiles[i].
        /// </summary>
        public Transform[] fighters;

        private Vector3 startPos;

        private Vector3 targetPos;

        /// <summary>
        /// World units per second; positions are computed as a start point plus vel times timer,
        /// not by adding up frame steps.
        /// </summary>
        private Vector3 vel;

        /// <summary>
        /// Points on the circle of radius CIRCLING_RADIUS around the target, at right angles to the
        /// approach line, where the squadron joins and leaves the circle.
        /// </summary>
        private Vector3 circleEntryLoc, circleExitLoc;

        private float distanceToFly;

        /// <summary>
        /// Reused: holds the approach heading during setup, then the running angle on the circle
        /// while Circling.
        /// </summary>
        private float angleToTargetRad;

        /// <summary>
        /// Degrees travelled on the circle; Circling ends near 180.
        /// </summary>
        private float angleRotated;

        /// <summary>
        /// Seconds since the current state began; reset on each state change.
        /// </summary>
        private float timer;

        /// <summary>
        /// Starts as Complete so Update does nothing until usePowerup is called.
        /// </summary>
        private EnumFighterState state = EnumFighterState.Complete;

        /// <summary>
        /// +1 turns the circle counterclockwise, -1 clockwise.
        /// </summary>
        private int dir;

        private float fireTimer;

        // Fighter powerup
        private List<FCGridSlot> fighterTargets;

        /// <summary>
        /// Projectiles not yet fired in this run; each shot removes one at random.
        /// </summary>
        private List<FCFighterProjectile> fighterProjectiles;

        // Bomber powerup
        private FCBomberProjectile[] bomberProjectiles;

        /// <summary>
        /// 0-based top-left cell of the block the bombers strike.
        /// </summary>
        private int topLeftRow;

        private int topLeftCol;

        private FCGrid targetGrid;

        private bool hasFired = false;
        
        public Animator bombExplosion;

        /// <summary>
        /// Counts torpedo hits in this run; the explosion starts on the third.
        /// </summary>
        private int completeCount;

        /// <summary>
        /// Opacity and scale on a 0 to 100 scale; 30 is the faded state used at both ends of the
        /// flight.
        /// </summary>
        private float alpha;

        private static readonly int ANGULAR_VELOCITY = 120; // degrees per second

        private static readonly float ALPHA_PER_SECOND = 120;

        private static readonly int CIRCLING_RADIUS = 80;

        private static readonly int SQUADRON_VELOCITY = 300;

        private const int FIGHTER_SPREAD = 2;

        /// <summary>
        /// Extra 180° turn about z applied after every squadron rotation when the attacker's grid
        /// is the opponent grid.
        /// </summary>
        private Quaternion rotationHack;

        /// <summary>
        /// Every run field is overwritten here, so calling this mid-run restarts the flight from
        /// the new start point.
        /// </summary>
        public void usePowerup(FCFaction attacker, FCFaction defender, FCGridSlot target)
        {
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.Powerup);
            // The circle direction depends on which side is defending.
            this.dir = defender.grid.opponentGrid ? 1 : -1;

            rotationHack = attacker.grid.opponentGrid ? Quaternion.Euler(0, 0, 180) : Quaternion.identity;
            // Launch from the attacker's matching ship, or from the grid's own position when no
            // ship is returned.
            FCShip ship = attacker.getShipForPowerup(isBomber ? EnumFCPowerup.Bomber : EnumFCPowerup.Fighter);            
            if (ship == null)
                this.startPos = attacker.grid.transform.position;
            else
                this.startPos = ship.getPowerupSpawnPoint();

            this.targetPos = target.transform.position;

            if (!isBomber)
            {
                this.fighterTargets = new List<FCGridSlot>();
                // Draws random cells until six distinct ones are collected; duplicates are simply
                // drawn again.
                do
                {
                    // The target row and col are 1-based. Random.Range with ints excludes its
                    // maximum, so the offsets run from -2 to +2 around the 0-based target cell.
                    // The code does not clamp near the edges.
                    int tRow = UnityEngine.Random.Range(target.row - 1 - FIGHTER_SPREAD, target.row + FIGHTER_SPREAD);
                    int tCol = UnityEngine.Random.Range(target.col - 1 - FIGHTER_SPREAD, target.col + FIGHTER_SPREAD);
                    FCGridSlot candidate = defender.grid.grid[tRow, tCol];
                    if (!fighterTargets.Contains(candidate))
                        fighterTargets.Add(candidate);
                } while (fighterTargets.Count < 6);

                // Inactive children are included, so hidden pooled projectiles are still found.
                FCFighterProjectile[] projectiles = GetComponentsInChildren<FCFighterProjectile>(true);
                fighterProjectiles = new List<FCFighterProjectile>(projectiles);
                if (attacker is FCLocalPlayerFaction)
                {
                    FCManager.Instance.playTorrentFlyBy();
                    FCVoiceOverController.PlayVoiceOver(EnumFCVoiceOver.LaunchTorrent);
                }
                else
                    FCManager.Instance.playVultureFlyBy();
            }

            // bomber aiming
            if (isBomber)
            {
                this.bomberProjectiles = this.GetComponentsInChildren<FCBomberProjectile>(true); // order is fixed, left to right

                // Target row and col are 1-based; minus one gives the 0-based centre, minus one
                // more the block's top-left. Example: target (5,5) gives centre (4,4) and top-left
                // (3,3).
                this.topLeftRow = target.row - 1 - 1; // center bomb position
                this.topLeftCol = target.col - 1 - 1;
                this.targetGrid = target.grid;

                // Reset so this run fires its volley once.
                hasFired = false;

                this.completeCount = 0;
                
                if (attacker is FCLocalPlayerFaction)
                {
                    FCManager.Instance.playYWingFlyBy();
                    FCVoiceOverController.PlayVoiceOver(EnumFCVoiceOver.LaunchYWing);
                }
                else
                {
                    FCManager.Instance.playHyenaFlyBy();
                }
            }

            this.squadron.position = new Vector3(startPos.x, startPos.y, 0);
            // Example for the path math below, with GlobalUIScale 1: start (0,0) and target
            // (300,0) give an angle of 0, entry point (300,-80), exit point (300,80) and a first
            // leg of about 310.5 units.
            float distanceX = targetPos.x - startPos.x;
            float distanceY = targetPos.y - startPos.y;
            // Atan gives only −90° to 90°, so this angle carries the slope of the line, not which
            // way along it the target lies.
            this.angleToTargetRad = Mathf.Atan(distanceY / distanceX);
            float angleEntry = angleToTargetRad + Mathf.PI / 2f;
            float angleExit = angleToTargetRad - Mathf.PI / 2f;
            float radScaled = CIRCLING_RADIUS * FCManager.GlobalUIScale;
            this.circleEntryLoc = new Vector3(radScaled * Mathf.Cos(angleExit) + targetPos.x, 
                radScaled * Mathf.Sin(angleExit) + targetPos.y, 0);
            this.circleExitLoc = new Vector3(radScaled * Mathf.Cos(angleEntry) + targetPos.x,
                radScaled * Mathf.Sin(angleEntry) + targetPos.y, 0);            

            this.distanceToFly = Vector3.Distance(startPos, circleEntryLoc);
            this.vel = SQUADRON_VELOCITY * FCManager.GlobalUIScale * (circleEntryLoc - startPos).normalized;

            distanceX = circleEntryLoc.x - startPos.x;
            distanceY = circleEntryLoc.y - startPos.y;
            // The heading is recomputed toward the entry point, which is where the first leg
            // actually flies.
            this.angleToTargetRad = Mathf.Atan(distanceY / distanceX);
            this.squadron.rotation = Quaternion.Euler(0, 0, angleToTargetRad * Mathf.Rad2Deg) * rotationHack;

            this.squadron.gameObject.SetActive(true);
            
            // Begin faded and shrunk to 30%; flyToTarget grows both back to full.
            this.alpha = 30;           
            this.squadron.localScale = new Vector3(alpha / 100f, alpha / 100f, 1);            

            this.state = EnumFighterState.Flying;
            this.timer = 0;
        }


        /// <summary>
        /// Runs the current state's movement each frame, then checkFire while the run is active.
        /// </summary>
        void Update()
        {
            timer += Time.deltaTime;
            switch (state)
            {
                case EnumFighterState.Flying:
                    flyToTarget();
                    break;
                case EnumFighterState.Circling:
                    flyAroundTarget();
                    break;
                case EnumFighterState.Returning:
                    flyBack();
                    break;
                default:
                    break;
            }
            if (state != EnumFighterState.Complete) checkFire();
        }

        /// <summary>
        /// Grows opacity and scale from 30 to 100 at ALPHA_PER_SECOND, which takes about 0.58 s,
        /// while moving straight along vel.
        /// </summary>
        private void flyToTarget()
        {
            // update opacity
            if (this.alpha < 100)
            {
                this.alpha += ALPHA_PER_SECOND * Time.deltaTime;
                if (this.alpha > 100) this.alpha = 100;
                foreach (var item in images)
                {
                    Color c = item.color;
                    c.a = alpha/100f;
                    item.color = c;
                }
                this.squadron.localScale = new Vector3(alpha / 100f, alpha / 100f, 1);
            }            

            // Position comes from elapsed time, so no per-frame error builds up; the leg ends once
            // the squadron is distanceToFly from startPos.
            this.squadron.position = startPos + vel * timer;
            if (Vector3.Distance(startPos, this.squadron.position) >= distanceToFly)
            {
                // bank
                animator.Play("Bank", -1, 0);
                // play bank anim
                state = EnumFighterState.Circling;
                // Circling starts its own timer and angle count.
                timer = 0;
                angleRotated = 0;
            }          
        }

        /// <summary>
        /// Advances the circle angle a by 120° per second in direction dir and places the squadron
        /// at angle a − 90° on the circle of radius 80·GlobalUIScale, turned to angle a.
        /// </summary>
        private void flyAroundTarget()
        {
            angleToTargetRad += dir * (ANGULAR_VELOCITY * Mathf.Deg2Rad) * Time.deltaTime;
            float offsetX = CIRCLING_RADIUS * Mathf.Sin(angleToTargetRad) * FCManager.GlobalUIScale;
            float offsetY = CIRCLING_RADIUS * (-Mathf.Cos(angleToTargetRad)) * FCManager.GlobalUIScale;
            this.squadron.position = new Vector3(targetPos.x + offsetX, targetPos.y + offsetY, 0);
            float rotationAngle = angleToTargetRad * Mathf.Rad2Deg;
            this.squadron.rotation = Quaternion.Euler(0, 0, rotationAngle) * rotationHack;


            // Counts degrees travelled whatever the sign of dir; a half turn takes 1.5 s.
            angleRotated += ANGULAR_VELOCITY * Time.deltaTime;

            // Playing animation early so it ends by time we get to the end of the circle
            if (angleRotated >= (180 - ANGULAR_VELOCITY * Time.deltaTime * 4f))
            {
                animator.Play("UnBank", -1, 0);
            }

            // At 60 frames per second one frame is about 2°, so UnBank starts from about 172° and
            // the squadron leaves the circle once past about 178°.
            if (angleRotated >=  (180 - ANGULAR_VELOCITY * Time.deltaTime))
            {
                state = EnumFighterState.Returning;
                timer = 0;
                // The return leg heads from the exit point straight back to startPos at squadron
                // speed.
                vel = SQUADRON_VELOCITY * FCManager.GlobalUIScale * (startPos - circleExitLoc).normalized;
                // Atan covers only −90° to 90°, and the 180° added here flips that line angle.
                rotationAngle = Mathf.Atan((startPos.y - circleExitLoc.y) / (startPos.x - circleExitLoc.x)) * Mathf.Rad2Deg;
                rotationAngle += 180f;
                this.squadron.rotation = Quaternion.Euler(0, 0, rotationAngle) * rotationHack;
            }
        }

        /// <summary>
        /// Moves from circleExitLoc along vel, fades back to 30 once within 200 units of startPos,
        /// and ends the run within 10 units of it or after 5 s.
        /// </summary>
        private void flyBack()
        {
            this.squadron.position = circleExitLoc + vel * timer;

            float distanceToTarget = Vector3.Distance(startPos, this.squadron.position);

            // update images alpha
            if (distanceToTarget < 200 && this.alpha > 30)
            {
                this.alpha -= ALPHA_PER_SECOND * Time.deltaTime;
                if (this.alpha < 30) this.alpha = 30;
                foreach (var item in images)
                {
                    Color c = item.color;
                    c.a = alpha / 100f;
                    item.color = c;
                }
                this.squadron.localScale = new Vector3(alpha / 100f, alpha / 100f, 1);
            }

            // The 5 s limit ends the run even if the squadron never comes within 10 units.
            if (distanceToTarget <= 10 || timer > 5)
            {
                this.state = EnumFighterState.Complete;
                this.squadron.gameObject.SetActive(false);
                // Ends the Powerup animation started in usePowerup.
                FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Powerup);
            }
        }

        /// <summary>
        /// Bombers fire once inside 240 units of the target (80·3, times GlobalUIScale); fighters
        /// fire whenever more than 0.105 s has built up while inside 320 units (80·4).
        /// </summary>
        private void checkFire()
        {
            float distanceToTarget = Vector3.Distance(targetPos, this.squadron.position);
            if (isBomber)
            {
                if (distanceToTarget < (CIRCLING_RADIUS * (FIGHTER_SPREAD+1) * FCManager.GlobalUIScale))
                {
                    fireProtonTorpedoes();
                }
            }
            else
            {

                if (distanceToTarget < (CIRCLING_RADIUS * (FIGHTER_SPREAD+2) * FCManager.GlobalUIScale))
                {
                    fireTimer += Time.deltaTime;
                    if (fireTimer > 0.105f)
                    {
                        fireTimer = 0;
                        fireAtRandomLoc();
                    }
                }
            }
        }

        private void fireAtRandomLoc()
        {
            // Once all six targets are used, further calls do nothing.
            if (fighterTargets.Count == 0) return;
            // Each shot adds one Projectile animation to FCManager's count.
            FCManager.Instance.onAnimationStart(EnumFCAnimationType.Projectile);
            // Target, projectile and firing fighter are each picked at random; target and
            // projectile are removed so neither repeats in this run.
            int targetIndex = UnityEngine.Random.Range(0, fighterTargets.Count);
            FCGridSlot gridSlot = fighterTargets[targetIndex];
            fighterTargets.RemoveAt(targetIndex);
            int index = UnityEngine.Random.Range(0, fighterProjectiles.Count);

            FCFighterProjectile projectile = fighterProjectiles[index];
            fighterProjectiles.RemoveAt(index);

            index = UnityEngine.Random.Range(0, fighters.Length);
            projectile.targetedSlot = gridSlot;
            projectile.transform.position = fighters[index].position;
            float x = gridSlot.transform.position.x - projectile.transform.position.x;
            float y = gridSlot.transform.position.y - projectile.transform.position.y;
            float rotationAngle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
            projectile.transform.rotation = Quaternion.Euler(0, 0, rotationAngle);

            var distance = Vector3.Distance(projectile.transform.position, gridSlot.transform.position);
            // Flight time grows with distance: 250 units take 0.4 s, so a 500-unit shot takes 0.8
            // s.
            var ttl = (distance / 250f) * 0.4f;
            // The raw offset divided by ttl covers the distance in ttl seconds when GlobalUIScale
            // is 1.
            projectile.vel = new Vector3(x, y, 0) * (FCManager.GlobalUIScale / ttl);
            projectile.start = projectile.transform.position;
            projectile.distToTravel = distance;
            // Spreads a total scale change of 0.7 over the flight.
            projectile.scalePerSecond = 0.7f / ttl;
            projectile.resetScale();

            projectile.gameObject.SetActive(true);
        }

        /// <summary>
        /// Fires once per run: each fighter i launches bomberProjectiles[i] at a jittered aim
        /// point, and its hit strikes three cells in column i of the block.
        /// </summary>
        private void fireProtonTorpedoes()
        {
            if (this.hasFired) return;

            this.hasFired = true;

            for (int i = 0; i < fighters.Length; i++)
            {

                // Jitters the aim point along the x = y diagonal by up to 24 units each way.
                Vector3 adjustedTarget = this.targetPos + new Vector3(1, 1, 0) * Random.Range(-24f, 24f);

                FCManager.Instance.onAnimationStart(EnumFCAnimationType.Projectile);                
                FCBomberProjectile projectile = this.bomberProjectiles[i];
                projectile.target = adjustedTarget;
                projectile.transform.position = this.fighters[i].position;
                float x = adjustedTarget.x - projectile.transform.position.x;
                float y = adjustedTarget.y - projectile.transform.position.y;
                // Atan returns only −90° to 90°; the extra 180° when the target grid is not the
                // opponent grid turns the torpedo to the other half.
                float rotationAngle = Mathf.Atan(y / x) * Mathf.Rad2Deg;
                
                if (!targetGrid.opponentGrid)
                {
                    rotationAngle += 180;
                }

                projectile.transform.rotation = Quaternion.Euler(0, 0, rotationAngle);

                var distance = Vector3.Distance(projectile.transform.position, adjustedTarget);
                // Same timing rule as fighter shots but 1.5 times slower: 250 units take 0.6 s.
                var ttl = (distance / 250f) * 0.6f;
                projectile.vel = new Vector3(x, y, 0) * (FCManager.GlobalUIScale / ttl);
                projectile.scalePerSecond = 0.7f / ttl;
                projectile.start = projectile.transform.position;
                projectile.distToTravel = distance;
                projectile.resetScale();
                // Copy of i, because a C# for-loop variable is shared by all closures made in the
                // loop; without it every hit would see the final i.
                int colOff = i;
                projectile.onHit = () =>
                {

                    // With three fighters the three columns cover the 3×3 block around the target,
                    // e.g. rows and columns 3 to 5 for a 0-based centre of (4,4).
                    this.targetGrid.grid[topLeftRow, topLeftCol + colOff].slotHit(EnumFCPowerup.Bomber);
                    this.targetGrid.grid[topLeftRow + 1, topLeftCol + colOff].slotHit(EnumFCPowerup.Bomber);
                    this.targetGrid.grid[topLeftRow + 2, topLeftCol + colOff].slotHit(EnumFCPowerup.Bomber);
                    this.tryPlayBomb();

                    // Ends the Projectile animation this torpedo started.
                    FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Projectile);
                };

                projectile.gameObject.SetActive(true);
            }            
        }

        /// <summary>
        /// The third torpedo hit centres the explosion on the target and adds an Explosion
        /// animation, which onBomberExplosionCompleted ends.
        /// </summary>
        private void tryPlayBomb()
        {
            ++completeCount;
            if (completeCount == 3)
            {                
                // Play animation for bomber explosion                
                this.bombExplosion.transform.position = this.targetPos;
                FCManager.Instance.onAnimationStart(EnumFCAnimationType.Explosion);
                bombExplosion.Play("BomberExplosionAnim", -1, 0f);                
            }
        }

        /// <summary>
        /// Ends the Explosion animation started in tryPlayBomb.
        /// </summary>
        public void onBomberExplosionCompleted()
        {
            FCManager.Instance.onAnimationComplete(EnumFCAnimationType.Explosion);
        }

        private enum EnumFighterState
        {
            Flying,
            Circling,
            Returning,
            Complete
        }
    
    }
}
