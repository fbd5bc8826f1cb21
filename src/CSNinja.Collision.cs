/*
 * Handles what happens when the ninja touches trigger colliders during play, and the death and
 * revival flow that follows. OnTriggerEnter first runs a chain of exact tag checks for pickups
 * such as skill balls, the scroll, the magnet, big coins and upgrade tools. It then runs a second
 * chain of substring tag checks for enemies: friend ninjas pay coins, protective states turn
 * enemies into energy, a held scroll absorbs one hit, and the remaining tags either start a chase
 * or kill the ninja. ContinueBtnShow decides whether to offer a revival board or skip it.
 * ContinueCharacter spends coins or jades on a replacement look, and ContinueGame restores the
 * physics, time scale, camera and move rate that were changed at death.
 */
using UnityEngine;
using SmoothMoves;
using System;

public partial class CSNinja : MonoBehaviour {


	/// <summary>
	/// Unity calls this when a trigger contact begins. The pickup chain and the enemy chain are
	/// separate if statements, so a tag is tested against both. In the enemy chain the first
	/// matching substring wins, because every branch ends or returns.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		// Contacts are ignored outside Gaming, for example while the continue board is up or after
		// game over.
		if(PublicHolder.Instance.GlobalData.theGameState==GameState.Gaming)
		{

			//////////必须轨迹的触发器
			if(collider.CompareTag("tutorialHint"))
			{
				CheckTutorialHint(collider.GetComponent<CSEndObject>().StrTutorialHint);
				// Disabling the collider and marking the CSEndObject makes each hint fire only
				// once.
				collider.enabled=false;
				collider.GetComponent<CSEndObject>().TrTutorialHint.gameObject.SetActive(false);
				collider.GetComponent<CSEndObject>().isTutorialHintTrigger=true;
			}
			// While isChangingBG is set, fire, boost and thunder balls are not collected and stay
			// in the scene.
			if(collider.CompareTag("item_fire") && !isChangingBG)
			{
				CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
				if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount( DMType.SkillBall,1);
				}
				// The effect, the destroy and the daily-mission count all happen before the
				// isDying check. A dying ninja therefore still uses up the ball but gains no skill
				// from it.
				GenGetTreasureEffect();
				Destroy(collider.gameObject);

				if(isDying)
				{
					return;
				}

				isGetFire=true;
				AddGetAmount(DictionarySkillTime.Fire);
				AddSkillAmount(DictionarySkillTime.Fire);
				CheckFire();
			}
			else if(collider.CompareTag("item_boost") && !isChangingBG)
			{
				if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount( DMType.SkillBall,1);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);

				// Boost is also refused during rush, after the ball has already been destroyed.
				if(isDying || isOpenRush)
				{
					return;
				}
				AddGetAmount(DictionarySkillTime.Boost);
				AddSkillAmount(DictionarySkillTime.Boost);
				CheckBoostLevel();
				// For the monkey ninja, a boost ends flight by switching it to the falling state.
				if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName==NinjaName.monkey)
				{
					if(isFly)
					{
						isFly=false;
						isDown=true;
					}
				}

			}
			else if(collider.CompareTag("item_thunder") && !isChangingBG)
			{

				if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount( DMType.SkillBall,1);
				}
				// The sky darkens even when the ninja is dying or in rush, because the early
				// return comes later.
				SkyToBlack();
				BlackFladeOut();
				GenGetTreasureEffect();
				Destroy(collider.gameObject);

				if(isDying || isOpenRush)
				{
					return;
				}

				isGetThunder=true;
				AddGetAmount(DictionarySkillTime.Thunder);
				AddSkillAmount(DictionarySkillTime.Thunder);				
				CheckProtectShieldLv();

			}
			else if(collider.CompareTag("item_roll"))
			{
				Destroy(collider.gameObject);
				// Showing the scroll marker and setting isHaveRoll arms the one-hit shield that
				// the enemy chain uses. The skill amount for the scroll is only added when it is
				// used up.
				PSToiletPaper.transform.localScale=Vector3.one;
				PublicHolder.Instance.GlobalData.isHaveRoll=true;
				AddGetAmount(DictionarySkillTime.Scroll);
				GenGetTreasureEffect();
			}
			else if(collider.CompareTag("item_autoCoin"))
			{
				if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount( DMType.SkillBall,1);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);

				if(isDying)
				{
					return;
				}
				isGetMagnet=true;
				AddGetAmount(DictionarySkillTime.Magnet);
				AddSkillAmount(DictionarySkillTime.Magnet);
				CheckAutoCoinLv();
			}	
			else if(collider.CompareTag("item_bigCoin"))
			{
				GameObject objCoin_Trail=null;
				// Spawns ten coin trails, reusing pooled objects from qCoinTrail before
				// instantiating new ones.
				for(int i=0;i<10;i++)
				{
					if(CSEnemyInit.qCoinTrail.Count<=0)
					{
						objCoin_Trail =(GameObject)Instantiate(p_coinTrail,collider.transform.position,Quaternion.identity);
					}
					else
					{
						objCoin_Trail=CSEnemyInit.qCoinTrail.Dequeue();
						// A destroyed pool entry still uses up its loop pass. For example, three
						// destroyed entries in the queue leave only seven trails flying.
						if(objCoin_Trail==null){continue;}//如果队列中的金币飞行对象被摧毁，抛弃这次进队操作
						objCoin_Trail.SetActive(true);
					}		
					CSCoin_Trail csCoin_Trail=objCoin_Trail.GetComponent<CSCoin_Trail>();
					
					// Each of the ten trails is worth one coin, as a big coin's in CSCoin.
					csCoin_Trail.CoinValue=1;
					// The target must be set before ResetCoinTrail restarts the trail.
					csCoin_Trail.target=TrCoinDes;
					csCoin_Trail.ResetCoinTrail();
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);

				if(isDying)
				{
					return;
				}
			}
			else if(collider.CompareTag("item_upgradeTool"))
			{
				CSItem_useful csItem_useful=collider.GetComponent<CSItem_useful>();
				// BlueStone sets iUpgradeToolTag to 2 and GoldCoin sets it to 1. Any other
				// iToolTag grants nothing, but the item is still destroyed with the effect.
				switch(csItem_useful.iToolTag)
				{
				case (int)UpgradeMaterial.BlueStone:	//添加蓝晶石
					iUpgradeToolTag=2;
					GetTreasureInGame((int)UpgradeMaterial.BlueStone);
					break;
				case (int)UpgradeMaterial.GoldCoin:	//添加金币
					iUpgradeToolTag=1;
					GetTreasureInGame((int)UpgradeMaterial.GoldCoin);
					break;
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if(isDying)
				{
					return;
				}
				
			}

			// The enemy checks below match tag substrings, so their order decides which reaction a
			// tag containing several keywords gets.
			if(collider.tag.Contains("enemy")) 
			{
				//同伴小鬼
				if(collider.tag.Contains("ninja") && collider.gameObject.activeSelf)
				{
					// The collider is disabled first so the same friend cannot pay out twice.
					// CustomerExp runs 0.08 s later.
					collider.enabled=false;
					Invoke("CustomerExp",0.08f);
					CSAudioControl.singleAudio.PlayAu_NinjaKillFriend();
					NinjaAnim.CrossFade("attack3");
					collider.gameObject.SendMessage("DismissOnScreen");
					GameObject objFriendCoin=(GameObject)Instantiate(ObjFriendCoin,
					                                                 collider.transform.position+new Vector3(0,0,-30),Quaternion.identity);
					objFriendCoin.transform.parent=Camera.mainCamera.transform;

					GameObject objEnemyToScore=(GameObject)Instantiate(EnemyToScore,
					                                                    collider.transform.position+new Vector3(-15,10,0),Quaternion.identity);
					objEnemyToScore.transform.parent=Camera.mainCamera.transform;
					CSEnemyToScore csEnemyToScore=objEnemyToScore.GetComponent<CSEnemyToScore>();
					csEnemyToScore.iScoreAdd=10;
					CoinNum+=10;
					// The total is scaled by Add_Coin as a percentage. For example, Add_Coin 20
					// adds 10*1.2 = 12 to CoinTotal, while CoinNum gains a flat 10.
					CoinTotal+=10*(1 + Add_Coin*0.01f);

					if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
					{
						PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Friend, 1);
					}
					// The kill-count effect shows when SingleDailyAmout[3] is a multiple of five,
					// which includes zero. This check runs in every game mode.
					if(PublicHolder.Instance.GlobalData.SingleDailyAmout[3]%5==0)
					{
						theKillFriendEffect=(GameObject)Instantiate(ObjKillFriend);
						CSKillFriendAnim csKillFriendAnim=theKillFriendEffect.GetComponent<CSKillFriendAnim>();
						csKillFriendAnim.STKillNum.Text=PublicHolder.Instance.GlobalData.SingleDailyAmout[3].ToString();
					}
					return;
				}

				// With isHaveZhenYuan set, any touched enemy turns into energy and
				// haveZhenYuanTime is reset to 0. The collider is not disabled here, unlike in the
				// next branch.
				if(isHaveZhenYuan)
				{
					if(collider.gameObject.activeSelf)
					{
						// The last argument is false for enemies listed in AllSmallEnemys and true
						// for all others.
						if(PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
						{
							EnemyTurnToEnergy(collider.transform.position,3,false);
						}
						else
						{
							EnemyTurnToEnergy(collider.transform.position,3,true);
						}
						collider.gameObject.SendMessage("DestroySelf");
						haveZhenYuanTime=0;

					}

					return;
				}

				//在护盾,吸能量金币,大跳，高速，巨人模式下时,见到物体变豆子
				if(isProtectShield || isOnBoosting || isChangingBG ||isThundering || isOpenRush
				   || isUnattackable.Value ||theDragon!=null ||theDragon2!=null)
				{
					if(collider.gameObject.activeSelf)
					{
						collider.enabled=false;
						if(PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
						{
							EnemyTurnToEnergy(collider.transform.position,3,false);
						}
						else
						{
							EnemyTurnToEnergy(collider.transform.position,3,true);
						}
						collider.gameObject.SendMessage("DestroySelf");	
					}
					return;
				}
				
				// A held scroll absorbs one hit from any enemy whose tag lacks "bone". It counts
				// toward the mission without a game-mode check, hides the marker by scaling it to
				// zero, and grants 2 s of NinjaUnattck.
				if(PublicHolder.Instance.GlobalData.isHaveRoll && !collider.tag.Contains("bone"))
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.UseToiletPaper, 1);
					collider.enabled=false;
					GameObject objSmokeWhite=(GameObject)Instantiate(ObjSmokeWhite,myTrans.position,Quaternion.identity);
					objSmokeWhite.transform.parent=myTrans;
					CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
					Instantiate(ObjToiletFall,myTrans.position,Quaternion.identity);
					PublicHolder.Instance.GlobalData.isHaveRoll=false;
					PSToiletPaper.transform.localScale=Vector3.zero;
					NinjaUnattck(2f,true);
					AddSkillAmount(DictionarySkillTime.Scroll);
					return ;
				}
					
				//蜘蛛碰到受伤，包括蜘蛛，飞棒，蝙蝠，飞刀	公用攻击,统计红霞次数
				if(collider.tag.Contains("spider") ||collider.tag.Contains("ball") ||
				   collider.tag.Contains("bat")||collider.tag.Contains("dart"))
				{
					// These hits are not fatal by themselves. Blood and the hit animation play
					// even when the ninja is already dying.
					CSAudioControl.singleAudio.PlayAu_BloodHit();
					NinjaAnim.CrossFade("hitted");
					BloodShow();
					
					GameObject objSpareAttack=Instantiate(spiderAttack,myTrans.position,Quaternion.identity) as GameObject;
					objSpareAttack.transform.parent=myTrans;
					if(isDying)
					{
						return;
					}		

					//超人忍者时，碰到攻击物，攻击物全打死
					if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName==NinjaName.TieJia)
					{
						// The TieJia ninja clears enemies around itself, passing 10 where other
						// calls pass 3.
						EnemyTurnToEnergy(myTrans.position,10,false);
					}
					
					NinjaUnattck(0.25f,false);
					// A brief 0.25 s NinjaUnattck precedes FuncLineChase. A first hit starts the
					// chase, and a hit during the chase kills the ninja.
					FuncLineChase();
				}
				//碰到翻滚的竹子，后仰
				else if(collider.tag.Contains("bamboo")&& !isBambooDie)
				{
					NinjaAnim.animation.Stop();
					NinjaAnim.animation.Play("die3");
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					BloodShow();
					// If the ninja is already dying, only the continue timer is re-armed.
					if(isDying)
					{
						BeforeContinueBtnShow(1);
						return ;
					}
	                
					// The bamboo is frozen and parented to the ninja at a fixed offset, and kept
					// in TrBambooInsideNinja so ContinueGame can destroy it. The ninja is parented
					// to the camera and csCamera is disabled, so the view stops following.
					collider.enabled=false;
					isDying=true;
					collider.transform.GetComponent<CSEnemy_flyBamboo>().enabled=false;
					collider.GetComponent<BoxCollider>().enabled=false;
					collider.transform.parent=myTrans;
					collider.transform.localPosition=new Vector3(50f,-16f,20);
					TrBambooInsideNinja=collider.transform;
					myTrans.parent=Camera.mainCamera.transform;
					flmoveFactor=0;
					// The current move rate is saved here so ContinueGame can restore it.
					flPreMoveRate=PublicHolder.Instance.GlobalData.flmoveRate;					
					csCamera.enabled=false;
					// The ninja is pinned 14 units inside the left limit while it stays on the
					// camera.
					myTrans.localPosition=new Vector3(PublicHolder.Instance.GlobalData.iLeftLimit+14,myTrans.localPosition.y,myTrans.localPosition.z);
					CancelNinjaAction();
					isBambooDie=true;
					
					PlayNinjaHeadAnim(2,0.5f);
					BeforeContinueBtnShow(1);
				}
				//碰到电锯
				else if(collider.tag.Contains("saw"))
				{
					// The saw kills without checking isDying first. Turning off kinematic and
					// turning on gravity lets the body drop.
					isDying=true;
					NinjaAnim.animation.Stop();
					NinjaAnim.animation.Play("die2");
					isDisableNinjaAction=true;
					CancelNinjaAction();
					gameObject.rigidbody.isKinematic=false;
					gameObject.rigidbody.useGravity=true;
					PlayNinjaHeadAnim(2,0.5f);
					BeforeContinueBtnShow(1);
				}
				//碰到土炸弹，炸飞,包括土地雷,喷火妖精
				else if(collider.tag.Contains("bomb") ||collider.tag.Contains("Fireart") || collider.tag.Contains("firepider"))
				{
					// A second fatal contact while already dying only re-arms the continue timer.
					if(isDying)
					{
						BeforeContinueBtnShow(1);
						return ;
					}
					isDying=true;
					NinjaAnim.animation.Stop();
					NinjaAnim.animation.Play("die2");
					isDisableNinjaAction=true;
					CancelNinjaAction();
					gameObject.rigidbody.isKinematic=false;
					gameObject.rigidbody.useGravity=true;
					
					// The bomb object is destroyed on contact, and the smoke is parented to the
					// camera.
					Destroy(collider.gameObject);
					GameObject objBombSmoke=(GameObject)Instantiate(ObjBombSmoke,myTrans.position,Quaternion.identity);
					objBombSmoke.transform.parent=Camera.mainCamera.transform;
					PlayNinjaHeadAnim(2,0.5f);
					BeforeContinueBtnShow(1);
					CSAudioControl.singleAudio.PlayAu_BombExp();
				}
				//碰到佛骨
				else if(collider.tag.Contains("bone"))
				{
					// A bone does no damage and only starts that bone falling.
					collider.transform.GetComponent<CSEnemy_RoadBone>().isFalling=true;
					CSAudioControl.singleAudio.PlayAu_MeetBone();
				}
					//碰到传送刀
				else if(collider.tag.Contains("blade"))
				{
					// Blades are harmless while isFirstPlayGame is set.
					if(isFirstPlayGame)															
					{return;}
					CSEnemy_Blade csEnemy_Blade=collider.transform.GetComponent<CSEnemy_Blade>();
					csEnemy_Blade.theBlade.GetComponent<PackedSprite>().DoAnim(1);
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					if(isDying)
					{
						BeforeContinueBtnShow(1);
						return ;
					}
					collider.enabled=false;
					isDisableNinjaAction=true;
					CancelNinjaAction();
					flmoveFactor=0;
					isBladeDie=true;
					
					PlayNinjaHeadAnim(2,0.5f);
					// The ninja's height picks the death pose. Below -32 it falls under gravity,
					// at exactly -32 it plays die1 on the spot, and above -32 it is pinned to the
					// blade.
					if(myTrans.position.y<-32f)
					{
						if(!isDying)
						{BeforeContinueBtnShow(1);}
						NinjaAnim.animation.Play("hitted");
						gameObject.rigidbody.isKinematic=false;
						gameObject.rigidbody.useGravity=true;
					}
					else if(myTrans.position.y==-32f)
					{
						NinjaAnim.animation.Play("die1");
						if(!isDying)
						{BeforeContinueBtnShow(1);}
					}
					else
					{
						myTrans.parent=collider.transform;
						// Heights 1 to 3 pick a local offset on the blade. Any other height keeps
						// the current local position under the new parent.
						switch(csEnemy_Blade.Height)
						{
						case 1:
							myTrans.localPosition=new Vector3(-4f,70f,0);
							break;
						case 2:
							myTrans.localPosition=new Vector3(0,40,0);
							break;
						case 3:
							myTrans.localPosition=new Vector3(-2,20,0);
							break;
						default:
							break;
						}
						// Slow motion at a time scale of 0.1. A die4 speed of 20 makes the
						// animation run at twice its normal rate, since 20*0.1 = 2.
						Time.timeScale=0.1f;
						if(!isDying)
						{BeforeContinueBtnShow(0.1f);}
						NinjaAnim.animation.Play("die4");
						NinjaAnim["die4"].speed=20;
					}
					
					// isDying is set only after the branch, so the inner !isDying checks above
					// still see the ninja as alive.
					isDying=true;
				}
				//碰到巨竹
				else if(collider.tag.Contains("grandBam"))
				{
					if(isFirstPlayGame)															
					{return;}
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					CSBamboo csBamboo=collider.transform.GetComponent<CSBamboo>();
					if(collider.gameObject.activeSelf)
					{collider.gameObject.SendMessage("PlayBloodAnim");}
					if(isDying)
					{
						return ;
					}
					collider.enabled=false;
					isDisableNinjaAction=true;
					CancelNinjaAction();
					flmoveFactor=0;
					isBladeDie=true;
					
					PlayNinjaHeadAnim(2,0.5f);
					if(myTrans.position.y<-32f)
					{
						if(!isDying)
						{BeforeContinueBtnShow(1);}
						NinjaAnim.animation.Play("hitted");
						gameObject.rigidbody.isKinematic=false;
						gameObject.rigidbody.useGravity=true;
					}
					else if(myTrans.position.y==-32f)
					{
						NinjaAnim.animation.Play("die1");
						if(!isDying)
						{BeforeContinueBtnShow(1);}
					}
					else
					{
						Time.timeScale=0.1f;
						myTrans.parent=collider.transform;
						// The ninja is placed along the giant bamboo using Height*6-48. For
						// example, a Height of 5 gives a local y of -18.
						myTrans.localPosition=new Vector3(4.74f,csBamboo.Height*6-48,0);
						
						if(!isDying)
						{BeforeContinueBtnShow(0.1f);}
						NinjaAnim.animation.Play("die4");
						NinjaAnim["die4"].speed=20;
					}
					
					isDying=true;
				}
			}
		}
	}
	
	#region 死亡相关
	//为超级忍者的
	void CustomerExp()
	{
		CSAudioControl.singleAudio.PlayAu_BloodStab();
		GameObject objCustomerAttack=Instantiate(customerAttack,myTrans.position,Quaternion.identity) as GameObject;
		objCustomerAttack.transform.parent=TrFriendNinja.transform;
		objCustomerAttack.transform.localPosition=new Vector3(0,0,-30);
		Invoke("CustomerTurnToEnergy",0.15f);
	}
	//超级忍者的杀敌效果
	void CustomerTurnToEnergy()
	{
		// Passes 5, where ordinary kills in OnTriggerEnter pass 3.
		EnemyTurnToEnergy(TrFriendNinja.transform.position,5,false);
	}
	
	//显示血迹
	void BloodShow()
	{
		// The blood appears 50 units left of the ninja and is parented to the camera so it moves
		// with the view.
		GameObject objBlood=(GameObject)Instantiate(ObjBlood,myTrans.position+new Vector3(-50,0,0),Quaternion.identity);
		objBlood.transform.parent=Camera.mainCamera.transform;
	}
	
	//隐藏提示技能按键（指长按能量丹出现的按键）
	void HidePressHint()
	{
		TrPressSkillHint.gameObject.SetActive(false);
	}
	//刺猬忍者碰撞执行跟随函
	void FuncLineChase()
	{
		if(!PublicHolder.Instance.GlobalData.isLineChasing)
		{
			//碰敌提示长按蓝色按钮
			if(PublicHolder.Instance.GlobalData.isSkillReady && !TrPressSkillHint.gameObject.activeInHierarchy)
			{
				TrPressSkillHint.gameObject.SetActive(true);
				Invoke("HidePressHint",6);
			}
			CheckChaseLv();
			PublicHolder.Instance.GlobalData.isLineChasing=true;
			isLineStateChasing=true;
			isNinjaRetreat=true;
			isNinjaGoForward=false;
			isLineReachNinjaFoot=false;
			isLineToNotSeenPos=false;
		}
		//隐身倒计时时，再次触止刺球刺
		else
		{
			// A death by the chase drops the ninja under gravity and clears all movement flags.
			// The monkey ninja's cloud is hidden as well.
			isDying=true;
			gameObject.rigidbody.isKinematic=false;
			gameObject.rigidbody.useGravity=true;
			isLineReachNinjaFoot=false;
			isLineToNotSeenPos=false;
			isLineStateChasing=false;
			isDown=false;
			isFly=false;
			isJump=false;
			
			PlayNinjaHeadAnim(2,0.5f);
			isLineFallOver=true;
			if(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName==NinjaName.monkey)
			{
				HideCloud();
			}
		}
		
	}
	//刺猬的分身消失在屏幕上
	void NinjaDisappear()
	{
		// Moving the ninja to y=200 puts it off screen.
		isLineToNotSeenPos=true;
		myTrans.position=new Vector3(myTrans.position.x,200,myTrans.position.z);
		
	}
	//忍者死亡时，跟随刺猬消失  隐藏技能按键,按钮出现
	void ContinueBtnShow()
	{
		// Stops the music and sets the global grey factor to 1 for the death screen.
		CSAudioControl.singleAudio.StopBGMusic();
		isSkillTrigger=true;
		Shader.SetGlobalFloat("_NotColor_GreyFactor",1f);
		
		HidePressHint();
		HideSkillLogoLeft();
		flPreMoveRate=PublicHolder.Instance.GlobalData.flmoveRate;
		// Cancels any other pending ContinueBtnShow so the board logic runs only once.
		CancelInvoke("ContinueBtnShow");
		
		//教程下，教程完成之前失败  或是教程之后的教程关失败
		if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Tutorial
		   && !PublicHolder.Instance.GlobalData.isTitleExam
		   && PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
		{
			myTrans.parent=Camera.mainCamera.transform;
			isContinueForCoin=false;
			isContinuePause=false;
			PublicHolder.Instance.GlobalData.theGameState=GameState.GameOver;
			Time.timeScale=1;
			csTutorialHint.ShowResult(true);
			return;
		}
		else if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Tutorial)
		{
			//教程教程之后的教程关，直接选择忍者复活忍者
			if(!PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() || PublicHolder.Instance.GlobalData.isTitleExam)
			{
				// In later tutorial levels or title exams, the friend stage is skipped by moving
				// iContinueNum from 0 to 1.
				if(iContinueNum==0)
				{iContinueNum=1;}
			}
		}
		
		DisableTrailRender();
		bool isEnterLogic=false;
		
		// iContinueNum 0 is the friend stage. It offers the board when either friend list has
		// entries; otherwise it moves on to the own-character stage.
		if(iContinueNum==0)
		{
			if(listOfContinueNinja.Count>0 || PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count>0)
			{
				isEnterLogic=true;
			}
			else
			{
				iContinueNum++;
			}
		}
		if(isEnterLogic)
		{
			CompleteShowContinueBtn();
		}
		else
		{
			// Own-character revivals are gated by title. Stage 1 needs Title3, stage 2 needs
			// Title5 and stage 3 needs Title6, and any other stage skips. For example, stage 2
			// with Title4 calls SkipContinueGame.
			if(listOfOurCharacter.Count>0)
			{
				if(iContinueNum==1)
				{
					if(PublicHolder.Instance.GlobalData.Title.Title>=Title.Title3)					
					{
						isEnterLogic=true;
					}
				}
				else if(iContinueNum==2)
				{
					if(PublicHolder.Instance.GlobalData.Title.Title>=Title.Title5)					
					{
						isEnterLogic=true;
					}
				}
				else if(iContinueNum==3)
				{
					if(PublicHolder.Instance.GlobalData.Title.Title>=Title.Title6)					
					{
						isEnterLogic=true;
					}
				}
				if(isEnterLogic)
				{
					CompleteShowContinueBtn();
				}
				else
				{
					SkipContinueGame();
				}
				
			}
			else
			{
				SkipContinueGame();
			}
		}
		//复活时，摧毁白发Boss石头堆
		if(TheBaiFaAttack!=null)
		{
			TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
		}
	}
	
	//完成显示继续按钮
	void CompleteShowContinueBtn()
	{
		
		CancelNinjaAction();
		DisableNinjaSkill();
		TrailRender.localPosition=new Vector3(0,0,2);
		// The game is paused with a time scale of 0, so the fade below must ignore the time scale
		// to run.
		Time.timeScale=0;
		theContinueBoard=(GameObject)Instantiate(ObjContinueLogic);
		CSContinueNinjaLogic csContinueNinjaLogic=theContinueBoard.GetComponent<CSContinueNinjaLogic>();
		theBlack.active=true;
		
		// Stage 0 shows friends to revive with, and any later stage shows the player's own
		// characters.
		if(iContinueNum==0)
		{
			csContinueNinjaLogic.ShowContinueFriend();
		}
		else
		{
			csContinueNinjaLogic.ShowOurCharacter();
		}
		iTween.ColorTo(theBlack,iTween.Hash("a",0.6f,"time",0.1f,"ignoretimescale",true));
		
		isContinuePause=true;
		isContinueForCoin=false;
	}
	//购买忍者续命
	public byte GetContinuePrice()
	{
		// The stage is clamped to a valid index into ninjaPrice. Stages 0 and 1 both use index 0,
		// and with three prices, stage 5 uses index 2.
		return ninjaPrice[Mathf.Clamp(iContinueNum-1,0,ninjaPrice.Length-1)];
	}
	
	/// <summary>
	/// In the friend stage, iChar indexes the local listOfContinueNinja first and then the global
	/// ListOfContinueNinja. For example, with 2 local entries, an iChar of 3 picks global entry 1.
	/// In later stages it indexes listOfOurCharacter.
	/// </summary>
	public void ContinueCharacter(int iChar)
	{
		
		//邻居们
		if(iContinueNum==0)
		{
			if(iChar<listOfContinueNinja.Count)
			{
				iContinueIndex=listOfContinueNinja[iChar];					
				isNetFriend=false;
				CSGlobalData.FriendProperty friendProperty=PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[iContinueIndex];
				
				// Keeps the current ninja and sword levels but takes the friend's ninja and sword.
				// The dragon comes from iDragonIndex+1.
				PublicHolder.Instance.GlobalData.ninjaInUse .HandleNinja( 
					new CSGlobalData.NinjaProperty(friendProperty.ninja,PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel ),	
					new CSGlobalData.SwordProperty(friendProperty.sword,PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel ),	
					new CSGlobalData.DragonProperty((DragonName)iDragonIndex+1,0)
				);				
				ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName,true);
				ContinueGame();
				// Stamps the friend's RecoveryTime once the revival has started.
				friendProperty.RecoveryTime=DateTime.Now;
			}
			else
			{
				// Network friends need 100 coins. The balance is checked in every mode, but coins
				// are only deducted in Single mode.
				if(PublicHolder.Instance.GlobalData.Bank.Coins>=100)
				{
					iContinueIndex=iChar-listOfContinueNinja.Count;
					isNetFriend=true;				
					CSGlobalData.ContinueNinjaProperty continueNinjaProperty=PublicHolder.Instance.GlobalData.ListOfContinueNinja[iChar-listOfContinueNinja.Count];
					if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
					{
						PublicHolder.Instance.GlobalData.Bank.UseCoin2(100,"9");
					}
					
					PublicHolder.Instance.GlobalData.ninjaInUse .HandleNinja(
						new CSGlobalData.NinjaProperty(continueNinjaProperty.Ninja,PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel ),	
						new CSGlobalData.SwordProperty(continueNinjaProperty.Sword,PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel ),	
						new CSGlobalData.DragonProperty((DragonName)iDragonIndex+1,0)		);					
					ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName,true);
					ContinueGame();
				}
				else
				{
					// When funds are short, the choice is stored in iContinueNinja and the
					// purchase screen opens, with isContinueForCoin marking the pending revival.
					PublicHolder.Instance.GlobalData.iContinueNinja=iChar;
					csBtnManager.ShowBuyCoin(1);
					isContinueForCoin=true;
				}
			}
		}
		//自己的
		else
		{
			byte price=GetContinuePrice();
			if(PublicHolder.Instance.GlobalData.Bank.Jades>=price)
			{
				int iOutLook
				=listOfOurCharacter[iChar];
				if(PublicHolder.Instance.GlobalData.theGameMode==GameMode.Single)
				{
					PublicHolder.Instance.GlobalData.Bank.UseJade2(price,"6");
				}
				
				PublicHolder.Instance.GlobalData.ninjaInUse .HandleNinja((NinjaName)iOutLook);				
				ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName,true);
				ContinueGame();
				// The used character is removed after the revival, so it cannot be chosen again in
				// the same run.
				listOfOurCharacter.RemoveAt(iChar);
				
			}
			else
			{
				PublicHolder.Instance.GlobalData.iContinueNinja=iChar;
				csBtnManager.ShowBuyCoin(0);
				isContinueForCoin=true;
			}
			
		}
		
	}
	
	//继续游戏
	public void ContinueGame()
	{
		// Undoes the death state. Physics returns to kinematic without gravity, and the ninja is
		// placed off screen at y=200 before NinjaShowAfterDie runs 0.5 s later.
		CancelInvoke("ContinueBtnShow");
		if(PublicHolder.Instance.GlobalData.theGameMode!=GameMode.Tutorial || PublicHolder.Instance.GlobalData.isTitleExam)
		{CSAudioControl.singleAudio.PlayAu_ContinueGame();}
		rigidbody.useGravity=false;
		rigidbody.isKinematic=true;
		
		if(theContinueBoard!=null)
		{Destroy(theContinueBoard);}
		isContinuePause=false;
		isContinueForCoin=false;
		PublicHolder.Instance.GlobalData.isLineChasing=false;
		isLineStateChasing=false;
		isLineReachNinjaFoot=false;
		isLineFallOver=false;
		isLineToNotSeenPos=true;
		
		myTrans.parent= Camera.mainCamera.transform.parent;
		myTrans.localEulerAngles=Vector3.zero;
		myTrans.position=new Vector3(myTrans.position.x,200,0);
		Invoke("NinjaShowAfterDie",0.5f);
		NinjaAnim.animation.Play("fall");		
		
		// Fades the black overlay back to 0 and calls BlackATo0 on this object when the fade
		// finishes.
		if(theBlack.activeSelf)
		{iTween.ColorTo(theBlack,iTween.Hash("a",0,"time",0.1f,"oncomplete","BlackATo0","oncompletetarget",gameObject));}
		// Restores normal time after the freeze at 0 or the slow motion at 0.1. The camera script
		// is re-enabled to undo the bamboo death.
		Time.timeScale=1;
		flmoveFactor=2;
		csCamera.enabled=true;
		
		//继续游戏时，销毁竹子内部的忍者
		if(TrBambooInsideNinja!=null)
		{
			Destroy(TrBambooInsideNinja.gameObject);
		}
		
		// Restores the move rate saved at the moment of death.
		PublicHolder.Instance.GlobalData.flmoveRate=flPreMoveRate;
		
		//复活时，销毁灰尘
		if(isBambooDie)
		{
			Instantiate(ObjSmokeWhite,myTrans.position,Quaternion.identity);
			isBambooDie=false;
		}
		if(isBladeDie)
		{
			Instantiate(ObjSmokeWhite,myTrans.position,Quaternion.identity);
			isBladeDie=false;
		}
		CSAudioControl.singleAudio.PlayBGWhenContinue();
	}
	#endregion
}
