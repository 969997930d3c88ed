/*
 * Drives one powerup button. It keeps the count of uses left, dims the button and turns off its
 * hover handling when none remain or the owner has no ship for the powerup, and restores it on
 * pickup. Clicking toggles this powerup as the player's selection, and a static reference shared
 * by all displays keeps at most one selected, with FCManager told of each activation and disable.
 * usePowerup clears the selection, hands the targeted slot and its grid's owner to the missile,
 * bomber or fighter action, and then spends a use. Hovering fades a tooltip in or out over several
 * frames, except during Placement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.FleetCommander
{
    public class FCPowerupDisplay : MonoBehaviour
    {
        public EnumFCPowerup type;

        [Header("Set if present on this powerup")]
        public Text count;
        public Image image;
        public Image imageHover;
        public Animator buttonFlash;
        public Image icon;
        public FCButtonHover hoverEvents;
        public Text toolTipText;
        public Image toolTipImage;

        [Header("Power Up Actions")]
        public FCMissilePowerUp missile;
        public FCFighterPowerup bomber;
        public FCFighterPowerup fighter;

        public int usesLeft = 0; // only per round
        private bool active = false;
        private FCFaction owner;
        /// <summary>
        /// Shared by every display: it holds whichever one the player has selected, or null.
        /// </summary>
        private static FCPowerupDisplay playerActivePowerup = null;

        // tooltip + fade
        private static readonly float DELTA_ALPHA_PER_FRAME_30FPS = 1f / 16f;
        /// <summary>
        /// Equals 30/16 = 1.875 alpha per second, so a full fade from 0 to 1 takes about 0.53
        /// seconds at any frame rate.
        /// </summary>
        private static readonly float DELTA_ALPHA_PER_SECOND = DELTA_ALPHA_PER_FRAME_30FPS * 30f;
        private float toolTipAlpha = 0f;
        /// <summary>
        /// Set to fadeInFrame or fadeOutFrame when the hover state changes, and cleared by the fade
        /// itself once alpha reaches its limit.
        /// </summary>
        private System.Action fadeAction = null;

        private void Awake()
        {
            // because this button hover can generically handle entering and exiting, we'll link it up to the tooltip
            if (hoverEvents)
            {
                hoverEvents.registerClick(onButtonClick);
                hoverEvents.registerOnHoverStateChanged(onHoverStateChanged);
                hoverEvents.setOnlyActiveOnTurn();
            }
        }

        private void Update()
        {
            fadeAction?.Invoke();

            if (toolTipImage)
            {
                var c = toolTipImage.color;
                c.a = toolTipAlpha;
                toolTipImage.color = c;
            }
            if (toolTipText)
            {
                var c = toolTipText.color;
                c.a = toolTipAlpha;
                toolTipText.color = c;
            }
        }

        /// <summary>
        /// canUsePowerup and onPowerupPickedup both read owner, so it must be set before either
        /// runs.
        /// </summary>
        public void setOwner(FCFaction owner)
        {
            this.owner = owner;
        }

        // these all happen on local client only
        public void setInitialCount(int count)
        {
            usesLeft = count;
            updateCounter();
        }

        public void onPowerupPickedup()
        {
            // A button that was out of uses had been dimmed, so it is restored only while the
            // owner still has a ship for this powerup; the flash and count increase happen either
            // way.
            if (usesLeft == 0) // we had no powerups of this type
            {
                if (owner.hasShipForPowerup(type))
                {
                    reenablePowerup();
                }
            }

            buttonFlash.Play("ButtonFlash", -1, 0f);

            usesLeft++;
            updateCounter();
        }

        // NOTE: this happens on local client
        public void onButtonClick()
        {
            if (!canUsePowerup())
            {
                return;
            }

            // currently active - disable it
            if (active)
            {
                // Clicking the selected powerup again deselects it.
                playerActivePowerup = null;
                active = false;
                hoverEvents.disableForcedActive();

                FCManager.Instance.onPlayerPowerupDisable(type);
            }
            else if (!active)
            {
                // only 1 powerup can be active at a time, so an active one must be disabled
                if (playerActivePowerup != null)
                {
                    // A different display was selected: it is deselected and reported to FCManager
                    // before this one's activation.
                    playerActivePowerup.active = false;
                    playerActivePowerup.hoverEvents.disableForcedActive();

                    FCManager.Instance.onPlayerPowerupDisable(playerActivePowerup.type);
                }
                playerActivePowerup = this;
                active = true;
                hoverEvents.forceActive();

                FCManager.Instance.onPlayerPowerupActivate(type);
            }
        }

        public bool canUsePowerup()
        {
            return usesLeft > 0 && owner.hasShipForPowerup(type);
        }

        public void usePowerup(FCFaction attacker, FCGridSlot targetedSlot)
        {
            if (!canUsePowerup())
            {
                return;
            }

            // Clears the shared selection and this button's forced hover before firing, so no
            // powerup stays selected after a use.
            playerActivePowerup = null;
            active = false;
            // this can be null if we are client as this object is in the local players faction
            if (hoverEvents)
            {
                hoverEvents.disableForcedActive();
            }

            FCManager.Instance.onPlayerPowerupDisable(type);

            // Each type reads only its own action field; a type not listed here fires nothing but
            // still spends a use.
            switch (type)
            {
                case EnumFCPowerup.Missile:
                    missile.fireMissile(attacker, targetedSlot.grid.ownerFaction, targetedSlot);
                    break;
                case EnumFCPowerup.Bomber:
                    bomber.usePowerup(attacker, targetedSlot.grid.ownerFaction, targetedSlot);
                    break;
                case EnumFCPowerup.Fighter:
                    fighter.usePowerup(attacker, targetedSlot.grid.ownerFaction, targetedSlot);
                    break;
            }

            onPowerupConsumption();
        }

        // happens on all clients! (but thats fine as we only need to update our counter)
        public void onPowerupConsumption()
        {
            // The button is disabled at exactly 0: two uses drop to 1, still usable, then to 0,
            // which dims it.
            usesLeft--;
            updateCounter();

            if (usesLeft == 0)
            {
                disablePowerup();
            }
        }

        public void updateCounter()
        {
            count.text = usesLeft.ToString();
        }

        // this happens only on client since were in local faction
        public void onDisableOutOfShips()
        {
            usesLeft = 0;
            updateCounter();
            disablePowerup();
        }

        /// <summary>
        /// Dims the image and icon to half alpha and disables the hover component; each step runs
        /// only if that reference is assigned.
        /// </summary>
        private void disablePowerup()
        {
            if (image)
            {
                image.color = new Color(1f, 1f, 1f, 0.5f);
            }
            if (icon)
            {
                icon.color = new Color(1f, 1f, 1f, 0.5f);
            }
            if (hoverEvents)
            {
                hoverEvents.enabled = false;
            }
        }

        private void reenablePowerup()
        {
            if (image)
            {
                image.color = new Color(1f, 1f, 1f, 1f);
            }
            if (icon)
            {
                icon.color = new Color(1f, 1f, 1f, 1f);
            }
            if (hoverEvents)
            {
                hoverEvents.enabled = true;
            }
        }

        private void onHoverStateChanged(bool newState)
        {
            // don't fade until we have our next turn
            if (FCManager.Instance.currentPhase == EnumFCGamePhase.Placement)
            {
                return;
            }

            // A new hover state replaces any running fade, so leaving during a fade-in reverses
            // from the current alpha.
            if (newState)
            {
                fadeAction = fadeInFrame;
            }
            else
            {
                fadeAction = fadeOutFrame;
            }
        }

        private void fadeInFrame()
        {
            // Overshoot past 1 is clamped and ends the fade; fadeOutFrame does the same at 0.
            toolTipAlpha += DELTA_ALPHA_PER_SECOND * Time.deltaTime;
            if (toolTipAlpha > 1f)
            {
                toolTipAlpha = 1f;
                fadeAction = null; // end the fade
            }
        }

        private void fadeOutFrame()
        {
            toolTipAlpha -= DELTA_ALPHA_PER_SECOND * Time.deltaTime;
            if (toolTipAlpha < 0f)
            {
                toolTipAlpha = 0f;
                fadeAction = null;
            }
        }
    }
}
