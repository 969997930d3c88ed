/*
 * Drives the player's ship in a typing shooter: it keeps a life count shown as icons, and flies
 * sideways to each queued enemy and fires a laser at it. targetEnemey queues an enemy and calls
 * moveToEnemy, which tweens the ship to the head enemy's x. The tween's completion calls
 * shootEnemy, which fires a laser tween whose completion calls destroyEnemy, then moves on to the
 * next queued target. The movingToEnemy flag lets only one move run at a time. loseLife plays
 * effects, fades the newest icon and ends the game at zero lives, but does nothing during a bonus
 * round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.StarTyper
{
    public class STPlayerShip : MonoBehaviour
    {
        [Header("Prefab references")]
        //Prefabs
        public GameObject lifePrefab;
        public GameObject laserPrefab;

        [Header("UI References")]
        public RectTransform livesContainer;

        private Image image;
        private Animator anim;
        public int lives { get; private set; } = 0;
        private int movingDir = 0; //-1 - left 0 - straight 1 - right

        /// <summary>
        /// Enemies in the order they were targeted. The head is the current target and stays queued
        /// until it is shot or given up.
        /// </summary>
        private Queue<STEnemyShip> targetedEnemies = new Queue<STEnemyShip>();
        /// <summary>
        /// Set when a move tween starts and cleared in shootEnemy, so a second call to moveToEnemy
        /// waits instead of starting another tween.
        /// </summary>
        private bool movingToEnemy = false;
        /// <summary>
        /// The enemy that last hit the ship. shootEnemy counts no second miss for it, because
        /// onEnemyCollision already counted one.
        /// </summary>
        private STEnemyShip lastCollidedEnemy = null;
        public Queue<KeyCode> savedKeys { get; private set; } = new Queue<KeyCode>();

        public Collider2D bounds { get; private set; } = null;

        private void Start()
        {
            image = GetComponent<Image>();
            anim = GetComponent<Animator>();
            bounds = GetComponent<Collider2D>();
        }

        //Lives
        public void setLives(int lives)
        {
            // The count restarts at zero and addLives rebuilds it, adding one icon per life.
            this.lives = 0;
            addLives(lives);
        }

        public void addLives(int lives)
        {
            for (int i = 0; i < lives; i++)
            {
                this.lives++;
                RectTransform newLife = Instantiate(lifePrefab, livesContainer).transform as RectTransform;
                Vector3 localPos = newLife.localPosition;
                // Each icon is shifted left by (width - 2) * lives - 1. With a 10-wide icon, the
                // first is shifted by 7 and the second by 15, so neighbours overlap by 2.
                localPos.x -= (newLife.rect.width - 2) * this.lives - 1;
                newLife.localPosition = localPos;
            }
        }

        public void loseLife()
        {
            // In a bonus round no life is lost and no effect plays.
            if (STEnemySpawner.Instance.isBonusRound())
                return;
            STGame.Instance.explode.PlayRandomAudioClip();
            STGame.Instance.spawnExplosion2(transform.localPosition, 1);
            // Index lives - 1 is read before the decrement, so it picks the icon added last,
            // provided the container's children are in the order addLives made them.
            GameObject lifeIcon = livesContainer.GetChild(lives - 1).gameObject;
            lives--;
            // The icon only fades and stays a child, so the child index still matches the
            // remaining life count on later losses.
            if (lifeIcon.TryGetComponent(out Animator lifeAnim))
                lifeAnim.Play("LifeFade");

            if (lives <= 0)
            {
                image.enabled = false;
                STGame.Instance.gameOver();
            }
        }

        //Enemies

        public void targetEnemey(STEnemyShip enemy)
        {
            // Saved keys are cleared on each new target. If a move is already running, moveToEnemy
            // returns at once and this enemy is reached later from shootEnemy.
            savedKeys.Clear();
            targetedEnemies.Enqueue(enemy);
            moveToEnemy();
        }

        private void moveToEnemy()
        {
            if (movingToEnemy || targetedEnemies.Count == 0)
                return;
            // Only a living head gets a move. A dead head is dropped and the next one is tried by
            // recursion.
            if (targetedEnemies.Peek().Alive)
            {
                movingToEnemy = true;
                // A fresh tween component is added for each move. It takes 0.1 seconds and calls
                // shootEnemy when it is done.
                STTweendTranslation tween = gameObject.AddComponent<STTweendTranslation>();
                tween.Duration = 0.1f;
                Vector3 newPos = transform.localPosition;
                newPos.x = targetedEnemies.Peek().getTargetX();
                tween.FinalPos = newPos;
                tween.OnComplete = () => shootEnemy();
                // The direction comes from comparing x values. When the x values are equal, the
                // left animation is chosen.
                if (transform.localPosition.x < targetedEnemies.Peek().getTargetX())
                {
                    movingDir = 1;
                    anim.Play("MoveRight");
                }
                else
                {
                    movingDir = -1;
                    anim.Play("MoveLeft");
                }
            }
            else if (targetedEnemies.Count > 0)
            {
                targetedEnemies.Dequeue();
                if (targetedEnemies.Count > 0)
                {
                    moveToEnemy();
                }
            }

        }

        private void shootEnemy()
        {
            // The stop animation matches the direction set in moveToEnemy, and the direction is
            // reset.
            if (movingDir == 1)
            {
                anim.Play("RightToStop");
                movingDir = 0;
            }
            else if (movingDir == -1)
            {
                anim.Play("LeftToStop");
                movingDir = 0;
            }
            // Cleared before any early return, so a later targetEnemey or the check at the end can
            // start a new move.
            movingToEnemy = false;
            // A move still under way when the game ended neither shoots nor counts a miss.
            if (STGame.Instance.isGameOver)
                return;
            if (!targetedEnemies.TryPeek(out STEnemyShip peeked))
                return;
            // A living, unmarked head is dequeued and shot. Marking it keeps another queued copy
            // of the same enemy from firing a second laser.
            if (peeked.Alive && !peeked.isMarked())
            {
                targetedEnemies.Dequeue();

                STGame.Instance.laser.PlayRandomAudioClip();
                GameObject laser = Instantiate(laserPrefab, transform.parent);
                laser.transform.localPosition = transform.localPosition;
                STTweendTranslation tween = laser.AddComponent<STTweendTranslation>();
                tween.Duration = 0.1f;
                Vector3 newPos = transform.localPosition;
                // The laser starts at the ship's position and moves only along y, to the enemy's
                // target y.
                newPos.y = peeked.getTargetY();
                tween.FinalPos = newPos;
                tween.OnComplete = () => destroyEnemy(laser, peeked);
                peeked.setMarked();
                // The ship chains to the next target straight away while the laser is still in
                // flight.
                if (targetedEnemies.Count > 0)
                {
                    moveToEnemy();
                }
            }
            else if (peeked != lastCollidedEnemy)
            {
                // A head that is dead or already marked counts as a miss and is dropped, unless it
                // is the enemy that just collided with the ship.
                STGame.Instance.onMissed();
                targetedEnemies.Dequeue();
            }
            // A head that died before the ship arrived leaves the next targets waiting; moveToEnemy
            // drops a dead head and flies on to them.
            if (!movingToEnemy && targetedEnemies.Count > 0)
                moveToEnemy();
        }

        /// <summary>
        /// Runs when the laser arrives: it spawns a half-size explosion where the laser is, removes
        /// the laser and reports the hit to the enemy.
        /// </summary>
        private void destroyEnemy(GameObject laser, STEnemyShip ship)
        {
            STGame.Instance.spawnExplosion2(laser.transform.localPosition, 0.5f);
            Destroy(laser);
            ship.onShot();
        }

        public void onEnemyCollision(STEnemyShip ship)
        {
            // Recorded before the miss is counted, so shootEnemy does not count a second miss for
            // this enemy.
            lastCollidedEnemy = ship;
            STGame.Instance.onMissed();
        }

    }
}
