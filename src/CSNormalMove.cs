/*
 * Scrolls an object right during play at a speed set by the move rates, and destroys it once it
 * trails the camera by over 300 units or the game is waiting.
 */
using UnityEngine;

public class CSNormalMove : MonoBehaviour {

	private Transform myTrans;
	// Use this for initialization
	void Start () 
	{
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (PublicHolder.Instance.GlobalData == null) {
			return;
		}
		
		// When flBaseMoveRate times flmoveRate exceeds 100, the speed turns negative and the
		// object moves left.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			//移动
			myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100 - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
		}
		
		//移动出范围，则摧毁
		if (Camera.mainCamera.transform.position.x - myTrans.position.x > 300 || PublicHolder.Instance.GlobalData.theGameState == GameState.Waiting) {
			Destroy(gameObject);
		}
	}
}
