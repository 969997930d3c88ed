using UnityEngine;

namespace FenneFen.Minigames {
	public class RGProjectile : MonoBehaviour
	{
		public int speed;
    public int damage;

		// Start is called before the first frame update
		void Start()
		{
			// Velocity is set once; speed is in units per second to the right.
			GetComponent<Rigidbody2D>().velocity = Vector2.right * speed;
		}

		// Update is called once per frame
		void Update()
		{
			// Destroys the parent, so the projectile must always be placed under a parent object.
			if (transform.position.x > 2000)
				Destroy(gameObject.transform.parent.gameObject);
		}

    void OnTriggerEnter2D(Collider2D hit)
    {
      // Checks the parent's tag, but the RGEnemy component must sit on the collider object itself.
      if (hit.transform.parent.tag == "Enemy")
      {
        hit.GetComponent<RGEnemy>().DealDamage(damage);
				Destroy(gameObject);
      }
    }
	}
}
