/*
 * Counts a round's time down each frame, shows it as minutes and seconds on a Text, and calls the
 * manager's LoseRound when it runs out. init must run first to set the time and fetch the Text
 * from the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames.HoloScramble
{
    public class HSTimer : MonoBehaviour
    {

        private float timeLeft;
        [SerializeField]
        public Text timeLeftText;

        [SerializeField]
        public GameManager manager;




        public float TimeLeft { get => timeLeft; set => timeLeft = value; }

        public void init(float TimeValue)
        {

            timeLeft = TimeValue;
            timeLeftText = gameObject.GetComponent<Text>();
            timeLeftText.color = Color.white;

        }



        //will count down on time and will display minute and second on screen
        void Update()
        {

            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;

                int currentMinute = (int)(timeLeft / 60);


                // Example: 75.4 seconds gives 1 and 15, shown as 1:15.
                int currentSecond = (int)(timeLeft % 60);




                // Under 10 seconds the text turns red and a '0' is prefixed to the seconds, for
                // example 0:07.
                if (timeLeft < 10)
                {

                    timeLeftText.text = currentMinute.ToString() + ":" + '0' + Mathf.Round(currentSecond).ToString();
                    timeLeftText.color = Color.red;

                    // Once timeLeft is at or below zero the outer test fails on later frames, so
                    // LoseRound runs only once.
                    if (timeLeft <= 0)
                    {
                        timeLeftText.text = "0:00";
                        manager.LoseRound();
                        return;

                    }


                }

                else
                {
                    timeLeftText.text = currentMinute.ToString() + ":" + Mathf.Round(currentSecond).ToString("00");
                }

            }

        }

    }
}
