/*
 * Moves this object each frame by moveDir times factor in local X and Y, optionally after a delay.
 * It destroys any enemy dart it touches and removes itself two seconds after Start.
 */
using UnityEngine;

public class CSSpecialWeapon : MonoBehaviour {

	public Vector3 moveDir;
	public float factor = 15;
    public bool isSpecial = false;
    public float flTimeToMove;
    public bool isDestroyWhenCollide = false;

    private Transform myTrans;
	// Use this for initialization
	void Start () {
        myTrans = transform;
        Destroy(gameObject, 2);
	}
	
	// Update is called once per frame
	void Update () {
        if (isSpecial)
        {
            // With isSpecial set, the object stays still until flTimeToMove adjusted seconds have
            // passed.
            flTimeToMove -= CSNinja.adjustDeltaTime;
            if (flTimeToMove < 0)
                isSpecial = false;
        }
        else
        {
            // The step is applied per frame and is not scaled by delta time.
            myTrans.localPosition = new Vector3(myTrans.localPosition.x + moveDir.x * factor,
                               myTrans.localPosition.y + moveDir.y * factor, myTrans.localPosition.z);
        }
	}

	void OnTriggerEnter(Collider colider)
	{
		if ( colider.tag == "enemy_dart")
		{
            Destroy(colider.gameObject);
            // The object survives hits unless isDestroyWhenCollide is set.
            if (isDestroyWhenCollide)
                Destroy(gameObject);
		}
	}
}
