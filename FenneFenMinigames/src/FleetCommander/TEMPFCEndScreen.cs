/*
 * Fills in and shows the end-of-game screen: it activates hideEvertying, picks the win or lose
 * background, and writes the result, credits and score.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.FleetCommander
{
    public class TEMPFCEndScreen : MonoBehaviour
    {
        public GameObject hideEvertying; // hide the grids / UI
        public GameObject winBG;
        public GameObject looseBG;
        public Text winLooseText;
        public Text creditsText;
        public Text scoreText;
        public Text gameText;
        public Text level;

        public void showEndScreen(bool playerWin, int credits, int score, EnumFCDifficulty diff)
        {
            hideEvertying.SetActive(true);
            winBG.SetActive(playerWin);
            looseBG.SetActive(!playerWin);

            winLooseText.text = playerWin ? "YOU WIN!" : "YOU LOSE!";
            creditsText.text = credits.ToString();
            scoreText.text = score.ToString();

            // Appends the upper-cased difficulty to whatever the labels already hold, so each call
            // adds it again.
            gameText.text += " " + diff.ToString().ToUpper();
            level.text += " " + diff.ToString().ToUpper();
        }
    }
}
