/*
 * Moves the fire rightward each frame, and whenever it drops more than leftEnd behind the camera's
 * x, moves it to camera x plus rightEnd, keeping y and z.
 */
using UnityEngine;

public class CSHellFireMove : MonoBehaviour
{
    /// <summary>
    /// 火焰的移动速度
    /// </summary>
    public float mySpeed;
    public float leftEnd;
    public float rightEnd;
    Transform myTrans;
    Transform camTrans;

	// Use this for initialization
	void Start ()
    {
        myTrans = transform;
        camTrans = Camera.mainCamera.transform;
	}
	
	// Update is called once per frame
	void Update ()
    {
        myTrans.position += CSNinja.adjustDeltaTime * Vector3.right * mySpeed;

        if (myTrans.position.x < camTrans.position.x + leftEnd)
        {
            myTrans.position = new Vector3(camTrans.position.x + rightEnd, myTrans.position.y, myTrans.position.z);
        }
	}
}
