/*
 * Drives a friend ninja that runs across the screen during play as a score marker. ShowOnScreen
 * places it 300 units right of the camera and picks an animation. Update then moves it left each
 * frame, drops and spins it past TrFallPoint, and parks it once it is 300 units left of the camera
 * or the game is over. Parking through WaitForNextShow also writes the player's iFriendIndex,
 * which selects the friend to show next.
 */
using UnityEngine;
using SmoothMoves;
public class CSNinjaCustomer : MonoBehaviour {
	
    Transform myTrans;
	
	public BoneAnimation Anim_Customer;
	
	public bool isShowOnScreen;
	
	public Transform TrFallPoint;
	
	
	
	public PackedSprite PSWeapon;
	
	public SpriteText STName;
	
	
	public Transform TrNinja;
	
	public Transform TrHeadLogo;
	
	/// <summary>
	/// The weapon sprite is moved onto the animation's "sword" bone so it follows the swing.
	/// </summary>
	void Start()
	{
		myTrans = transform;
		
		PSWeapon.transform.parent = Anim_Customer.GetBoneTransform("sword");
		PSWeapon.transform.localPosition = new Vector3(-6f, -18f, 0f);
		
		PSWeapon.transform.localEulerAngles = new Vector3(0f, 0f, 350f);
		
	}
	
	void Update()
	{
		if(PublicHolder.Instance.GlobalData == null)
			return;
		
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
	
			// A parked ninja sits at y 200, so this check keeps it still until ShowOnScreen places
			// it at y -32.
			if(myTrans.position.y < 100)
			{
				// Moves left at 50 units per adjusted second, then falls at 150 times flmoveRate
				// and spins 100 degrees per second once past the fall point.
				myTrans.position -= new Vector3(CSNinja.adjustDeltaTime*50, 0,0);
				
				//move down
				if(myTrans.position.x < TrFallPoint.position.x)
				{
					myTrans.position -= new Vector3(0,CSNinja.adjustDeltaTime*150*PublicHolder.Instance.GlobalData.flmoveRate,0);
					
					myTrans.localEulerAngles += new Vector3(0, 0, CSNinja.adjustDeltaTime*100);
				}
				
				//dismiss , wait for next baifa//
				if(myTrans.position.x < Camera.mainCamera.transform.position.x - 300)
				{
					WaitForNextShow();
				}
					
					
			}
		}
		// Update stops after this, because WaitForNextShow deactivates the object; the activeSelf
		// guard there also ignores repeat calls.
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.GameOver)
		{
			WaitForNextShow();
		}
	}
	
	int iShowIndex;
	
	public void ShowOnScreen(int _idx)
	{
		
		try
		{
			
		// The index is stored before the range check, so an out-of-range call still leaves it in
		// iShowIndex.
		iShowIndex = _idx;
		
		if(_idx<0 || _idx>=PublicHolder.Instance.GlobalData.ListAllCharacter.Count)
			return;
		
		if(!gameObject.activeInHierarchy)
			gameObject.SetActive(true);
		
		TrHeadLogo.localScale = Vector3.one * 0.35f ;
		transform.localEulerAngles = Vector3.zero;
		
		   transform.parent = TrNinja.GetComponent<CSNinja>().TrLinesContainer;
	
		transform.position = new Vector3(Camera.mainCamera.transform.position.x + 300, -32, 0);
		
		
		// Random.Range with ints excludes the upper bound, so this is 0 or 1 with even odds:
		// escape, or a run animation chosen by character.
		int _baifaAtKind = UnityEngine.Random.Range(0, 2);
		
		CSGlobalData.CharacterProperty _character = PublicHolder.Instance.GlobalData.ListAllCharacter[_idx];
		if(_baifaAtKind == 0)
		{
			Anim_Customer.animation.Play("escape");
		}
		else
		{
			if(_character.ninja == NinjaName.XiaoShimei)
			{
				Anim_Customer.animation.Play("run-girl");
			}
			else
			{
				Anim_Customer.animation.Play("run");
			}
			
		}
		
		isShowOnScreen = true;
		
		
		
		// The friend's profile picture is shown only on this channel for SnType 1 or 2, and only
		// after its icon has loaded with a texture. Other SnTypes set iShowIndex to -1 and hide
		// the logo.
		if(PublishChannelHandler.Singleton!=null && PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
		{
			
			if(_character.SnType == 1 || _character.SnType == 2)
			{
				
				if(PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_character.SnID))
				{
					if(PublishChannelHandler.Singleton.InGameFriends[_character.SnID].IsGetIcon)
					{
						if(PublishChannelHandler.Singleton.InGameFriends[_character.SnID].ProfileTex != null)
						{
							 TrHeadLogo.GetComponent<Renderer>().enabled = true;
							TrHeadLogo.GetComponent<Renderer>().material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[_character.SnID].ProfileTex;
							
						}
						else
						{
							TrHeadLogo.GetComponent<Renderer>().enabled = false;
							
						}
					}
					else
					{
						TrHeadLogo.GetComponent<Renderer>().enabled = false;
						
					}
						
				}
				
			}
			else
			{
				iShowIndex = -1;
				TrHeadLogo.localScale = Vector3.zero;
				TrHeadLogo.GetComponent<Renderer>().enabled = false;
				
			}
		}
		else
		{
			TrHeadLogo.localScale = Vector3.zero;
			 TrHeadLogo.GetComponent<Renderer>().enabled = false;
		}
		}
		catch(System.Exception ex)
		{
			print(" exception: on friend ninja show on screen " + ex.Message);
		}
		
	}
	
	public void DismissOnScreen()
	{
		// Plays the death animation and clears the flag, but leaves the object active and in
		// place.
		Anim_Customer.animation.Play("die1");
		isShowOnScreen = false;
	}
	
	public void WaitForNextShow()
	{
		// The activeSelf check makes repeat calls do nothing, because the first call deactivates
		// the object.
		if(gameObject.activeSelf)
		{
			TrHeadLogo.GetComponent<Renderer>().enabled = false;
			TrHeadLogo.localScale = Vector3.zero;
			
			Anim_Customer.animation.Stop();
	
			isShowOnScreen = false;
			// Parks the object under the camera's parent at y 200, which is outside Update's y <
			// 100 movement check.
			transform.parent = Camera.mainCamera.transform.parent;
			transform.position = new Vector3(0, 200, 0);
			
			STName.Text = string.Empty;

	
			gameObject.SetActive(false);
			
			//check if there should be a new friend record
			
			bool _IsNeedShow = false;
			// Every friend whose weekly high score beats the current total overwrites the index,
			// so the last match wins. For example, with scores 500, 300 and 800 and a total of
			// 400, the index goes to 0 and then to 2. With no match it is set to -1.
			for(int i=0;i<PublicHolder.Instance.GlobalData.ListAllCharacter.Count;i++)
			{
				if(CSNinja.singleNinja.Score_Total < PublicHolder.Instance.GlobalData.ListAllCharacter[i].thisWeekHighScore)
				{
					CSNinja.singleNinja.iFriendIndex = i;					
					
					_IsNeedShow = true;
					
				}
			}
			//if not any friend ninja should be shown on screen, we just set negitive number so that it won't show on screen
			if(!_IsNeedShow)
			{
				CSNinja.singleNinja.iFriendIndex = -1;

			}
			
			
			print(" wait for next show " +isShowOnScreen);
			
			
		}
		
	}
	
	void DestroySelf()
	{
		
	}
	
	void RemoveFromList()
	{
		
	}
}
