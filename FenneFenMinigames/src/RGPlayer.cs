using UnityEngine;
using UnityEngine.UI;

namespace FenneFen.Minigames {
	public class RGPlayer : MonoBehaviour
	{
		public int health;
		public Slider slider;

		// Start is called before the first frame update
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
		}

    /// <summary>
    /// Health may go below zero; the slider just mirrors the value.
    /// </summary>
    public void TakeDamage(int damage)
    {
      health -= damage;
      slider.value = health;
      Debug.Log(health);
    }
  }
}
