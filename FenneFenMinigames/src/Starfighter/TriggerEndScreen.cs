using FenneFen.Shared;

namespace FenneFen.Minigames.Starfighter
{
    public class TriggerEndScreen : UnityEngine.MonoBehaviour
    {
        /// USED TO END GAME ///
        public void EndGame()
        {
            SFUIManager.Instance.ShowWinScreen();
            // Shows the win screen before submitting, so the displayed score is the one that gets
            // sent.
            AccountsManager.SubmitScore(SFPlayer.Score, Tags.Starfighter, SFManager.Instance.LevelTag);/// this function sends the user's 
            /// points to the leaderboard
        }
    }
}
