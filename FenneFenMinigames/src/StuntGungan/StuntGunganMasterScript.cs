/*
 * Runs one round of a launch-for-distance minigame on the object's Rigidbody2D. A click fires the
 * body once along an arrow with a power bar, and limited up and down pushes then nudge it in
 * flight. Each frame, Update moves the ground and camera to follow, scores horizontal distance,
 * and spawns obstacles ahead. The trigger and collision handlers change the velocity when the body
 * hits pickups, obstacles or the floor. Once the body stops after launch, ShowEndScreen (or
 * ShowQuitScreen when the player quits) scores the run, updates the high score and submits it
 * through AccountsManager.
 */
using FenneFen.Shared;
using DarkRift;
using DarkRift.Client;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenneFen.Minigames.StuntGungan
{
  public class StuntGunganMasterScript : MonoBehaviour
  {
    private Rigidbody2D rb2D;
    /// <summary>
    /// Scales the first-launch force. With thrust 25 and a fill of 0.8, the launch force is 20
    /// along the arrow.
    /// </summary>
    public float thrust = 25;
    public Camera Camera;
    public GameObject arrow;
    public Animator launch;
    /// <summary>
    /// Its fillAmount, from 0 to 1, sets the strength of the first launch.
    /// </summary>
    public Image power;
    public GameObject forcePushImage;
    /// <summary>
    /// True until the first click launches the body. Once it is false, obstacle spawning and the
    /// stop check in Update run. The floor collision sets it back to true.
    /// </summary>
    private bool onFirstLaunch = true;
    /// <summary>
    /// Last time the ground-hit reaction played. At launch it is set 2 seconds ahead, so floor
    /// bounces stay quiet for about 3 seconds.
    /// </summary>
    private float lastSoundPlayedTime = 0;
    public GameObject UltimateBinksLauncher;

    public Button ForcePushUpButton;
    /// <summary>
    /// Starts at 3 in Start. Each push takes one, and each up pickup adds one.
    /// </summary>
    private int NumOfPushesUp;
    public Text NumOfPushesUpText;
    public Button ForcePushDownButton;
    private int NumOfPushesDown;
    public Text NumOfPushesDownText;
    public GameObject Ground;
    /// <summary>
    /// Where the body rests before launch. Distance is measured from this x.
    /// </summary>
    private Vector3 StartPosition;
    public Text DistanceText;
    public Shared.ScoreDisplay ScoreDisplay;
    public int DistanceTravelled;
    public int FinalDistanceScore;
    public Text[] CreditsText;
    public Text FinalScore;
    public Text BestScoreText;
    public Text HighScoreText;
    /// <summary>
    /// Instance field that starts at zero, so it compares only against scores this component has
    /// recorded.
    /// </summary>
    private int HighScore;

    public GameObject EndScreen;
    public GameObject QuitScreen;
    public GameObject GameUI;
    bool bIsEndScreenActive = false;
    bool bIsQuitScreenActive = false;

    public GameObject[] Obstacle;
    /// <summary>
    /// Horizontal distance that must pass since LastSpawn before a new spawn roll is made.
    /// </summary>
    public float DistanceBetweenSpawn;
    public Camera Cam;
    /// <summary>
    /// Stays false for 0.5 seconds after launch, so contact with the ground during the launch
    /// itself is not taken as landing.
    /// </summary>
    private bool CanDetectGround = false;

    public GameObject playAgain;
    public GameObject SettingsCog;

    SGAudioManagerScript audioManager;
    /// <summary>
    /// X position at the launch or at the last successful spawn.
    /// </summary>
    float LastSpawn;

    /// <summary>
    /// Time the push image was shown. Update hides the image 0.2 seconds later.
    /// </summary>
    float forcePushTimer;
    public GameObject heightMeter;

    void Start()
    {
      rb2D = gameObject.GetComponent<Rigidbody2D>();
      ForcePushUpButton.onClick.AddListener(() => { ButtonUp(); });
      NumOfPushesUp = 3;
      ForcePushDownButton.onClick.AddListener(() => { ButtonDown(); });
      NumOfPushesDown = 3;
      audioManager = GetComponent<SGAudioManagerScript>();

      StartPosition = transform.position;
    }

    public void ButtonUp()
    {
      if (NumOfPushesUp > 0)
      {
        // Clears the vertical velocity first, so a fast fall does not cancel the upward push.
        rb2D.velocity = new Vector2(rb2D.velocity.x, 0);
        rb2D.AddForce(transform.up * 250);
        rb2D.AddForce(transform.right * 150);
        Debug.Log("Attempted Button Up Launch");
        audioManager.PlaySound("FG_STNT_GUNGAN_FORCEPUSH_UP");
        launch.SetTrigger("Launch");
        DisplayForcePush(Vector2.up);

        NumOfPushesUp -= 1;
      }
    }

    public void ButtonDown()
    {
      if (NumOfPushesDown > 0)
      {
        rb2D.AddForce(transform.up * -150);
        rb2D.AddForce(transform.right * 75);
        Debug.Log("Attempted Button Down Launch");
        audioManager.PlaySound("FG_STNT_GUNGAN_FORCEPUSH_DWN");
        DisplayForcePush(Vector2.down);

        NumOfPushesDown -= 1;
      }
    }

    void LateUpdate()
    {
      // Starts the Falling animation once the body drops faster than 25 units per second. The
      // state check stops the trigger from being set again on every frame.
      if (rb2D.velocity.y < -25)
      {
        if (!launch.GetCurrentAnimatorStateInfo(0).IsName("Falling"))
        {
          launch.SetTrigger("Falling");
        }
      }
    }

    void Update()
    {
      if (onFirstLaunch && !EndScreen.activeSelf)
      {

        if (Input.GetMouseButtonDown(0))
        {
          // Moves the ground-hit cooldown forward so the first bounces after launch make no sound.
          lastSoundPlayedTime = Time.time + 2;

          onFirstLaunch = false;
          rb2D.AddForce(arrow.transform.right * thrust * power.fillAmount);
          UltimateBinksLauncher.SetActive(false);
          launch.SetTrigger("Launch");
          Cam.GetComponent<Animator>().SetTrigger("ChangeState");
          audioManager.PlayLaunchSound();
          audioManager.PlaySound("FG_STNT_GUNGAN_LAUNCH");
          // The method is called by name after 0.5 seconds, so its name must match
          // DeactivateFirstLaunch.
          Invoke("DeactivateFirstLaunch", 0.5f);

          LastSpawn = transform.position.x;

          Cam.transform.position = new Vector3(2.8f, 176, Cam.transform.localPosition.z);
        }
      }

      // Keeps the ground under the body's x, so the floor never runs out.
      Ground.transform.position = new Vector3(transform.position.x, Ground.transform.position.y, Ground.transform.position.z);

      // Rounded absolute x offset. A body 960 units from the start scores 960 / 9.6 = 100.
      DistanceTravelled = Mathf.RoundToInt(Mathf.Abs(transform.position.x - StartPosition.x));
      ScoreDisplay.UpdateScore((int)(DistanceTravelled / 9.6f));

      // Between heights 400 and 1200, the camera zooms and rises with the body. At y = 900, the
      // orthographic size and camera y are both 500. Outside that band, the height meter is shown
      // instead.
      if (rb2D.transform.position.y < 1200 & rb2D.transform.position.y > 400)
      {
        Cam.orthographicSize = rb2D.position.y / 1.8f;
        Cam.transform.localPosition = new Vector3(Cam.transform.localPosition.x, rb2D.position.y / 1.8f, Cam.transform.localPosition.z);
        if (heightMeter.activeSelf)
        {
          heightMeter.SetActive(false);
        }
      }
      else
      {
        heightMeter.SetActive(true);
      }

      if (!onFirstLaunch)
      {
        if (transform.position.x - LastSpawn >= DistanceBetweenSpawn)
        {
          System.Random gen = new System.Random();
          // Next(1, 101) returns 1 to 100, so 31 of the 100 values spawn an obstacle. A failed
          // roll leaves LastSpawn unchanged, so the roll repeats on every later frame until one
          // succeeds.
          if (gen.Next(1, 101) >= 70)
          {
            GameObject targetObstacle = Obstacle[gen.Next(0, Obstacle.Length)];
            // Places a copy 2000 units ahead of the body, keeping the prefab's y and z. The
            // prefab's scale is copied onto the copy.
            GameObject newObstacle = Instantiate(targetObstacle, new Vector3(rb2D.position.x + 2000, targetObstacle.transform.position.y, targetObstacle.transform.position.z), Quaternion.identity);
            newObstacle.transform.localScale = targetObstacle.transform.localScale;
            newObstacle.transform.position = new Vector3(rb2D.position.x + 2000, targetObstacle.transform.position.y, targetObstacle.transform.position.z);
            newObstacle.SetActive(true);
            LastSpawn = transform.position.x;
          }
        }
      }

      // Once the end screen is up, the push counters stop refreshing.
      if (bIsEndScreenActive == false)
      {
        NumOfPushesUpText.text = NumOfPushesUp.ToString();
        NumOfPushesDownText.text = NumOfPushesDown.ToString();
      }

      // Only an exact horizontal stop counts here. The call is queued again on every frame while
      // the condition holds, but ShowEndScreen's activeSelf check makes the later calls do
      // nothing.
      if (!onFirstLaunch && rb2D.velocity.x == 0 && rb2D.velocity.y <= 1 && bIsQuitScreenActive == false)
      {
        if (CanDetectGround == true)
        {
          Invoke("ShowEndScreen", 1);
        }
      }

      if (forcePushImage.activeSelf && forcePushTimer < Time.time - .2f)
      {
        forcePushImage.SetActive(false);
      }
    }

    void DisplayForcePush(Vector2 direction)
    {
      // Any direction other than up gets the down tilt.
      if (direction == Vector2.up)
      {
        forcePushImage.transform.eulerAngles = new Vector3(0, 0, 40);
      }
      else
      {
        forcePushImage.transform.eulerAngles = new Vector3(0, 0, -35);
      }
      forcePushImage.SetActive(true);
      forcePushTimer = Time.time;
    }

    void DeactivateFirstLaunch()
    {
      CanDetectGround = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
      if (collision.gameObject.tag == "Floor")
      {
        // Landing case. It needs a floor contact after the 0.5 second delay, with no forward and
        // no upward speed. Resetting onFirstLaunch turns off spawning and the stop check in
        // Update.
        if (!onFirstLaunch && rb2D.velocity.x <= 0f && rb2D.velocity.y <= .01 && CanDetectGround == true)
        {
          audioManager.PlaySound("FG_STNT_GUNGAN_BODYFALL_01");
          launch.SetTrigger("Dead");
          Cam.GetComponent<Animator>().SetTrigger("ChangeState");
          onFirstLaunch = true;
        }
        else if ((!onFirstLaunch && lastSoundPlayedTime < Time.time - 1))
        {
          launch.SetTrigger("Collide");
          lastSoundPlayedTime = Time.time;
          Debug.Log("sound being played");
          if (!EndScreen.activeSelf)
          {
            audioManager.PlayGroundHitSound();
          }
        }
      }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
      // Pickups and obstacles are checked in two separate chains. Pickup objects are destroyed so
      // they count once.
      if (collision.gameObject.tag == "ForcePushUpPowerUp")
      {
        NumOfPushesUp += 1;
        audioManager.PlaySound("FG_STNT_GUNGAN_POWERUP_FRCPSH");
        Destroy(collision.gameObject);
      }
      else if (collision.gameObject.tag == "ForcePushDownPowerUp")
      {
        NumOfPushesDown += 1;
        audioManager.PlaySound("FG_STNT_GUNGAN_POWERUP_FRCPSH");
        Destroy(collision.gameObject);
      }

      if (collision.gameObject.tag == "StuntGunganObstacleSpeedUp")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_DETONATORS_01");
        audioManager.PlaySound("FG_STNT_GUNGAN_LAUNCH");
        audioManager.PlayObstacleHitSound();
        collision.GetComponent<Animator>().SetTrigger("Explode");
        // The obstacles that launch the body replace the vertical velocity with 50 before adding
        // force, so a downward fall does not weaken the bounce.
        rb2D.velocity = new Vector2(rb2D.velocity.x, 50);
        rb2D.AddForce(transform.up * 250);
        rb2D.AddForce(transform.right * 125);
        launch.SetTrigger("Explode");
      }
      else if (collision.gameObject.tag == "StuntGunganObstacleSlowDown")
      {
        audioManager.PlaySound("DX_TROOPER_FG_SG_GEN_TROOPER_03_en_us");
        audioManager.PlaySound("FG_STNT_GUNGAN_CLONE_IMPACT");
        audioManager.PlayObstacleHitSound();
        collision.GetComponent<Animator>().SetTrigger("Fall");
        rb2D.AddForce(transform.up * -25);
        rb2D.AddForce(transform.right * -25);
        launch.SetTrigger("Collide");
      }
      else if (collision.gameObject.tag == "STAP")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_BTTLDROID_DESTR_01");
        audioManager.PlaySound("FG_STNT_GUNGAN_LAUNCH");
        audioManager.PlayObstacleHitSound();
        collision.GetComponent<Animator>().SetTrigger("Explode");
        rb2D.velocity = new Vector2(rb2D.velocity.x, 50);
        rb2D.AddForce(transform.up * 250);
        rb2D.AddForce(transform.right * 100);
        launch.SetTrigger("Explode");
      }
      else if (collision.gameObject.tag == "ProbeDroid")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_PROBE_DESTR_01");
        audioManager.PlaySound("FG_STNT_GUNGAN_BODYFALL_01");
        audioManager.PlayObstacleHitSound();
        collision.GetComponent<Animator>().SetTrigger("Exit");
        collision.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        collision.GetComponentInChildren<Animator>().SetTrigger("Explosion");
        rb2D.velocity = new Vector2(rb2D.velocity.x, 50);
        rb2D.AddForce(transform.up * 250);
        rb2D.AddForce(transform.right * 100);
        launch.SetTrigger("Explode");
      }
      else if (collision.gameObject.tag == "Mud")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_MUD");
        audioManager.PlaySound("FG_STNT_GUNGAN_BODYFALL_01");
        rb2D.AddForce(transform.up * -50);
        rb2D.AddForce(transform.right * -50);
        launch.SetTrigger("Collision");
      }
      else if (collision.gameObject.tag == "PooDoo")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_POODOO_01");
        audioManager.PlaySound("FG_STNT_GUNGAN_BODYFALL_01");
        collision.GetComponent<Animator>().SetTrigger("Collision");
        // Stops the body completely. That meets the stop condition in Update, so the end screen
        // follows one second later.
        rb2D.velocity = new Vector2(0, 0);
      }
      else if (collision.gameObject.tag == "BoostPad")
      {
        audioManager.PlaySound("FG_STNT_GUNGAN_REPULSOR");
        audioManager.PlaySound("FG_STNT_GUNGAN_BODYFALL_01");
        audioManager.PlayObstacleHitSound();
        collision.GetComponent<Animator>().SetTrigger("Activate");
        rb2D.velocity = new Vector2(rb2D.velocity.x, 50);
        rb2D.AddForce(transform.up * 250);
        rb2D.AddForce(transform.right * 100);
        launch.SetTrigger("Collide");
      }
    }

    public void ShowEndScreen()
    {
      // Guards against the repeated calls queued by Update, so the score is computed and submitted
      // once.
      if (!EndScreen.activeSelf)
      {
        GameUI.SetActive(false);
        OpenMenu.Activity = false;
        SettingsCog.SetActive(false);
        EndScreen.SetActive(true);
        bIsEndScreenActive = true;
        FinalDistanceScore = (int)(DistanceTravelled / 9.6f);
        FinalScore.text = FinalDistanceScore.ToString();
        BestScoreText.text = "BEST SCORE: " + FinalDistanceScore.ToString();
        foreach (Text text in CreditsText)
        {
          // Integer division, so a score of 100 shows 100 / 29 = 3 credits.
          text.text = (FinalDistanceScore / 29).ToString();
        }
        CalculateHighScore();

        // Submits the score of this run, not the high score.
        AccountsManager.SubmitScore(FinalDistanceScore, Tags.StuntGungan, "SG");

      }

    }

    public void ShowQuitScreen()
    {
      GameUI.SetActive(false);
      OpenMenu.Activity = false;
      SettingsCog.SetActive(false);
      QuitScreen.SetActive(true);
      // Setting this flag stops Update from queuing the end screen.
      bIsQuitScreenActive = true;
      // Scored and submitted as on the end screen.
      FinalDistanceScore = (int)(DistanceTravelled / 9.6f);
      FinalScore.text = FinalDistanceScore.ToString();
      BestScoreText.text = "BEST SCORE: " + FinalDistanceScore.ToString();
      foreach (Text text in CreditsText)
      {
        text.text = (FinalDistanceScore / 29).ToString();
      }

      CalculateHighScore();

      AccountsManager.SubmitScore(FinalDistanceScore, Tags.StuntGungan, "SG");
    }

    public void CalculateHighScore()
    {
      // A tie does not replace the stored high score.
      if (FinalDistanceScore > HighScore)
      {
        HighScore = FinalDistanceScore;
        HighScoreText.text = HighScore.ToString();
      }
    }

    public void RestartGame()
    {
      // Reloads the scene by name, which resets every field here. The string must match the scene
      // name in the build.
      SceneManager.LoadScene("Stunt Gungan");
    }

  }

}
