/*
 * Drives a single-letter enemy: launch gives it a target key, a random x and the spawn height, and
 * Update then moves it by the game's ship speed on each unpaused frame. Leaving the field costs
 * the player a life, and touching the player makes it explode. Both cases call setDead, which
 * hides the ship and stops its Update. Input is matched against targetKeys, and a marked ship
 * refuses every match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.StarTyper
{   
    public class STEnemyShip : MonoBehaviour
    {
        [Header("UI Reference")]
        public Text textField;
        public Image image;

        public bool IsBoss { get { return isBoss(); } }
        /// <summary>
        /// Only setDead clears this, and launch sets it again.
        /// </summary>
        public bool Alive { get; private set; } = true;

        protected RectTransform rTransform;
        private int charCode;
        private string targetKeys;
        private bool marked = false;        
        private Collider2D bounds;

        /// <summary>
        /// Boss ships skip the collider lookup. IsBoss calls the overridable isBoss, so a
        /// subclass's answer already applies here.
        /// </summary>
        void Awake() {
            rTransform = this.transform as RectTransform;            
            if (!IsBoss)
                bounds = GetComponent<Collider2D>();
        }

        public virtual void launch(string letter)
        {
            Alive = true;
            targetKeys = letter;
            charCode = targetKeys[0];

            textField.text = letter;

            Vector3 pos = new Vector3();

            float halfWidth = this.rTransform.rect.width / 2;
            // Inset by half the width so the ship spawns fully inside the field.
            pos.x = Random.Range(STGameData.GAME_FIELD_MIN_X + halfWidth, STGameData.GAME_FIELD_MAX_X - halfWidth);

            pos.y = STGameData.GAME_FIELD_MIN_Y + rTransform.rect.height / 2;
            transform.localPosition = pos;
        }
        
        void Update()
        {            
            if (!Alive || STGame.Instance.paused)
                return;

            var pos = transform.localPosition;

            pos.y -= STGame.Instance.getShipSpeed() * Time.deltaTime;

            transform.localPosition = pos;

            // Passing MAX_Y less half the height means the ship got through: it dies without
            // exploding and the player loses a life.
            if (pos.y < STGameData.GAME_FIELD_MAX_Y - rTransform.rect.height / 2)  {
                this.setDead();
                STGame.Instance.player.loseLife();
            }
            else if (bounds.bounds.Intersects(STGame.Instance.player.bounds.bounds)) {
                setDead();
                explode();
                STGame.Instance.player.onEnemyCollision(this);
            }
            
        }
                       
        public void setDead()
        {
            this.Alive = false;
            image.enabled = false;
            textField.enabled = false;
        }

        public virtual void onShot()
        {
            if (Alive) {
                STGame.Instance.onEnemyDestroyed(targetKeys.Length);
                setDead();
                explode();
            }
        }

        protected virtual void explode() {
            STGame.Instance.explode.PlayRandomAudioClip();
            STGame.Instance.spawnExplosion2(transform.localPosition, 1f);
        }

        public virtual bool isPartialMatch(string input)
        {
            // An input longer than the keys can never be contained in them. The test is a
            // substring anywhere in targetKeys, not only at its start.
            if (targetKeys.Length < input.Length || marked)
                return false;
            return targetKeys.Contains(input);
        }

        public virtual bool isFullMatch(string input)
        {
            if (marked)
                return false;
            return targetKeys == input;
        }

        public virtual void setMarked()
        {
            marked = true;            
        }

        public virtual bool isMarked()
        {
            return marked;
        }

        public virtual char getTargetKeys()
        {
            return targetKeys[0];        
        }

        public virtual float getTargetX() {
            return transform.localPosition.x;
        }

        public virtual float getTargetY() {            
            // Bottom edge of the ship, half its height below the centre.
            return transform.localPosition.y - rTransform.rect.height / 2f;
        }

        protected virtual bool isBoss() {
            return false;
        }        
    }
}
