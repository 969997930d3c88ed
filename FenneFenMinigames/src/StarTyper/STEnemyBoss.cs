/*
 * Runs the bonus-round boss: launch swaps the ship loop and difficulty music for boss audio, puts
 * the ship at the centre of the spawn height and picks its first word. Update lowers it into
 * place, sweeps it from side to side, and starts an exit climb once its lifetime runs out. Typed
 * letters go through isFullMatch one at a time, which advances index and recolours the text.
 * onShot counts a word only after index has reached its end, then either ends the round or picks
 * the next word.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace FenneFen.Minigames.StarTyper
{
    public class STEnemyBoss : STEnemyShip
    {
        private static readonly float X_SPEED = 60f;

        private Animator animator;

        /// <summary>
        /// Seconds the boss stays before it exits. Start adds the ExtendedBoss booster value, so a
        /// booster of 5 gives 30 seconds.
        /// </summary>
        private float lifeTime = 25f;
        private float lifeTimeCounter = 0f;  // How long this boss ship has been alive
        private bool exiting = false;

        public string word { get; private set; }
        /// <summary>
        /// Position of the next letter to type in word. It equals word.Length once the word is
        /// finished.
        /// </summary>
        private int index = 0;
        private int wordsToDestroy = 5;
        private int wordsDestroyed = 0;

        /// <summary>
        /// Horizontal direction: 0 before the sweep starts, 1 for right and -1 for left.
        /// </summary>
        private int xDir = 0;
        void Start()
        {
            animator = GetComponent<Animator>();
            lifeTime += STGame.getBoosterValue(STGame.EnumSTBooster.ExtendedBoss);
        }

        public override void launch(string letter)
        {
            STGame.Instance.shipLoop.Stop();
            STGame.Instance.music.stopAudio(STGame.Instance.diffData.Difficulty);
            STGame.Instance.bonusRound.Play();
            STGame.Instance.bossLoop.Play();
            STGame.Instance.bossMusic.playAudio(STGame.Instance.diffData.Difficulty);
            STGame.Instance.bonusEntry.PlayRandomAudioClip();

            STGame.Instance.notifyText();
            Vector3 pos = transform.localPosition;

            pos.y = STGameData.GAME_FIELD_MIN_Y + this.rTransform.rect.height / 2;
            pos.x = 0;

            transform.localPosition = pos;
            // Resetting to 0 makes Update begin the sweep to the right with the MoveRight
            // animation.
            xDir = 0;
            createWord();
        }

        void Update()
        {
            if (!Alive || STGame.Instance.paused)
                return;

            lifeTimeCounter += Time.deltaTime;

            var pos = transform.localPosition;
            // The exit climbs back until 20 units past the spawn height, and then the round ends
            // even if words remain.
            if (exiting)
            {
                pos.y += STGame.Instance.diffData.EnemySpeed * Time.deltaTime;
                if (pos.y > STGameData.GAME_FIELD_MIN_Y + this.rTransform.rect.height / 2 + 20)
                {
                    setDead();
                    STGame.Instance.onBonusRoundComplete();
                }
            }
            else if (pos.y > STGameData.GAME_FIELD_MIN_Y - this.rTransform.rect.height / 2 - 20)
            {
                // Descends until it is one full height plus 20 units below the spawn height, after
                // which the sweep below takes over.
                pos.y -= STGame.Instance.diffData.EnemySpeed * Time.deltaTime;
            }
            else
            {
                if (xDir == 0) {
                    xDir = 1;
                    animator.Play("MoveRight");
                }

                // Reverses 10 units before the field edge, counting half the width so that the
                // whole ship stays inside.
                if (pos.x > STGameData.GAME_FIELD_MAX_X - this.rTransform.rect.width / 2 - 10) {
                    xDir = -1;
                    animator.Play("MoveLeft");
                }
                if (pos.x < STGameData.GAME_FIELD_MIN_X + this.rTransform.rect.width / 2 + 10) {
                    xDir = 1;
                    animator.Play("MoveRight");
                }
                pos.x += X_SPEED * xDir * Time.deltaTime;
            }
            transform.localPosition = pos;

            // exiting never goes back to false, so the stop animation plays once and onShot
            // chooses no new word afterwards.
            if (!exiting && lifeTimeCounter > lifeTime)
            {
                exiting = true;
                if (xDir == -1) 
                    animator.Play("LeftToStop");
                else                
                    animator.Play("RightToStop");
            }
        }

        public override void onShot()
        {
            if (!Alive)
                return;

            STGame.Instance.bonusLetterExplode.PlayRandomAudioClip();
            // Shots on earlier letters only play the sound. A word counts once isFullMatch has
            // moved index to its end.
            if (index == word.Length)
            {
                wordsDestroyed++;
                STGame.Instance.onBonusWordDestroyed();
                if (wordsDestroyed >= wordsToDestroy)
                {
                    this.explode();
                    this.setDead();
                    STGame.Instance.onBonusRoundComplete();
                }
                else if (!exiting)
                {
                    // During the exit no new word is chosen.
                    createWord();
                }
            }
        }

        protected override void explode() {
            STGame.Instance.bonusComplete.PlayRandomAudioClip();
            STGame.Instance.spawnExplosion2(transform.localPosition, 2f);
        }

        void createWord() {
            var pair = STGame.Instance.diffData.selectRandomBossWord();
            var newWord = pair.Item1;
            var idx = pair.Item2; 

            // An index of -1 means no boss word was selected, so a fixed word is used.
            if (idx == -1) 
                newWord = "VENATOR";

            if (newWord == this.word && idx != -1) {
                // select the next word. This should guarantee the new word doesn't repeat prior
                newWord = STGame.Instance.diffData.getNextWord(idx);
            }

            word = newWord;
            textField.text = newWord;
            index = 0;
        }

        /// <summary>
        /// The boss is never marked, so the marked checks in the base class never lock it out of
        /// matching.
        /// </summary>
        public override void setMarked()
        {
        }

        public override bool isMarked()
        {         
            return false;       
        }

        public override char getTargetKeys()
        {
            return word[index];            
        }

        /// <summary>
        /// Boss words are typed one letter at a time: only the first character of input is compared
        /// with the next untyped letter, and a finished word matches nothing.
        /// </summary>
        public override bool isFullMatch(string input)
        {
            if (index < word.Length && input[0] == word[index]) {
                index++;
                textField.text = colorizeBonusString(word);
                return true;
            }
            return false;
        }

        public override bool isPartialMatch(string input)
        {
            return false;
        }

        /// <summary>
        /// Wraps the typed prefix in a green tag. For example, word ABC with index 2 gives
        /// &lt;color=#00cc00&gt;AB&lt;/color&gt;C. The extra capacity of 30 covers the 23 tag
        /// characters.
        /// </summary>
        private string colorizeBonusString(string word) {
            StringBuilder builder = new StringBuilder(word.Length + 30);
            builder.Append("<color=#00cc00>");
            for (int i = 0; i < word.Length; i++) {
                builder.Append(word[i]);
                if (i == index - 1) {
                    builder.Append("</color>");
                }
            }
            return builder.ToString();
        }

        protected override bool isBoss()
        {
            return true;
        }
    }
}
