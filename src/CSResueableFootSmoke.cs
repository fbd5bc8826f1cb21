/*
 * Foot smoke effect that plays once, then after 0.5 s either destroys itself or parks in
 * CSNinja.qSmokeFoot for reuse.
 */
using UnityEngine;

public class CSResueableFootSmoke : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		PlayFootSmoke();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void PlayFootSmoke()
	{
		transform.GetComponent<PackedSprite>().DoAnim(0);
		
		Invoke("CollectFootSmoke", 0.5f);
	}
	
	void CollectFootSmoke()
	{
		// The smoke is destroyed instead of pooled when not boosting and more than 3 are already
		// queued; parked objects sit at y = 200 with their scale reset.
		if(!CSNinja.isOnBoosting
			&& CSNinja.qSmokeFoot.Count > 3)
		{
			Object.Destroy(gameObject);
			
			return;
		}

		transform.localScale = Vector3.one;
		
		transform.position = new Vector3(transform.position.x, 200.0f, transform.position.z);
		
		CSNinja.qSmokeFoot.Enqueue(gameObject);
	}
}
