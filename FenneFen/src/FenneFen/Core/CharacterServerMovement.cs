using DarkRift;
using DarkRift.Client.Unity;
using FenneFen.Shared;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenneFen.Core
{
    /// <summary>
    /// Sits on the local player next to LocalPlayer and reports it to the server in the shapes
    /// PlayerManager reads for other players: Tags.Movement when the position or rotation has
    /// changed (at most every SendInterval seconds) and Tags.Anims when the animator state changes.
    /// </summary>
    public class CharacterServerMovement : MonoBehaviour
    {
        public ushort PlayerID;
        [Tooltip("Least number of seconds between two movement reports")]
        public float SendInterval = 0.1f;
        [Tooltip("Cross-fade time sent with an animator transition")]
        public float TransitionDuration = 0.25f;

        private UnityClient client;
        private LocalPlayer player;
        private Vector3 lastPosition;
        private Vector3 lastRotation;
        private float lastSent = float.MinValue;
        private int lastCurrentHash;
        private int lastNextHash;

        public void Setup(UnityClient client)
        {
            this.client = client;
            player = GetComponent<LocalPlayer>();
            SendMovement();
        }

        private void Update()
        {
            if (client == null)
            {
                return;
            }

            if (Time.time - lastSent >= SendInterval && (transform.position != lastPosition || transform.eulerAngles != lastRotation))
            {
                SendMovement();
            }

            // The same animator LocalPlayer drives: the male one while the male rig is shown.
            Animator anim = player.MaleGear.activeSelf ? player.MaleAnimator : player.FemaleAnimator;
            AnimatorStateInfo current = anim.GetCurrentAnimatorStateInfo(0);
            AnimatorStateInfo next = anim.GetNextAnimatorStateInfo(0);
            if (current.fullPathHash != lastCurrentHash || next.fullPathHash != lastNextHash)
            {
                lastCurrentHash = current.fullPathHash;
                lastNextHash = next.fullPathHash;
                using (DarkRiftWriter writer = DarkRiftWriter.Create())
                {
                    writer.Write(PlayerID);
                    writer.Write(current.fullPathHash);
                    writer.Write(current.normalizedTime);
                    writer.Write(next.fullPathHash);
                    writer.Write(TransitionDuration);
                    // The next state is empty (hash 0) unless a transition is running.
                    writer.Write(next.fullPathHash != 0);
                    using (Message message = Message.Create(Tags.Anims, writer))
                        client.SendMessage(message, SendMode.Reliable);
                }
            }
        }

        private void SendMovement()
        {
            lastPosition = transform.position;
            lastRotation = transform.eulerAngles;
            lastSent = Time.time;
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(PlayerID);
                writer.Write(lastPosition.x);
                writer.Write(lastPosition.y);
                writer.Write(lastPosition.z);
                writer.Write(lastRotation.x);
                writer.Write(lastRotation.y);
                writer.Write(lastRotation.z);
                writer.Write((ushort)SceneManager.GetActiveScene().buildIndex);
                using (Message message = Message.Create(Tags.Movement, writer))
                    client.SendMessage(message, SendMode.Reliable);
            }
        }

        /// <summary>
        /// Asks the server to empty one gear slot (the type numbers of UnEquipGear); the server
        /// answers with Tags.UnEquipItem.
        /// </summary>
        public void RequestUnEquipItem(ushort itemType)
        {
            using (DarkRiftWriter writer = DarkRiftWriter.Create())
            {
                writer.Write(itemType);
                using (Message message = Message.Create(Tags.UnEquipItem, writer))
                    client.SendMessage(message, SendMode.Reliable);
            }
        }
    }
}
