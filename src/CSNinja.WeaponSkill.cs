/*
 * Runs the ninja's sword-skill sequence and the effects around it: the cloud, foot smoke, Phenix
 * fire, the screen-clearing wave, invisibility fading, converting kills into score and coins,
 * tutorial hint steps and treasure pop-ups. CheckIfTiggerSkill gates a skill on
 * GlobalData.isSkillReady and the ninja's state flags, then calls WeaponAttack. WeaponAttack drops
 * Time.timeScale to 0.1 and schedules PlaySkillName, SetTimeNonScale, SkillTrigger and
 * SetNoTransBlackNotSeen through Invoke. Invoke delays count scaled time, so these steps run in a
 * fixed order. Most branches read the shared PublicHolder.Instance.GlobalData (equipped ninja,
 * sword, dragon, weapon index, game mode), and several steps chain through named Invoke or iTween
 * callbacks, so renaming a method breaks its caller silently.
 */
using UnityEngine;
using SmoothMoves;

public partial class CSNinja : MonoBehaviour 
{
	#region About Dragon Rush Open
	/// <summary>
	/// Copies the dragon handler's score bonus and fly distance into this ninja's fields, then
	/// starts the Phenix fire if that dragon is equipped.
	/// </summary>
	public void CheckDragonOpenRush()
	{
		var dragonRush = PublicHolder.Instance.GlobalData.dragonHandler;
		fDragonScoreAdd = dragonRush.DragonScoreAdd;
		fDragonFlyDistance = dragonRush.FlyDistance;
		PhenixFireTrigger();
	}
	
	/// <summary>
	/// Acts only when the equipped dragon is Phenix: it raises isGetFire and adds the Fire get and
	/// skill amounts before CheckFire(false, true), so the fire starts with a rush.
	/// </summary>
	private void PhenixFireTrigger()
	{
		if(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Phenix)
		{
			isGetFire = true;
			AddGetAmount(DictionarySkillTime.Fire);
			AddSkillAmount(DictionarySkillTime.Fire);
			CheckFire(false, true);
		}
	}
	
	/// <summary>
	/// Ends the Phenix fire buff. SkillTime is set to 1 on its CSSkillFireBuff before Destroy,
	/// which Unity performs at the end of the frame.
	/// </summary>
	public void CheckIfPhenixFireExit()
	{
		if(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Phenix && FireBuff != null)
		{
			FireBuff.GetComponent<CSSkillFireBuff>().SkillTime = 1f;
			Destroy(FireBuff);
		}
	}
	#endregion

	#region cloud

	/// <summary>
	/// Shows the cloud with a loop anim
	/// </summary>
	public void ShowCloud()
	{
		// Cancelling both pending steps first means a repeated call restarts the chain: appear
		// effect now, PlayMonkeyCloud after 0.15 s, then MonkeyCloudMove 0.3 s after that.
		CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
		CancelInvoke("PlayMonkeyCloud");
		CancelInvoke("MonkeyCloudMove");
		GameObject cloudAppear = (GameObject)Instantiate(ObjCloudAppear, myTrans.position, Quaternion.identity);
		// Parented to the ninja so the puff follows it, offset 30 units down and 30 toward the
		// camera in local space.
		cloudAppear.transform.parent = myTrans;
		cloudAppear.transform.localPosition = new Vector3(0f, -30f, -30f);
		PlayNinjaHeadAnim(1, 200f);
		Invoke("PlayMonkeyCloud", 0.15f);
	}
	
	private void PlayMonkeyCloud()
	{
		TrMonkeyCloud.localScale = Vector3.one;
		TrMonkeyCloud.animation.Play("Anim_monkeyCloudShow");
		// The trail is created once and reused while theCloudTrail is alive. HideCloud destroys it
		// and clears the way for a new one.
		if(theCloudTrail == null)
		{
			theCloudTrail = (GameObject)Instantiate(ObjCloudTrail, myTrans.position, Quaternion.identity);
			theCloudTrail.transform.parent = TrMonkeyCloud;
			theCloudTrail.transform.localPosition = new Vector3(-30f, -20f, -30f);
		}
		Invoke("MonkeyCloudMove", 0.3f);
	}
	
	private void MonkeyCloudMove()
	{
		TrMonkeyCloud.animation.Play("Anim_monkeyCloudPlay");
	}

	/// <summary>
	/// Cancels any cloud steps still pending, so a half-shown cloud cannot reappear after hiding.
	/// The puff and sound play only if a trail existed, and scaling to zero hides the cloud without
	/// deactivating it.
	/// </summary>
	public void HideCloud()
	{
		if(ObjPressRight.activeInHierarchy)
			ObjPressRight.GetComponent<PackedSprite>().DoAnim(0);
		CancelInvoke("PlayMonkeyCloud");
		CancelInvoke("MonkeyCloudMove");
		PlayNinjaHeadAnim(0, 0.5f);
		if(theCloudTrail != null)
		{
			Destroy(theCloudTrail);
			Instantiate(ObjCloudAppear, myTrans.position + new Vector3(0f, -20f, -30f), Quaternion.identity);
			CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
		}
		TrMonkeyCloud.localScale = Vector3.zero;
	}
	#endregion

	#region check ischangingBG and open_rush to control ninja
	/// <summary>
	/// Checks the state of the open_rush and if is ischangingbg and ifischanging,dying.
	/// </summary>
	public void CheckIfTiggerSkill()
	{
		// In tutorial mode without free movement, the skill goes ahead only when the current
		// finger step is 3. That step first advances the tutorial and then falls through to the
		// normal readiness check.
		if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
		{
            if(iFingerTag != 3)
            {
                return;
            }
            ContinueTutorial();
		}
		
		// All five conditions must hold. Clearing isSkillReady afterwards means one readiness
		// charge gives exactly one attack.
		if(PublicHolder.Instance.GlobalData.isSkillReady && !isOpenRush && !isChangingBG 
            && !isOnBoosting && !isDying)
		{//if current Game setting gameMode is rush or ischanging the bg
			HidePressHint();
			WeaponAttack();
			PublicHolder.Instance.GlobalData.isSkillReady = false;
			PSHintInHand.animation.Stop();
			PSHintInHand.transform.localScale = Vector3.zero;
			csSkillUp.SetBladeToNor(false);
		}
	}
	#endregion

	#region Footsmoke
	/// <summary>
	/// Throttled spawning: foot smoke appears only after the ninja has moved at least 20 units in x
	/// since the last spawn, while jump smoke always passes. Example: with prePosX 100, x 115
	/// spawns nothing and x 121 spawns and sets prePosX to 121. The global isNinjaFootSmoke flag
	/// suppresses all smoke.
	/// </summary>
	private void SmokeShow(GameObject initSmoke, Quaternion rot, float y)
	{
		if(myTrans.position.x - prePosX >= 20f || initSmoke.name.Equals("p_smokejump"))
		{
			if(!PublicHolder.Instance.GlobalData.isNinjaFootSmoke)
			{
				GameObject smoke = null;
				// Only the foot-smoke prefab draws from the qSmokeFoot pool. Other prefabs, or an
				// empty pool, instantiate a new object. A null pooled entry returns early without
				// updating prePosX.
				if(initSmoke.name.Equals("p_smokefoot") && qSmokeFoot.Count > 0)
				{
					smoke = qSmokeFoot.Dequeue();//if the queue contains items,use one,else new obj
					if(smoke != null) 
						smoke.GetComponent<CSResueableFootSmoke>().PlayFootSmoke();
				}
				else
				{
					smoke = Instantiate(initSmoke) as GameObject;
				}
				if(smoke == null)
					return;
				smoke.transform.position = new Vector3(myTrans.position.x, y, 10f);
				smoke.transform.eulerAngles = rot.eulerAngles;
				// While boosting, the smoke is doubled in size and its y ignores the parameter. It
				// becomes -40 when the ninja's y exactly equals flUpYvalue, otherwise -70.
				if(isOnBoosting)
				{
					smoke.transform.localScale = Vector3.one * 2;
					if(myTrans.position.y == flUpYvalue)
					{
						smoke.transform.position = new Vector3(smoke.transform.position.x, -40f, 10f);
					}
					else
					{
						smoke.transform.position = new Vector3(smoke.transform.position.x, -70f, 10f);
					}
				}
				prePosX = myTrans.position.x;
			}
		}
	}
	#endregion

	/// <summary>
	/// Shows the translucent black overlay at alpha 0.6, taking its depth from theBlack_noTrans.
	/// BlackToNormal later moves it back to z -50 and deactivates it.
	/// </summary>
	private void SkyToBlack()
	{//change the sky to deep black color
		theBlack.SetActive(true);
		theBlack.transform.localPosition = new Vector3(theBlack.transform.localPosition.x, theBlack.transform.localPosition.y,
		                                              theBlack_noTrans.transform.localPosition.z);
		theBlack.renderer.material.color = new Color(0f, 0f, 0f, 0.6f);
	}

	/// <summary>
	/// Weapons the attack.must behavior for the both modle's shot
	/// </summary>
	public void WeaponAttack()
	{
		SwordName swordNameDisplay = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;

		// The && binds tighter than ||. The circle turns grey unless weapon index 0 is used with
		// the Default or JinLingJian sword.
		if((int)swordNameDisplay != (int)SwordName.Default && (int)swordNameDisplay != (int)SwordName.JinLingJian || PublicHolder.Instance.GlobalData.iWeaponIndex != 0){
			CircleChangeToGrey();	
		}		
		NinjaUnattck(1f);
		// YiLeiJian uses the translucent overlay, which is faded later by iTween. Every other
		// sword toggles the opaque theBlack_noTrans renderer. SetNoTransBlackNotSeen undoes
		// whichever was chosen, using the same equipped-sword test.
		if(swordNameDisplay == SwordName.YiLeiJian)
		{
			SkyToBlack();
		}
		else
		{
			theBlack_noTrans.renderer.enabled = true;
		}
		// Invoke delays below count scaled time. SetTimeNonScale's 0.14 therefore takes about 1.4
		// real seconds at 0.1, and the remaining 0.46 of the 0.6 delays then passes at normal
		// speed.
		Time.timeScale = 0.1f;
		CSAudioControl.singleAudio.PlayAu_SkillTrigger();
		NinjaAnim.CrossFade("attack2");
		// Only the Baifa ninja gets the extra in-skill attack, scheduled 0.5 scaled seconds in,
		// before time scale is restored.
		if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
			Invoke("ChangeToInSkillBaifa", 0.5f);
		
		// Weapon index 1 to 3 overrides the displayed name with a fixed sword. Any other index
		// shows the equipped one. Example: index 2 shows LongHaoBi even with the Default sword
		// equipped.
		int name = 0;
		switch(PublicHolder.Instance.GlobalData.iWeaponIndex)
		{
		case 1:
			name = (int)SwordName.GuangJian;
			break;
		case 2:
			name = (int)SwordName.LongHaoBi;
			break;
		case 3:
			name = (int)SwordName.MoYanDao;
			break;
		default:
			name = (int)swordNameDisplay;
			break;
		}
		// The skill-name object is created once and reused. SetNoTransBlackNotSeen hides it by
		// scaling it to zero.
		if(theSkillName == null)
		{
			theSkillName = (GameObject)Instantiate(ObjSkillName);
		}
		TrAnim_SkillName = theSkillName.transform.FindChild("SkillNameAnim");
		TrAnim_SkillName.GetComponent<CSSkillNameControl>().ShowSkillName(name);
		TrAnim_SkillOutlook.animation.Play("Anim_SkillOutLook");
		// Animation speed is multiplied by the time scale, so at 15 it advances at 1.5 times
		// real-time speed while timeScale is 0.1.
		TrAnim_SkillOutlook.animation["Anim_SkillOutLook"].speed = 15f;
		Invoke("SetTimeNonScale", 0.14f);
		// This flag makes CheckIfBaifaInSkill report true for Baifa, which changes kill scoring in
		// EnemyTurnToEnergy.
		PublicHolder.Instance.GlobalData.isPauseCollectSkill = true;
		// These four equipped swords fire their effect at once. All others wait 0.6 scaled
		// seconds, landing after time scale is restored.
		if(swordNameDisplay == SwordName.HeiFengJian || swordNameDisplay == SwordName.GuangJian ||
			swordNameDisplay == SwordName.IPHONE20 || swordNameDisplay == SwordName.MoYanDao)
		{
			SkillTrigger();
		}
		else
		{
			Invoke("SkillTrigger", 0.6f);
		}
		Invoke("SetNoTransBlackNotSeen", 0.6f);
		Invoke("PlaySkillName", 0.05f);
	}

	#region baifa call the anim or attack
	/// <summary>
	/// Changes to in skill baifa.
	/// </summary>
	public void ChangeToInSkillBaifa()
	{
		// Replaces any existing Baifa attack object with a fresh one wired to this ninja's
		// animation, then switches outlook and clears the screen.
		if(TheBaiFaAttack!=null)
		{
			Destroy(TheBaiFaAttack);
		}
		TheBaiFaAttack = (GameObject)Instantiate(ObjBaiFaAttack);
		TheBaiFaAttack.GetComponent<CSBaiFaAttack>().NinjaAnim = NinjaAnim;
		ChangeOutlookToInSkillBaifa();
		ClearScreen();
	}

	/// <summary>
	/// Checks the baifa on menu.
	/// </summary>
	public void CheckBaifaOnMenu()
	{
		// Same replacement as ChangeToInSkillBaifa, without the outlook change or screen clear.
		if(TheBaiFaAttack != null)
			Destroy(TheBaiFaAttack);
		TheBaiFaAttack = (GameObject)Instantiate(ObjBaiFaAttack);
		TheBaiFaAttack.GetComponent<CSBaiFaAttack>().NinjaAnim = NinjaAnim;
	}
	#endregion

	#region three things after trigger

	/// <summary>
	/// Plaies the name of the skill with the name animation while sytop the yellow all animation,handle the animation and sound
	/// </summary>
	private void PlaySkillName()
	{
		// Plays the name animation at 10 times speed, 0.05 scaled seconds after the attack starts.
		CSAudioControl.singleAudio.PlayAu_SkillShowSkillName();
		TrAnim_SkillName.animation.Play();
		TrAnim_SkillName.animation["Anim_SkillName"].speed = 10f;
	}

	/// <summary>
	/// Plaies the word sound.
	/// </summary>
	/// <param name="time">Time.</param>
	private void PlayWordSound(float time)
	{
		Invoke("PlaySound", time);
	}

	/// <summary>
	/// Plaies the sound.
	/// </summary>
	private void PlaySound()
	{
	}

	/// <summary>
	/// Sets the no transparency black not seen.
	/// </summary>
	private void SetNoTransBlackNotSeen()
	{
		if(PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.YiLeiJian)
		{
			BlackFladeOut();
		}
		else
		{
			theBlack_noTrans.renderer.enabled = false;
		}
		TrAnim_SkillName.localScale = Vector3.zero;
	}

	#region for the black transparency
	/// <summary>
	/// This is for black transparency 
	/// </summary>
	private void BlackFladeOut()
	{
		// Fades the overlay alpha to 0 over 2 seconds, then calls BlackToNormal on this object by
		// name.
		iTween.ColorTo(theBlack ,iTween.Hash("a", 0, "time", 2f, 
		                                     "oncomplete", "BlackToNormal", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// // re init the position,and hide it
	/// </summary>
	private void BlackToNormal()
	{
		// re init the position,and hide it
		theBlack.transform.localPosition = new Vector3(theBlack.transform.localPosition.x, theBlack.transform.localPosition.y, -50f);
        theBlack.SetActive(false);
	}
	#endregion

	/// <summary>
	/// the Skill Trigger
	/// </summary>
	private void SkillTrigger()
	{
		// With weapon index 0 the equipped sword chooses the effect. Otherwise the index decides:
		// 1 and 2 add their skill amounts, and any other index runs CheckFireRain without adding
		// an amount.
		isSkillTrigger = true;
		SwordName swordName = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
		
		if(PublicHolder.Instance.GlobalData.iWeaponIndex == 0)
		{
			switch (swordName)
			{
			case SwordName.Default:
				AddSkillAmount(DictionarySkillTime.WuMingDao);
				CheckZhenYuanLv();
			break;
			
			case SwordName.JinLingJian:
				CheckAutoCoinLv(true);
			break;
				
			case SwordName.LieYanDao:
				isGetFire = false;
				AddSkillAmount(DictionarySkillTime.LieYanDao);
				CheckFire(true, false);
			break;
		
			case SwordName.YiLeiJian:
				// Both thunder-related flags are cleared before the shield check for YiLeiJian.
				isGetThunder = false;
				isiPhone20 = false;
				AddSkillAmount(DictionarySkillTime.YiLeiJian);
				CheckProtectShieldLv(true, false, false);
			break;
		
			case SwordName.GuangJian:
				AddSkillAmount(DictionarySkillTime.GuangJian);
				CheckThunderLv();
			break;
		
			case SwordName.LongHaoBi:
				AddSkillAmount(DictionarySkillTime.LongHaoBi);
				CheckDragonLv();
			break;
		
			case SwordName.HeiFengJian:
				CheckBoostLevel(true);
			break;
		
			case SwordName.FanZunJian:
				AddSkillAmount(DictionarySkillTime.FanZunJian);
				CheckTianLunLv();
			break;
			
			case SwordName.MoYanDao:
				AddSkillAmount(DictionarySkillTime.MoYanDao);
				CheckFireRain();
			break;
		
			case SwordName.ShenLongJian:
				CheckGoldDragonLv();
			break;
			case SwordName.IPHONE20:
				isGetThunder = false;
				AddSkillAmount(DictionarySkillTime.Iphone20);
				CheckThunderLv();
			break;
			}
		}
		else
		{
			switch(PublicHolder.Instance.GlobalData.iWeaponIndex)
			{
			case 1:
				AddSkillAmount(DictionarySkillTime.GuangJian);//光剑
				CheckThunderLv();
				break;
			case 2:
				AddSkillAmount(DictionarySkillTime.LongHaoBi);//龙浩笔
				CheckDragonLv();
				break;
			default:
				CheckFireRain();//魔炎刀
				break;
			}
		}
	}

	/// <summary>
	/// Sets the normal time for animation.
	/// </summary>
	private void SetTimeNonScale()
	{
		// Undoes the slow motion WeaponAttack started and returns attack2 to normal speed.
		NinjaAnim["attack2"].speed = 1f;
		Time.timeScale = 1f;
	}
	#endregion

	#region three animation for the ninja'run
	/// <summary>
	/// Finishes a flip to the 180 side: it counts a rolling-time mission step, stops rotating,
	/// moves the trail behind along z and resumes the run or rush animation.
	/// </summary>
	private void NinjaRunTo180()
	{//when the isrotate back to 180ro
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.RollingTime, 1);
		isRotate = false;
		myTrans.localEulerAngles = new Vector3(180f, 0f, 0f);
		TrailRender.localPosition = new Vector3(0f, 0f, -2f);
		ChangeHeadZDeath(false);
		if(!isOnBoosting)
		{
			PlayRunAnim();
		}
		else
		{
			NinjaAnim.animation.Play("rush");
		}
	}

	/// <summary>
	/// Finishes a flip to the 0 side. Unlike the 180 side, it also resets jumpCount and isDown.
	/// </summary>
	private void NinjaRunTo0()
	{//when the isrotate back to 0
		PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.RollingTime, 1);
		isRotate = false;
		jumpCount.Value = 0;
		isDown = false;
		myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
		TrailRender.localPosition = new Vector3(0f, 0f, 2f);
		ChangeHeadZDeath(true);
		if(!isOnBoosting)
		{
			PlayRunAnim();
		}
		else
		{
			NinjaAnim.animation.Play("rush");
		}
	}
	#endregion

	#region clear screen

	/// <summary>
	/// Clears the screen.
	/// </summary>
	public void ClearScreen()
	{
		// Grants 0.5 s of unattackability and spawns the wave as a child of the main camera at
		// local z 200, so it moves with the view. It receives the ninja transform.
		NinjaUnattck(0.5f);
		CSAudioControl.singleAudio.PlayAu_ClearScreen();
		GameObject getClearScreen = (GameObject)Instantiate(ObjClearScreen, myTrans.position, Quaternion.identity);
		getClearScreen.transform.parent = Camera.mainCamera.transform;
		getClearScreen.transform.localEulerAngles = Vector3.zero;
		getClearScreen.transform.localPosition = new Vector3(getClearScreen.transform.localPosition.x, 
		                                                    getClearScreen.transform.localPosition.y, 200f);
		getClearScreen.transform.GetComponent<CSClearScreen>().TrNinja = myTrans;
	}
	#endregion

	#region the unattackable in the movoyandao
	/// <summary>
	/// ninjas the unattack.
	/// </summary>
	/// <param name="time">Time.</param>
	public void NinjaUnattck(float time, bool isInvisible = false)
	{
		// Invisibility swaps the current ninja's material to shaderTrans, indexed by the NinjaName
		// enum value, starts the alpha fade and hides the head. Every call sets the unattack timer
		// and flag.
		if(isInvisible)
		{
			if(MatNinja[(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName] != null)
				MatNinja[(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName].shader = shaderTrans;
			NinjaInvisible();
			if(theCurHead != null)
				theCurHead.transform.localScale = Vector3.zero;
		}
		flUnattackTime = time;
		isUnattackable.Value = true;
	}

	/// <summary>
	/// Ninjas the invisible.
	/// </summary>
	private void NinjaInvisible()
	{
		// Alpha goes 1 to 0.2 in 0.1 s, then NinjaToNormal waits 1.4 s and returns it to 1 over
		// 0.2 s, both through UpdateMatAValue.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.2f, "time", 0.1f, "onupdate", "UpdateMatAValue"
		                                       , "oncomplete", "NinjaToNormal", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Ninjas to normal.
	/// </summary>
	private void NinjaToNormal()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.2f, "to", 1f, "time", 0.2f, "delay", 1.4f, "onupdate", "UpdateMatAValue"));
	}

	/// <summary>
	/// Updates the mat A value.
	/// </summary>
	/// <param name="aValue">A value.</param>
	private void UpdateMatAValue(float aValue)
	{
		// Every material on this renderer gets a fixed 0.5 grey with the tweened alpha, so any
		// earlier tint is overwritten.
		for(int i=0; i<gameObject.renderer.materials.Length; i++)
		{
			gameObject.renderer.materials[i].SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, aValue));
		}
	}
	#endregion
	

	/// <summary>
	/// Checks if baifa in skill.for invoke the damage
	/// </summary>
	/// <returns><c>true</c>baifa in skill, <c>false</c> baifa not.</returns>
	public bool CheckIfBaifaInSkill()
	{
		return (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa) 
		&& PublicHolder.Instance.GlobalData.isPauseCollectSkill;
	}


	/// <summary>
	/// Enemies to energy.before,show the score,then trans enemy to coin.
	/// </summary>
	/// <param name="pos">The enemy position.</param>
	/// <param name="num">Number.</param>
	public void EnemyTurnToEnergy(Vector3 pos, int num, bool isEnemy, bool isSiguiFire=false)
	{
		//show the score above the position,call the coin in the position moving to the coindes
		int score = 100;
		int scoreBai = 0;
		// Only num 3 goes through kill scoring, num 5 scores a flat 100 and any other num scores
		// 0. num also sets how many coin trails fly.
		if(num == 3)
		{//connected the enemy
			int rateResult = Random.Range(0, 100);

            if(!isOpenRush && !isChangingBG)
			    PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Enemy, 1);
			// Random.Range(0, 100) gives 0 to 99, and <= includes the edge. At a rate of 0.1,
			// values 0 to 10 qualify, 11 in 100. A special kill scores 200, 300 or 500 by rank
			// title, otherwise 100.
			if(rateResult <= fSpecialKillRate * 100)
			{
				if(PublicHolder.Instance.GlobalData.Title.Title >= RankTitle.SectLeader)
				{
					score = 500;
				}
				else if(PublicHolder.Instance.GlobalData.Title.Title >= RankTitle.Executive)
				{
					score = 300;
				}
				else
				{
					score = 200;
				}
			}
			else
			{
				score = 100;
			}
			
			// Sigui fire doubles the score. Otherwise Baifa in skill banks twice the score but
			// displays 1.5 times: 200 banks 400 and shows 300.
			if(isSiguiFire)
			{
				score = 2 * score;
			}
			else if(CheckIfBaifaInSkill())
			{
				scoreBai = 2 * score;
                score = (int)(1.5 * score);
			}
			
			if(num == 3)
			{
				// isEnemy false counts into KillEnemy and KillEnemyScore, true into Obstacle and
				// ObstacleScore.
				if(!isEnemy)
				{
					KillEnemy++;
					KillEnemyScore = KillEnemyScore + score;
				}
				else
				{
					Obstacle++;
					ObstacleScore = ObstacleScore + score;
				}
			}
		}
		else if(num == 5)
		{
			score = 100;//flag
		}
		else
		{
			score = 0;
		}

		// During Baifa's skill the banked amount is scoreBai, which stays 0 for any num other than
		// 3.
		if(!CheckIfBaifaInSkill())
		{
			AddScoreBase(score);
		}
		else
		{
			AddScoreBase(scoreBai);
		}

		// The pop-up always shows score, not scoreBai. It sits 15 units left of the position and
		// is parented to the camera.
		GameObject getScreExp = (GameObject)Instantiate(EnemyToScore, pos + new Vector3(-15f, 0f, 0f), Quaternion.identity);
		getScreExp.transform.parent = Camera.mainCamera.transform;
		getScreExp.GetComponent<CSEnemyToScore>().iScoreAdd = score;
		if(isSiguiFire)
			getScreExp.GetComponent<CSEnemyToScore>().isSiguiFire = true;
		
		GameObject goCoinTrail = null;
		// Trails come from the CSEnemyInit.qCoinTrail pool when it has items. A null pooled entry
		// is skipped, so fewer trails may fly. Each trail carries a coin value of 0 toward
		// TrCoinDes.
		for(int i=0; i<num; i++)
		{//the coin trail loops num times
			if(CSEnemyInit.qCoinTrail.Count <= 0)
			{
				goCoinTrail = (GameObject)Instantiate(p_coinTrail, pos, Quaternion.identity);
			}
			else
			{
				goCoinTrail = CSEnemyInit.qCoinTrail.Dequeue();
				if(goCoinTrail == null)
					continue;
				goCoinTrail.transform.position = pos;
				goCoinTrail.SetActive(true);
			}
			
			CSCoin_Trail theCoin = goCoinTrail.GetComponent<CSCoin_Trail>();
			theCoin.CoinValue = 0;
			theCoin.target = TrCoinDes;
			theCoin.ResetCoinTrail();
		}
	}
	#region tutorial hint
	
	/// <summary>
	/// Checks the tutorial hint.
	/// </summary>
	/// <param name="_strHint">_string hint.</param>
	public void CheckTutorialHint(string[] _strHint)
	{
		// Expects four fields: finger tag, pause tag, pause time and word tag. Any failure, such
		// as fewer than four fields, is caught and only printed, leaving the tags parsed so far in
		// place.
		try
		{
			if(csTutorialHint == null)
			    return;
			iFingerTag = -1;
			string[] cs = _strHint;
			
			// Unparsable numeric fields fall back to 0.
			if(!int.TryParse(cs[0], out iFingerTag))
				iFingerTag = 0;
			if(!int.TryParse(cs[1], out iPauseTag))
				iPauseTag = 0;
			if(iPauseTag != 4)
			{
				if(!int.TryParse(cs[2], out iPauseTime))
					iPauseTime = 0;
			}
			else
			{
				// Pause tag 4 reads field 2 as '$'-separated focus data. Entry 0 is ignored,
				// entries 1 to 3 give the focus type and radii, and optional entry 4 gives the
				// pause time, which defaults to 3. Example: "a$2$40$30$5" gives type 2, radii 40
				// and 30, pause 5. With fewer than four parts, the previous focus values remain.
				iPauseTime = 3;
				string[] focusInfo = cs[2].Split('$');
				if(focusInfo != null 
					&& focusInfo.Length >=4)
				{
					if(!float.TryParse(focusInfo[1], out flFocusType))
						flFocusType = 0f;
					if(!float.TryParse(focusInfo[2], out flFocusRadiusX))
						flFocusRadiusX = 0f;
					if(!float.TryParse(focusInfo[3], out flFocusRadiusY))
						flFocusRadiusY = 0f;
					if(focusInfo.Length >= 5)
						if(!int.TryParse(focusInfo[4], out iPauseTime))
							iPauseTime = 3;
				}
			}
			if(!int.TryParse(cs[3], out iWordTag))
				iWordTag = 0;
			// Only the last two digits count: 105 becomes 5.
			iWordTag = iWordTag % 100;
			// Cases 1 to 3 show finger animations. Cases 4 and 5 lock control and after 1 s force
			// a flip if the ninja is on the wrong side of flUpYvalue. Case 6 frees movement, 8
			// resets the coin counters and shows the pass condition, and 9 shows the result.
			switch(iFingerTag)
			{
			case 0:
				iMovtionHint = 2;
				ShowActiveBtns();
				if(iPauseTag == 4)
				{
					// Only case 0 fetches a new focus target. Cases 1 to 3 reuse TrTutorialFocus
					// from an earlier call and skip the focus display while it is null.
					TrTutorialFocus = csEnemy.GetTutorialFocus();
					if(TrTutorialFocus != null && csTutorialHint != null)
						csTutorialHint.ShowTutorialWordsWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, 
														  flFocusRadiusX, flFocusRadiusY, 1f, iPauseTime, iWordTag);
				}
				else
				{
					csTutorialHint.ShowTutorialWords(iPauseTag, iPauseTime, iWordTag);
				}
				break;
			case 1:
				if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
				{
					ObjPressRight.transform.localScale = Vector3.one;
				}
				iFingerTag = 1;
				if(iPauseTag == 4)
				{
					if(TrTutorialFocus != null && csTutorialHint != null)
						csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, 
					                                     flFocusRadiusX, flFocusRadiusY, 1f, 1, iWordTag);
				}
				else
				{
					iMovtionHint = 1;
					csTutorialHint.ShowTutorialAnimation(1, iWordTag);
				}
				break;
			case 2:
				if(PublicHolder.Instance.GlobalData.iOperationMode == 0)
				{
					ObjPressLeft.transform.localScale = Vector3.one;
				}
				iFingerTag = 2;
				if(iPauseTag == 4)
				{
					if(TrTutorialFocus != null && csTutorialHint != null)
						csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, 
					                                     flFocusRadiusX, flFocusRadiusY, 1f, 2, iWordTag);
				}
				else
				{
					iMovtionHint = 0;
					csTutorialHint.ShowTutorialAnimation(2, iWordTag);
				}
				break;
			case 3:
				iFingerTag = 3;
				if(iPauseTag == 4)
				{
					if(TrTutorialFocus != null && csTutorialHint != null)
					{
						csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, 
						                                     flFocusRadiusX, flFocusRadiusY, 1f, 3, iWordTag);
					}
				}
				else
				{
					iMovtionHint = 0;
					csTutorialHint.ShowTutorialAnimation(3, iWordTag);
				}
				break;
			case 4:
				iMovtionHint = 2;
				ShowActiveBtns();
				isTutorialNotControl = true;
				isFreeMove = false;
				Invoke("CheckIfNinjaAboveLine", 1f);
				break;
			case 5:
				iMovtionHint = 2;
				ShowActiveBtns();
				isTutorialNotControl = true;
				isFreeMove = false;
				Invoke("CheckIfNinjaDownLine", 1f);
				break;
			case 6:
				iMovtionHint = 3;
				ShowActiveBtns();
				isTutorialNotControl = false;
				isFreeMove = true;
				break;
			case 7:
				iMovtionHint = 2;
				ShowActiveBtns();
				isTutorialNotControl = true;
				isFreeMove = false;
				break;
			case 8:
				iMovtionHint = 3;
				ShowActiveBtns();
				CoinNum = 0;
				CoinTotal = 0;
				csTutorialHint.ShowPassCondition(iPauseTime, iPauseTag, iWordTag);
				isTutorialNotControl = false;
				break;
			case 9:
				iMovtionHint = 2;
				ShowActiveBtns();
				csTutorialHint.ShowResult(false);
				break;
			default:
				break;
			}
		}
		catch (System.Exception)
		{
			print(" check tutrorial hint fail ..");
		}
	}
	
	/// <summary>
	/// Continues the tutorial.
	/// </summary>
	private void ContinueTutorial()
	{
		// After the hint advances, buttons are hidden while control stays locked, otherwise both
		// are shown.
		if(csTutorialHint == null)
			return;
		csTutorialHint.ContinueTutorial();
		if(isTutorialNotControl)
		{
			iMovtionHint = 2;
		}
		else{
			iMovtionHint = 3;
		}
		ShowActiveBtns();
	}
	/// <summary>
	/// Shows the active buttons.
	/// </summary>
	public void ShowActiveBtns()
	{
		// 0 shows left only, 1 right only, 2 neither, and any other value both. Stopping tweens
		// and resetting scale undoes any pulse left running on a shown button.
		switch(iMovtionHint)
		{
		case 0:
			ObjPressLeft.gameObject.SetActive(true);
			iTween.Stop(ObjPressLeft.gameObject);
			ObjPressLeft.transform.localScale = Vector3.one;
			ObjPressRight.gameObject.SetActive(false);
			break;
		case 1:
			ObjPressLeft.gameObject.SetActive(false);
			ObjPressRight.gameObject.SetActive(true);
			iTween.Stop(ObjPressRight.gameObject);
			ObjPressRight.transform.localScale = Vector3.one;
			break;
		case 2:
			ObjPressLeft.gameObject.SetActive(false);
			ObjPressRight.gameObject.SetActive(false);
			break;
		default:
			ObjPressLeft.gameObject.SetActive(true);
			ObjPressRight.gameObject.SetActive(true);
			iTween.Stop(ObjPressRight.gameObject);
			ObjPressRight.transform.localScale = Vector3.one;
			iTween.Stop(ObjPressLeft.gameObject);
			ObjPressLeft.transform.localScale = Vector3.one;
			break;
		}
	}

	/// <summary>
	/// Checks if ninja above line.
	/// </summary>
	private void CheckIfNinjaAboveLine()
	{
		// Below the line it starts a jump with is0Degree set. Nothing happens if the ninja is
		// already at or above it.
		if(myTrans.localPosition.y < flUpYvalue)
		{
			isRotate = true;
			NinjaAnim.animation.Play("jump2");
			is0Degree = true;
		}
	}

	/// <summary>
	/// Checks if ninja down line.
	/// </summary>
	private void CheckIfNinjaDownLine()
	{
		if(myTrans.localPosition.y >= flUpYvalue)
		{
			isRotate = true;
			NinjaAnim.animation.Play("jump2");
			is180Degree = true;
		}
	}

	#region the treasures in game
	/// <summary>
	/// Plays the pickup head animation and sound and drops an effect offset (10, 8) from the ninja,
	/// parented to the camera.
	/// </summary>
	private void GenGetTreasureEffect()
	{
		PlayNinjaHeadAnim(1, 0.5f);
		CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
		GameObject upToolExp = (GameObject)Instantiate(ObjUpToolExp, myTrans.position + new Vector3(10f, 8f, 0f), Quaternion.identity);
		upToolExp.transform.parent = Camera.mainCamera.transform;
	}
	
	/// <summary>
	/// Gets the treasure in game.
	/// </summary>
	private void GetTreasureInGame(int _idx)
	{
        // Shows only the child at _idx, and an out-of-range index hides all of them. The shared
        // parent slides to local x 0, then after 4 s back to x 150. Stopping earlier tweens first
        // lets a new pickup restart the slide.
        for(int i=0; i<TrTreasuresInGame.Length; i++)
		{
			TrTreasuresInGame[i].gameObject.SetActive(i==_idx);
		}
		iTween.Stop(TrTreasuresInGame[0].parent.gameObject);
		iTween.MoveTo(TrTreasuresInGame[0].parent.gameObject, iTween.Hash("x", 0, "time", 0.5f, 
		                                                                 "islocal", true, "easetype", iTween.EaseType.easeInBack));
		iTween.MoveTo(TrTreasuresInGame[0].parent.gameObject, iTween.Hash("x", 150, "time", 1f, 
		     		                                                      "delay", 4f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
	}
	#endregion
	
	private void BeforeContinueBtnShow(float _time=1)
	{
		//just wait a little while for showing the continue button...
		CancelInvoke("ContinueBtnShow");
		// Cancelling first keeps a single pending ContinueBtnShow, timed from the latest call.
		Invoke("ContinueBtnShow", _time);
	}
	
	#endregion
}
