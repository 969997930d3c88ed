using UnityEngine;

namespace FenneFen.Minigames.StuntGungan
{
  public class StuntGunganPowerupScript : MonoBehaviour
  {

    public PowerUpType powerUpType;

    /// <summary>
    /// Neither value is read by any script. Pickups are matched by tag in
    /// StuntGunganMasterScript.
    /// </summary>
    public enum PowerUpType
    {
      ForcePushUpPlus1,
      ForcePushDownPlus1
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
  }
}
