/*
 * On any collision, pushes every rigidbody whose collider lies within radius of the bomb outward
 * with an explosion force of power, then destroys the bomb itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bomb : MonoBehaviour 
{
	List<string> destroySelfTags;
	
	public float radius = 5.0f;
    public float power = 10.0f;
	// Use this for initialization
	void Start () 
	{
		destroySelfTags = new List<string>();
		destroySelfTags.Add("MachinePart");
		destroySelfTags.Add("boundary");
		destroySelfTags.Add("death_zone");
		destroySelfTags.Add("Ground");
	}
	
	void OnCollisionEnter(Collision other) 
	{
		Vector3 explosionPos = transform.position;
		// The same radius is passed to AddExplosionForce, so the push weakens with distance and
		// reaches nothing past the sphere's edge.
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider hit in colliders) 
		{
			if (hit != null && hit.rigidbody != null)
			{
				// An upward modifier of 0 pushes each body straight along the line from the bomb's
				// position.
				hit.rigidbody.AddExplosionForce(power, explosionPos, radius, 0);
			}
		}
		
		Destroy(gameObject);
	}
}
