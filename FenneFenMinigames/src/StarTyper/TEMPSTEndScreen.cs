/*
 * Fills in the end-of-game panel with the win or lose background and text, credits, score and
 * difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.StarTyper
{
    public class TEMPSTEndScreen : MonoBehaviour
    {
        public GameObject hideEvertying;
        public GameObject winBG;
        public GameObject looseBG;
        public Text winLooseText;
        public Text creditsText;
        public Text scoreText;
        public Text gameText;
        public Text level;

        public void showEndScreen(bool playerWin, int credits, int score, STGame.EnumSTDifficulty diff)
        {
            hideEvertying.SetActive(true);
            winBG.SetActive(playerWin);
            looseBG.SetActive(!playerWin);
            winLooseText.text = playerWin ? "YOU WIN!" : "YOU LOSE!";
            creditsText.text = credits.ToString();
            scoreText.text = score.ToString();
            // Appends a space and the upper-cased difficulty name to the label's current text.
            level.text = level.text + " " + diff.ToString().ToUpper();
        }
    }
}
