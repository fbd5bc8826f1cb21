/*
 * Shows a camera-attached notice and acts on click by hint index: 0, 1 and 3 clear local settings
 * and start login again, 2 returns to the menu, and others only close it.
 */
using UnityEngine;

public class CSForceQuit : MonoBehaviour {
	
	public Vector3 vPosOnCamera;
	public SpriteText STForceHint;
	public string[] StrForceHint;
	public int iForceHint;
	public int ErrorCode;

	void Start () {
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = vPosOnCamera;
		if(ErrorCode != -100){
			// Clamping keeps the index inside the array, e.g. 7 with three strings shows the
			// third; an ErrorCode of -100 omits the code.
			STForceHint.Text = StrForceHint[Mathf.Clamp(iForceHint,0, StrForceHint.Length - 1)] + "( Error:" + ErrorCode + ")";
		}else{
			STForceHint.Text = StrForceHint[Mathf.Clamp(iForceHint,0, StrForceHint.Length - 1)];
		}
		
	}

	void ClickForceQuit () {
		// Uses the raw iForceHint, not the clamped one from Start.
		switch (iForceHint) {
		case 0:
		case 1:
		case 3:
			PublishChannelHandler.Singleton.ClearLocalSettings();
			CSNinja.singleNinja.DoYixinLogin();
			break;
		case 2:
			 CSBtnManager.singleBtnManager.ClickEndSceneToMenu ();
			break;
		default:   
			break;
		}
		Destroy(gameObject);
	}
}
