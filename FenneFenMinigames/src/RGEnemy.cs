using UnityEngine;

namespace FenneFen.Minigames {
	public class RGEnemy : MonoBehaviour
	{
		public int health;
    public int collisionDamage;

		// Start is called before the first frame update
		void Start()
		{
			
		}

		// Update is called once per frame
		void Update()
		{
			
		}

    /// <summary>
    /// Any hit bringing health to zero or below destroys the enemy.
    /// </summary>
    public void DealDamage(int damage)
    {
      health -= damage;
      if (health <= 0)
        Die();
    }
    void OnTriggerEnter2D(Collider2D hit)
    {
      Debug.Log("trigger entered");
      if (hit.transform.tag == "Player")
      {
        hit.GetComponent<RGPlayer>().TakeDamage(collisionDamage);
        Debug.Log("collided with enemy");
        // Dealing its own remaining health always destroys the enemy on contact with the player.
        DealDamage(health);
      }
    }

    void Die()
    {
      Destroy(gameObject);
    }
  }
}
