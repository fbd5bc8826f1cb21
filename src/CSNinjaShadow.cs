/*
 * Drives an afterimage of the ninja: ShadowToPlace snaps it onto Target, plays the rush animation
 * with the sword frame of the ninja in use and, after flToaValueTime seconds, fades it in to alpha
 * aValue. While following during play, Update eases x toward Target and copies y and rotation.
 * ShadowReadyToHide fades it out after 1 - flToaValueTime seconds, and ShadowNotFollow then
 * cancels pending invokes, parks and deactivates it.
 */
using UnityEngine;

public class CSNinjaShadow : MonoBehaviour {

	public Transform Target;
	public SmoothMoves.BoneAnimation ShadowAnim;

	public int offsetX;

	public float aValue;
	public float flToaValueTime;

	public bool isFollowTarget;

	public PackedSprite PSWeapon;


	private Vector3 SavePos;
	void Start () 
	{
		PSWeapon.transform.parent = ShadowAnim.GetBoneTransform("sword");
		PSWeapon.transform.localPosition = new Vector3 (-6 , -18 , 0);
		PSWeapon.transform.localEulerAngles = new Vector3 (0, 0, 350);
	}
	
	void Update () 
	{
		if (PublicHolder.Instance.GlobalData == null) {
			return;
		}

		if(isFollowTarget && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			SavePos = transform.position;
			// Lerp moves a share of the gap each frame: with adjustDeltaTime 0.02 the factor is
			// 0.2, so from x 0 toward a goal of 100 the shadow lands on 20.
			SavePos.x = Mathf.Lerp(transform.position.x , Target.position.x+offsetX , CSNinja.adjustDeltaTime*10);
			SavePos.y = Target.position.y;
			transform.position = SavePos;

			transform.localEulerAngles = Target.localEulerAngles;
		}
	}

	public void ShadowToPlace()
	{
		ShadowAnim.animation.Play("rush");
		PSWeapon.DoAnim((int)(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName));
		transform.localEulerAngles = Target.localEulerAngles;
		transform.position = Target.position;
		isFollowTarget = true;
		Invoke("ShadowShow",flToaValueTime);
	}

	void ShadowShow()
	{
		iTween.ColorTo(gameObject , iTween.Hash("a" , aValue , "time" , 0.2f));
	}

	public void ShadowReadyToHide()
	{
		Invoke("ShadowHide",1 - flToaValueTime);
	}

	void ShadowHide()
	{
		iTween.ColorTo(gameObject , iTween.Hash("a" , 0, "time" , 0.3f  , "oncomplete" , "ShadowNotFollow" , "oncompletetarget" , gameObject));
	}

	public void ShadowNotFollow()
	{
		CancelInvoke();

		isFollowTarget = false;
		transform.position = new Vector3(-100, 200 , transform.position.z);
		gameObject.SetActive(false);
	}

}
