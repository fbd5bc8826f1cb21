/*
 * Drives the ninja each frame. It caps the frame time, plays the start-of-game entrance and runs
 * the global shader colour fades. While the state is Gaming it also steps the timed power-ups,
 * coin attraction, boost, dragon rush, chase line, scoring, the thunder sequence, player input and
 * vertical motion. Most behaviour is a chain of boolean phase flags: each block moves a value
 * toward a target at a fixed rate per second, then on arrival snaps it, clears its own flag and
 * sets the next. Blocks run in source order, so a flag raised early in a frame is acted on later
 * in the same frame.
 */
using System;
using UnityEngine;

public partial class CSNinja : MonoBehaviour
{
    private void Update()
    {
        // Nothing runs until the shared global data exists. Returning here skips the whole frame,
        // including the shader fades further down.
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }
        // Every rate below is multiplied by this capped step instead of Time.deltaTime. A hitch
        // therefore moves things by at most 0.035 s worth: a 0.1 s frame slides the 600/s camera
        // by 21 units, not 60.
        adjustDeltaTime = Mathf.Min(Time.deltaTime, 0.035f);
        // This is a one-shot request that is cleared after handling. If both global flags are set,
        // the board is shown twice, once with the board argument true and once with it false.
        if (this.isReadCompetitionReward)
        {
            if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
            {
                this.ShowRankRewardBoard(true);
            }
            if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
            {
                this.ShowRankRewardBoard(false);
            }
            this.isReadCompetitionReward = false;
        }
        // The isGameWillStart guard makes the per-level setup run once per entrance. It is set
        // right after the switch and put back to false when the entrance finishes and the state
        // becomes Gaming.
        if(PublicHolder.Instance.GlobalData.theGameState == GameState.GameWillStart) {
         if (!PublicHolder.Instance.GlobalData.isGameWillStart)
		{
			// Only level 0 has setup steps. Any other curLevel falls straight through to marking
			// the setup as done.
			switch (PublicHolder.Instance.GlobalData.curLevel)
			{
			case 0:
				// The current move rate is saved here. The boost and rush endings ease flmoveRate
				// back down to this value and use equality with it to decide they are finished.
				this.flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
				this.isShowNinja = true;
				this.fDragonFlyDistance = 0f;
				// With isOpenRush already set at the start, the ninja begins the run riding the
				// dragon. fDragonFlyDistance is reset, set during the dragon checks, then capped
				// at 500. The rush later ends once flDistance exceeds it.
				if (isOpenRush)
				{
					if (isOpenRush)
					{
						PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName);
						this.CheckDragonOpenRush();
					}
					if (this.fDragonFlyDistance > 500f)
					{
						this.fDragonFlyDistance = 500f;
					}
					if (this.ParLine == null)
					{
						// The trail particle system is created once and kept. The boost and rush
						// phases raise and lower its emissionRate, and destroy its GameObject when
						// they finish.
						GameObject parLineObject = (GameObject)UnityEngine.Object.Instantiate(this.ObjParLine);
						this.ParLine = parLineObject.GetComponent<ParticleSystem>();
					}
					isOpenRush = true;
					this.isRushPrepare = false;
					this.isRushForward = false;
					this.isRushBackward = false;
					this.isRushing = false;
					this.isRushEnding = false;
					// isRushInputCtl turns on the per-frame sweep of enemies behind the ninja.
					// isDisableNinjaAction blocks both touch and mouse input during the ride.
					this.isRushInputCtl = true;
					this.isDisableNinjaAction = true;
					this.AdjustDragon();
					// The dragon bonus percentage is added to Add_Other for the rush. It is
					// subtracted again when the ninja lands from the scene drop with isOpenRush
					// still set.
					this.Add_Other = this.Add_Other + this.fDragonScoreAdd;
				}
				// For Sigui the Fire skill is granted and counted at the start of every run.
				if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui)
				{
					this.isGetFire = true;
					this.AddGetAmount(DictionarySkillTime.Fire);
					this.AddSkillAmount(DictionarySkillTime.Fire);
					this.CheckFire(false, false);
				}
				this.NinjaAnim.animation.Play("fall");
				break;
			}
			PublicHolder.Instance.GlobalData.isGameWillStart = true;
		}
		// During the entrance the ninja drifts right at 10 × flmoveFactor units per second, much
		// slower than the 50 × flmoveFactor used while Gaming.
		this.myTrans.position += new Vector3(10f * adjustDeltaTime * this.flmoveFactor, 0f, 0f);
		if (this.isShowNinja)
		{
			// The camera slides at 600/s and is then snapped exactly to flXoffsetOnScreen. The
			// snap matters because the non-rush branch tests this offset with ==.
			if (this.csCamera.offsetX > this.flXoffsetOnScreen)
			{
				this.csCamera.offsetX -= 600f * adjustDeltaTime;
			}
			else
			{
				this.csCamera.offsetX = this.flXoffsetOnScreen;
			}
			// The ninja falls at a constant 300 units per second during the entrance, with no
			// easing.
			this.myTrans.Translate(Vector3.up * -300f * adjustDeltaTime, Space.World);
			if (isOpenRush)
			{
				// In rush mode the ninja is held at height 80 while the dragon flies toward
				// v3DragonPos at 2000/s. Once it is within 50 units the dragon is snapped into
				// place, the rush prepare and forward phases start, and the state becomes Gaming.
				if (this.myTrans.position.y < 80f)
				{
					this.myTrans.position = new Vector3(this.myTrans.position.x, 80f, this.myTrans.position.z);
				}
				if ((this.TrDragon.localPosition - this.v3DragonPos).magnitude > 50f)
				{
					this.TrDragon.localPosition += (this.v3DragonPos - this.TrDragon.localPosition).normalized * 2000f * adjustDeltaTime;
				}
				else
				{
					this.DragonAnim.animation["fly"].speed = 12f;
					this.isRushPrepare = true;
					this.isRushForward = true;
					this.NinjaAnim.animation.Play("drive");
					this.TrDragon.localPosition = this.v3DragonPos;
					// The height is truncated to a whole number and stored as the centre line for
					// the sine bob applied during the rush.
					this.fRushNinjaPos = (float)((int)this.myTrans.position.y);
					this.isShowNinja = false;
					PublicHolder.Instance.GlobalData.isGameWillStart = false;
					PublicHolder.Instance.GlobalData.theGameState = GameState.Gaming;
					// iFriendIndex starts at the last index of ListAllCharacter, and
					// ShowFriendNinja is invoked half a second later. An empty list gives -1 here.
					this.iFriendIndex = PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1;
					base.Invoke("ShowFriendNinja", 0.5f);
					CSAudioControl.singleAudio.PlayBGMusic();
				}
			}
			else
			{
				// Landing is detected once y is half a unit below the ground line flUpYvalue, and
				// y is then snapped onto it. That snap is what lets the exact equality test below
				// succeed.
				if (this.myTrans.position.y < this.flUpYvalue - 0.5f)
				{
					this.PlayRunAnim();
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.SmokeShow(this.p_smokedown, Quaternion.Euler(0f, 0f, 0f), -40f);
				}
				// The game starts only when both the camera offset and the height have exactly
				// reached their targets. Either one may finish first; the other frames simply
				// wait.
				if (this.csCamera.offsetX == this.flXoffsetOnScreen)
				{
					if (this.myTrans.position.y == this.flUpYvalue)
					{
						this.isShowNinja = false;
						PublicHolder.Instance.GlobalData.isGameWillStart = false;
						PublicHolder.Instance.GlobalData.theGameState = GameState.Gaming;
						this.iFriendIndex = PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1;
						base.Invoke("ShowFriendNinja", 0.5f);
						CSAudioControl.singleAudio.PlayBGMusic();
					}
				}
			}
		}
        }
		// The colour-reveal circle radius grows at 780/s, so from 0 it passes 1000 in about 1.28
		// s. It is then jumped to 10000 and the global grey factor zeroed, which ends the effect
		// for every shader reading these globals.
		if (this.isCircleChangeToColor)
		{
			if (this.fRadius < 1000f)
			{
				this.fRadius += adjustDeltaTime * 780f;
			}
			else
			{
				// The centre follows TrCirclePos every frame while the fade runs, so the circle
				// tracks a moving point.
				this.fRadius = 10000f;
				this.isCircleChangeToColor = false;
				Shader.SetGlobalFloat("_NotColor_GreyFactor", 0f);
			}
			Shader.SetGlobalFloat("_NotColor_Radius", this.fRadius);
			Shader.SetGlobalFloat("_NotColor_Center_x", this.TrCirclePos.position.x);
			Shader.SetGlobalFloat("_NotColor_Center_y", this.TrCirclePos.position.y);
		}
		// The grey circle shrinks at 5000/s, so from 10000 it takes 2 s. Once the radius is no
		// longer positive, the next frame sets it to exactly 0 and clears the flag.
		if (this.isCircleChangeToGrey)
		{
			if (this.fRadius > 0f)
			{
				this.fRadius -= adjustDeltaTime * 5000f;
			}
			else
			{
				this.fRadius = 0f;
				this.isCircleChangeToGrey = false;
			}
			Shader.SetGlobalFloat("_NotColor_Radius", this.fRadius);
			Shader.SetGlobalFloat("_NotColor_Center_x", this.TrCirclePos.position.x);
			Shader.SetGlobalFloat("_NotColor_Center_y", this.TrCirclePos.position.y);
		}
		// The full-screen grey factor drops by 2 per second, so a factor of 1 returns to full
		// colour in 0.5 s. It is clamped at 0 before the flag clears.
		if (this.isNormalChangeToColor)
		{
			this.fGreyFactor -= adjustDeltaTime * 2f;
			if (this.fGreyFactor <= 0f)
			{
				this.fGreyFactor = 0f;
				this.isNormalChangeToColor = false;
			}
			Shader.SetGlobalFloat("_NotColor_GreyFactor", this.fGreyFactor);
		}
		// Everything from here to the end of Update runs only while the game state is Gaming.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			// gameTime sums the capped step, so it runs slower than real time whenever frames take
			// longer than 0.035 s.
			this.gameTime += adjustDeltaTime;
			if (this.isUnattackable.Value)
			{
				// The invulnerability window counts down. On expiry the current head, if any, is
				// restored to unit scale.
				this.flUnattackTime -= adjustDeltaTime;
				if (this.flUnattackTime <= 0f)
				{
					this.isUnattackable.Value = false;
					if (this.theCurHead != null)
					{
						this.theCurHead.transform.localScale = Vector3.one;
					}
				}
			}
			// While the shield is up, skill time is credited to Thunder, Iphone20 or YiLeiJian,
			// checked in that order. The collider radius is raised to at least 100 for the
			// duration and dropped back to 5 on expiry.
			if (this.isProtectShield)
			{
				if (this.isGetThunder)
				{
					this.AddSkillTime(DictionarySkillTime.Thunder, adjustDeltaTime);
				}
				else if (this.isiPhone20)
				{
					this.AddSkillTime(DictionarySkillTime.Iphone20, adjustDeltaTime);
				}
				else
				{
					this.AddSkillTime(DictionarySkillTime.YiLeiJian, adjustDeltaTime);
				}
				this.flHaveProtectTime -= adjustDeltaTime;
				if (this.NinjaColider.radius < 100f)
				{
					this.NinjaColider.radius = 100f;
				}
				if (this.flHaveProtectTime <= 0f)
				{
					// On expiry the shield object is destroyed and replaced by a protectExp effect
					// aimed at the ninja's transform. The circle colour effect is then started for
					// YiLeiJian.
					this.NinjaColider.radius = 5f;
					this.isProtectShield = false;
					this.isGetThunder = false;
					this.ClearScreen();
					if (this.theProShield != null)
					{
						GameObject shieldExpObject = (GameObject)UnityEngine.Object.Instantiate(this.protectExp, this.myTrans.position, Quaternion.identity);
						shieldExpObject.GetComponent<CSClearScreen>().TrNinja = this.myTrans;
						UnityEngine.Object.Destroy(this.theProShield);
					}
					this.isProShieldWarning = false;
					this.CircleChangeToColor(SwordName.YiLeiJian, false);
				}
			}
			// While isHaveZhenYuan is set, WuMingDao skill time accrues and the collider radius is
			// at least 50. Under 2 s left, the effect's particle energy is shortened to 0.4 and it
			// is tinted red, once.
			if (this.isHaveZhenYuan)
			{
				this.AddSkillTime(DictionarySkillTime.WuMingDao, adjustDeltaTime);
				this.haveZhenYuanTime -= adjustDeltaTime;
				if (this.NinjaColider.radius < 50f)
				{
					this.NinjaColider.radius = 50f;
				}
				// The once-only guard here is isProShieldWarning, the same flag the shield block
				// clears on its own expiry.
				if (this.haveZhenYuanTime < 2f && !this.isProShieldWarning)
				{
					if (this.theZhenYuan != null)
					{
						this.theZhenYuan.particleEmitter.minEnergy = 0.4f;
						this.theZhenYuan.particleEmitter.maxEnergy = 0.4f;
						iTween.ColorTo(this.theZhenYuan, iTween.Hash(new object[]
						{
						"r",
						1f,
						"g",
						0,
						"b",
						0
						}));
					}
					this.isProShieldWarning = true;
				}
				if (this.haveZhenYuanTime <= 0f)
				{
					// On expiry the soul block is emptied, the collider returns to 5 and the
					// object is replaced by an explosion. A short 0.5 s invulnerability is then
					// granted, but only when the object still existed.
					this.csSkillUp.StartEmptySoulBlock(false, 0f);
					this.NinjaColider.radius = 5f;
					this.isHaveZhenYuan = false;
					if (this.theZhenYuan != null)
					{
						GameObject zhenYuanExpObject = (GameObject)UnityEngine.Object.Instantiate(this.protectExp, this.myTrans.position, Quaternion.identity);
						zhenYuanExpObject.GetComponent<CSClearScreen>().TrNinja = this.myTrans;
						UnityEngine.Object.Destroy(this.theZhenYuan);
						CSAudioControl.singleAudio.PlayAu_ZhenYuanExp();
						this.NinjaUnattck(0.5f, false);
					}
					this.isProShieldWarning = false;
				}
			}
			// Coins within 30 units are handed to their CSCoin to fly to the ninja and reparented
			// under the camera's parent. The break means at most one coin is taken per frame, and
			// no index is visited after RemoveAt shifts the list.
			if (PublicHolder.Instance.GlobalData.AllCoins.Count > 0)
			{
				for (int i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
				{
					if ((this.myTrans.position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < 30f)
					{
						PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = this.myTrans;
						PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;
						PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = UnityEngine.Camera.mainCamera.transform.parent;
						PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
						break;
					}
				}
			}
			// The wide 200-unit pull is active under auto-get, boost, thunder or rush. It also
			// takes at most one coin per frame, and Magnet skill time is credited only when
			// auto-get and isGetMagnet are both set.
			if (PublicHolder.Instance.GlobalData.isAutoGetCoin || isOnBoosting || this.isThundering || isOpenRush)
			{
				if (PublicHolder.Instance.GlobalData.isAutoGetCoin && this.isGetMagnet)
				{
					this.AddSkillTime(DictionarySkillTime.Magnet, adjustDeltaTime);
				}
				for (int j = 0; j < PublicHolder.Instance.GlobalData.AllCoins.Count; j++)
				{
					if ((this.myTrans.position - PublicHolder.Instance.GlobalData.AllCoins[j].transform.position).magnitude < 200f)
					{
						PublicHolder.Instance.GlobalData.AllCoins[j].transform.GetComponent<CSCoin>().TargetNinja = this.myTrans;
						PublicHolder.Instance.GlobalData.AllCoins[j].transform.GetComponent<CSCoin>().isToNinja = true;
						PublicHolder.Instance.GlobalData.AllCoins[j].transform.parent = UnityEngine.Camera.mainCamera.transform.parent;
						PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(j);
						break;
					}
				}
				// This timer counts down whenever the block runs, not just under auto-get. During
				// a boost it keeps going below zero, which the thunder ending later checks with <=
				// 0.
				this.flHaveAutoCoinTime -= adjustDeltaTime;
				if (this.flHaveAutoCoinTime < 2f && !this.isCoinFollowWarning)
				{
					this.isCoinFollowWarning = true;
					if (this.theCoinFollow != null)
					{
						this.CoinFollowWarning();
					}
				}
				// At zero only auto-get and the magnet turn off. Boost, thunder or rush still keep
				// the 200-unit pull running.
				if (this.flHaveAutoCoinTime <= 0f)
				{
					this.isGetMagnet = false;
					this.isCoinFollowWarning = false;
					if (this.theCoinFollow != null)
					{
						UnityEngine.Object.Destroy(this.theCoinFollow);
					}
					PublicHolder.Instance.GlobalData.isAutoGetCoin = false;
				}
			}
			// Boost runs as four phases in order: waiting, ramping in, holding, then ramping out.
			// The wait lasts until the ninja sits exactly on one of the two lines, which the
			// landing snaps make reachable.
			if (isOnBoosting)
			{
				if (this.isWaitBoosting)
				{
					if (this.myTrans.position.y == this.flUpYvalue || this.myTrans.position.y == this.flDownYvalue)
					{
						this.ObjCameraShadow.SetActive(true);
						this.NinjaAnim.animation.Play("rush");
						this.isWaitBoosting = false;
						this.isToBoostPlace = true;
						if (!this.isThundering)
						{
							for (int k = 0; k < this.theShadow.Length; k++)
							{
								this.theShadow[k].GetComponent<CSNinjaShadowBehaviour>().ShadowToPlace();
							}
						}
					}
				}
				// During ramp-in, emission climbs to 50, flmoveRate to 5 and flmoveFactor to 8,
				// while the camera zooms to an orthographic size of 90 at 30/s. The zoom alone
				// ends this phase: from 120 it takes 1 s.
				if (this.isToBoostPlace)
				{
					if (this.ParLine.emissionRate < 50f)
					{
						this.ParLine.emissionRate += adjustDeltaTime * 50f;
					}
					if (PublicHolder.Instance.GlobalData.flmoveRate < 5f)
					{
						PublicHolder.Instance.GlobalData.flmoveRate += adjustDeltaTime * 30f;
					}
					else
					{
						PublicHolder.Instance.GlobalData.flmoveRate = 5f;
					}
					if (this.flmoveFactor < 8f)
					{
						this.flmoveFactor += 30f * adjustDeltaTime;
					}
					else
					{
						this.flmoveFactor = 8f;
					}
					if (UnityEngine.Camera.mainCamera.orthographicSize > 90f)
					{
						UnityEngine.Camera.mainCamera.orthographicSize -= adjustDeltaTime * 30f;
					}
					else
					{
						UnityEngine.Camera.mainCamera.orthographicSize = 90f;
						this.isToBoostPlace = false;
						this.isBoosting = true;
					}
				}
				if (this.isBoosting)
				{
					this.AddSkillTime(DictionarySkillTime.Boost, adjustDeltaTime);
					// The hold phase burns flHaveBoostTime. At zero the shadows are told to get
					// ready to hide and the ramp-out begins.
					this.flHaveBoostTime -= adjustDeltaTime;
					if (this.flHaveBoostTime <= 0f)
					{
						this.isBoosting = false;
						this.isBoostWillEnd = true;
						for (int l = 0; l < this.theShadow.Length; l++)
						{
							this.theShadow[l].GetComponent<CSNinjaShadowBehaviour>().ShadowReadyToHide();
						}
					}
				}
				// Ramp-out reverses the ramps: factor back to 2, move rate back to flPreMoveRate,
				// zoom back to 120. It finishes only when both zoom and rate equal their targets,
				// which works because each else-branch snaps the value exactly.
				if (this.isBoostWillEnd)
				{
					if (this.ParLine.emissionRate > 0f)
					{
						this.ParLine.emissionRate -= adjustDeltaTime * 50f;
					}
					if (this.flmoveFactor > 2f)
					{
						this.flmoveFactor -= 30f * adjustDeltaTime;
					}
					else
					{
						this.flmoveFactor = 2f;
					}
					if (PublicHolder.Instance.GlobalData.flmoveRate > this.flPreMoveRate)
					{
						PublicHolder.Instance.GlobalData.flmoveRate -= adjustDeltaTime * 30f;
					}
					else
					{
						PublicHolder.Instance.GlobalData.flmoveRate = this.flPreMoveRate;
					}
					if (UnityEngine.Camera.mainCamera.orthographicSize < 120f)
					{
						UnityEngine.Camera.mainCamera.orthographicSize += adjustDeltaTime * 30f;
					}
					else
					{
						UnityEngine.Camera.mainCamera.orthographicSize = 120f;
					}
					if (UnityEngine.Camera.mainCamera.orthographicSize == 120f && PublicHolder.Instance.GlobalData.flmoveRate == this.flPreMoveRate)
					{
						this.isBoostWillEnd = false;
						this.NinjaColider.radius = 5f;
						isOnBoosting = false;
						base.Invoke("DisableShadowCamera", 1f);
						if (this.ParLine != null)
						{
							UnityEngine.Object.Destroy(this.ParLine.gameObject);
						}
						this.NinjaUnattck(1f, false);
						this.ClearScreen();
						this.CircleChangeToColor(SwordName.HeiFengJian, false);
						this.PlayRunAnim();
						// When the boost ends, a height of -32 or above sends the ninja falling to
						// the upper line. Anything lower sends it rising to the lower line through
						// isToLineDown.
						if (this.myTrans.position.y >= -32f)
						{
							this.isDown = true;
						}
						else
						{
							this.isDown = false;
							this.isToLineDown = true;
						}
					}
				}
			}
			// During the rush, each frame every active enemy whose x is behind the ninja's is
			// turned into energy and sent DestroySelf. Both lists are walked from the last index
			// down and null entries are skipped.
			if (isOpenRush)
			{
				this.AddSkillTime(DictionarySkillTime.OpenRush, adjustDeltaTime);
				if (this.isRushInputCtl)
				{
					for (int m = PublicHolder.Instance.GlobalData.AllSmallEnemys.Count - 1; m >= 0; m--)
					{
						if (PublicHolder.Instance.GlobalData.AllSmallEnemys[m] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[m].activeSelf)
						{
							if (PublicHolder.Instance.GlobalData.AllSmallEnemys[m].transform.position.x < this.myTrans.position.x)
							{
								this.EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllSmallEnemys[m].transform.position, 3, false, false);
								PublicHolder.Instance.GlobalData.AllSmallEnemys[m].SendMessage("DestroySelf");
							}
						}
					}
					for (int n = PublicHolder.Instance.GlobalData.AllEnemys.Count - 1; n >= 0; n--)
					{
						if (PublicHolder.Instance.GlobalData.AllEnemys[n] != null && PublicHolder.Instance.GlobalData.AllEnemys[n].activeSelf)
						{
							if (PublicHolder.Instance.GlobalData.AllEnemys[n].transform.position.x < this.myTrans.position.x)
							{
								this.EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllEnemys[n].transform.position, 3, true, false);
								PublicHolder.Instance.GlobalData.AllEnemys[n].SendMessage("DestroySelf");
							}
						}
					}
					// A friend ninja on screen that falls behind is dismissed and a friend coin is
					// spawned. The coin is parented to the camera so it travels with the view, and
					// CustomerExp runs after 0.08 s.
					if (this.TrFriendNinja.GetComponent<CSNinjaCustomer>().isShowOnScreen)
					{
						if (this.TrFriendNinja.position.x < this.myTrans.position.x && this.TrFriendNinja.gameObject.activeSelf)
						{
							base.Invoke("CustomerExp", 0.08f);
							this.TrFriendNinja.gameObject.SendMessage("DismissOnScreen");
							GameObject friendCoinObject = (GameObject)UnityEngine.Object.Instantiate(this.ObjFriendCoin, this.TrFriendNinja.transform.position + new Vector3(0f, 0f, -30f), Quaternion.identity);
							friendCoinObject.transform.parent = UnityEngine.Camera.mainCamera.transform;
						}
					}
				}
				// Prepare ramps flmoveRate to 5 at 60/s and flmoveFactor to 8 at 30/s. Only the
				// factor ends the phase: from 2 that takes 0.2 s.
				if (this.isRushPrepare)
				{
					if (PublicHolder.Instance.GlobalData.flmoveRate < 5f)
					{
						PublicHolder.Instance.GlobalData.flmoveRate += 60f * adjustDeltaTime;
					}
					else
					{
						PublicHolder.Instance.GlobalData.flmoveRate = 5f;
					}
					if (this.flmoveFactor < 8f)
					{
						this.flmoveFactor += 30f * adjustDeltaTime;
					}
					else
					{
						this.isRushPrepare = false;
						this.flmoveFactor = 8f;
					}
					if (this.ParLine.emissionRate < 50f)
					{
						this.ParLine.emissionRate += adjustDeltaTime * 50f;
					}
				}
				if (this.isRushForward)
				{
					// The camera offset decays in proportion to itself, like an ease-out. At 100
					// with a 0.02 s step it loses 20 and becomes 80, and the phase ends at 20 or
					// below.
					if (this.csCamera.offsetX > 20f)
					{
						this.csCamera.offsetX -= this.csCamera.offsetX * 10f * adjustDeltaTime;
					}
					else
					{
						this.isRushForward = false;
						this.isRushBackward = true;
					}
				}
				if (this.isRushBackward)
				{
					// The camera then returns at 100/s to its normal offset, and the snap there
					// starts the main isRushing phase.
					if (this.csCamera.offsetX < this.flXoffsetOnScreen)
					{
						this.csCamera.offsetX += adjustDeltaTime * 100f;
					}
					else
					{
						this.isRushBackward = false;
						this.isRushing = true;
						this.csCamera.offsetX = this.flXoffsetOnScreen;
					}
				}
				if (this.isRushPrepare || this.isRushing)
				{
					// The angle advances 2π per second, giving one full bob per second with an
					// amplitude of 5 around fRushNinjaPos.
					this.fRushAngle += adjustDeltaTime * 3.14159274f * 2f;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.fRushNinjaPos + Mathf.Sin(this.fRushAngle) * 5f, this.myTrans.position.z);
				}
				// The rush ends once the run distance passes the dragon's allotted distance. The
				// enemy sweep stops at the same moment.
				if (this.isRushing && this.flDistance > this.fDragonFlyDistance)
				{
					this.isRushing = false;
					this.isRushEnding = true;
					this.isRushInputCtl = false;
				}
				if (this.isRushEnding)
				{
					if (this.ParLine.emissionRate > 0f)
					{
						this.ParLine.emissionRate -= adjustDeltaTime * 50f;
					}
					if (this.flmoveFactor > 2f)
					{
						this.flmoveFactor -= 30f * adjustDeltaTime;
					}
					else
					{
						this.flmoveFactor = 2f;
					}
					// When the move rate is back at its saved value, the dragon is sent out and
					// the trail is destroyed. isOpenRush stays set; in this method it is only
					// cleared by the scene-drop landing.
					if (PublicHolder.Instance.GlobalData.flmoveRate > this.flPreMoveRate)
					{
						PublicHolder.Instance.GlobalData.flmoveRate -= 30f * adjustDeltaTime;
					}
					else
					{
						this.DragonAnim.animation["fly"].speed = 10f;
						this.DragonOut();
						PublicHolder.Instance.GlobalData.flmoveRate = this.flPreMoveRate;
						this.flmoveFactor = 2f;
						if (this.ParLine != null)
						{
							UnityEngine.Object.Destroy(this.ParLine.gameObject);
						}
						this.isRushEnding = false;
					}
				}
			}
			// The chase line first has the camera retreat to an offset of 180 at 400/s, then creep
			// back at 40/s. Meanwhile the chase point advances at a speed equal to its gap behind
			// the ninja, at least 20/s, so it closes fast when far away.
			if (this.isLineStateChasing)
			{
				if (this.isNinjaRetreat)
				{
					if (this.csCamera.offsetX < 180f)
					{
						this.csCamera.offsetX += 400f * adjustDeltaTime;
					}
					else
					{
						this.isNinjaRetreat = false;
						this.isNinjaGoForward = true;
					}
				}
				if (this.isNinjaGoForward)
				{
					if (this.csCamera.offsetX > this.flXoffsetOnScreen)
					{
						this.csCamera.offsetX -= 40f * adjustDeltaTime;
					}
					else
					{
						this.csCamera.offsetX = this.flXoffsetOnScreen;
						this.isNinjaGoForward = false;
					}
				}
				if (!this.isLineReachNinjaFoot)
				{
					if (this.TrLineChasePoint.position.x < this.TrLineNinjaFoot.position.x)
					{
						float chaseStep = this.myTrans.position.x - this.TrLineChasePoint.position.x;
						if (chaseStep < 20f)
						{
							chaseStep = 20f;
						}
						this.TrLineChasePoint.position += new Vector3(chaseStep * adjustDeltaTime, 0f, 0f);
					}
					else
					{
						this.isLineReachNinjaFoot = true;
						this.TrLineChasePoint.position = this.TrLineNinjaFoot.position;
					}
				}
				else
				{
					// Once at the foot, the chase point slides from the foot back toward
					// TrLineNotSeen as flCurChaseTime runs out. With 3 s left and a divisor of 4
					// it sits 75% of the way from NotSeen to the foot. The divisor is never below
					// 4.
					this.flCurChaseTime -= adjustDeltaTime;
					if (this.flCurChaseTime > 0f)
					{
						if (this.fFixChaseTime <= 4f)
						{
							this.fFixChaseTime = 4f;
						}
						this.TrLineChasePoint.position = new Vector3(this.TrLineNotSeen.position.x + this.flCurChaseTime / this.fFixChaseTime * (this.TrLineNinjaFoot.position.x - this.TrLineNotSeen.position.x), this.TrLineChasePoint.position.y, this.TrLineChasePoint.position.z);
					}
					else
					{
						this.TrLineChasePoint.position = this.TrLineNotSeen.position;
						this.isLineStateChasing = false;
						this.isLineReachNinjaFoot = false;
						PublicHolder.Instance.GlobalData.isLineChasing = false;
					}
				}
			}
			// When the line falls over, the chase point advances at twice its distance to
			// TrLineOverPos, never under 100/s. Once the ninja drops below -400 the continue
			// button is shown and this phase stops.
			if (this.isLineFallOver)
			{
				if (this.TrLineChasePoint.position.x < this.TrLineOverPos.position.x)
				{
					float overStep = (this.TrLineOverPos.position - this.TrLineChasePoint.position).magnitude;
					if (overStep < 50f)
					{
						overStep = 50f;
					}
					this.TrLineChasePoint.position += new Vector3(overStep * adjustDeltaTime * 2f, 0f, 0f);
				}
				if (this.myTrans.position.y < -400f)
				{
					this.isLineFallOver = false;
					this.ContinueBtnShow();
				}
			}
			if (this.isLineToNotSeenPos)
			{
				// The chase point returns to its hidden spot at 150/s and is snapped there.
				if (this.TrLineChasePoint.position.x > this.TrLineNotSeen.position.x)
				{
					this.TrLineChasePoint.position -= new Vector3(150f * adjustDeltaTime, 0f, 0f);
				}
				else
				{
					this.isLineToNotSeenPos = false;
					this.TrLineChasePoint.position = this.TrLineNotSeen.position;
				}
			}
			// Foot smoke appears only while y exactly equals one of the two line heights, so
			// airborne frames emit none.
			if (this.myTrans.position.y == this.flUpYvalue)
			{
				this.SmokeShow(this.p_smokefoot, Quaternion.Euler(0f, 180f, 0f), -47f);
			}
			else if (this.myTrans.position.y == this.flDownYvalue)
			{
				this.SmokeShow(this.p_smokefoot, Quaternion.Euler(0f, 0f, 180f), -62f);
			}
			// Forward speed is 50 × flmoveFactor per second: 100/s at factor 2 and 400/s at the
			// boost cap of 8.
			this.myTrans.position += new Vector3(50f * adjustDeltaTime * this.flmoveFactor, 0f, 0f);
			// Distance per frame is step × (50 × factor − (100 − rate × base rate)) × 0.05. With
			// factor 2 and a rate product of 100 that is 5 per second, and score base gains 40
			// times that, 200 per second. A low rate product can make the gain negative.
			this.fDisAdd = adjustDeltaTime * (this.flmoveFactor * 50f - (100f - PublicHolder.Instance.GlobalData.flmoveRate * PublicHolder.Instance.GlobalData.flBaseMoveRate)) * 0.05f;
			this.flDistance += this.fDisAdd;
			this.AddScoreBase(this.fDisAdd * 40f);
			// Every fifth frame, outside the tutorial, the score label is refreshed; speed mode
			// shows half the total. The gain since the last sample feeds each bonus pool by its
			// percentage: a gain of 200 with Add_Other at 10 adds 20 to Score_Other.
			if (Time.frameCount % 5 == 0 && PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial)
			{
				if (!PublicHolder.Instance.GlobalData.isSpeedMode)
				{
					this.STScore.Text = ((int)this.Score_Total).ToString();
				}
				else
				{
					this.STScore.Text = ((int)(this.Score_Total * 0.5f)).ToString();
				}
				float scoreGain = this.Score_Total - this.Score_Before;
				this.Score_LevelAdd += scoreGain * this.Add_Level * 0.01f;
				this.Score_Character += scoreGain * this.Add_Character * 0.01f;
				this.Score_Weapon += scoreGain * this.Add_Weapon * 0.01f;
				this.Score_Other += scoreGain * this.Add_Other * 0.01f;
				this.Score_Before = this.Score_Total;
			}
			if (this.isThundering)
			{
				if (this.isiPhone20)
				{
					this.AddSkillTime(DictionarySkillTime.Iphone20, adjustDeltaTime);
				}
				else
				{
					this.AddSkillTime(DictionarySkillTime.GuangJian, adjustDeltaTime);
				}
				this.ThunderTime += adjustDeltaTime;
				// Thunder has two stages of jumps. Each jump waits out ThunderDown, then teleports
				// the ninja to a camera-relative point while keeping its z, and draws a line from
				// the old position to the new one.
				if (this.iFirstStage < this.ThunderFirstStage.Length)
				{
					this.ThunderDown -= adjustDeltaTime;
					if (this.ThunderDown < 0f)
					{
						Vector3 lineStart = this.myTrans.position;
						Vector3 lineEnd = UnityEngine.Camera.main.transform.position + this.ThunderFirstStage[this.iFirstStage];
						this.myTrans.position = new Vector3(lineEnd.x, lineEnd.y, lineStart.z);
						// The line object sits at the midpoint, rotated by atan2 converted to
						// degrees, with a collider 160 longer than the jump. A jump from (0,0) to
						// (300,400) gives a length of 500, a collider of 660 and about 53.13°.
						GameObject thunderLine = UnityEngine.Object.Instantiate(this.thuLine, (this.myTrans.position + lineStart) / 2f, Quaternion.identity) as GameObject;
						thunderLine.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(this.myTrans.position.y - lineStart.y, this.myTrans.position.x - lineStart.x) * 57.29578f);
						thunderLine.GetComponent<BoxCollider>().size = new Vector3((this.myTrans.position - lineStart).magnitude + 160f, 50f, 10f);
						thunderLine.GetComponent<LineRenderer>().SetPosition(0, lineStart);
						thunderLine.GetComponent<LineRenderer>().SetPosition(1, this.myTrans.position);
						CSAudioControl.singleAudio.PlayAu_ThuHit();
						// Above -55 the ninja falls back to the upper line. Lower than that it is
						// flipped and sent to the lower line.
						if (this.myTrans.position.y > -55f)
						{
							this.NinjaAnim.animation.Play("fall");
							this.isDown = true;
						}
						else
						{
							this.NinjaAnim.animation.Play("fall");
							this.myTrans.localEulerAngles = new Vector3(180f, 0f, 0f);
							this.isToLineDown = true;
						}
						this.iFirstStage++;
						// After the last first-stage point the gap switches to SecondStageTimeGap,
						// and the second stage starts from index 0.
						if (this.iFirstStage < this.ThunderFirstStage.Length)
						{
							this.ThunderDown = this.FirstStageTimeGap;
						}
						else
						{
							this.ThunderDown = this.SecondStageTimeGap;
							this.iSecondStage = 0;
						}
					}
				}
				else if (this.iSecondStage < Mathf.Min(this.iThunderNum, this.ThunderSecondStage.Length))
				{
					this.ThunderDown -= adjustDeltaTime;
					if (this.ThunderDown < 0f)
					{
						Vector3 lineStart = this.myTrans.position;
						Vector3 lineEnd = UnityEngine.Camera.main.transform.position + this.ThunderSecondStage[this.iSecondStage];
						this.myTrans.position = new Vector3(lineEnd.x, lineEnd.y, lineStart.z);
						GameObject thunderLine = UnityEngine.Object.Instantiate(this.thuLine, (this.myTrans.position + lineStart) / 2f, Quaternion.identity) as GameObject;
						thunderLine.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(this.myTrans.position.y - lineStart.y, this.myTrans.position.x - lineStart.x) * 57.29578f);
						thunderLine.GetComponent<BoxCollider>().size = new Vector3((this.myTrans.position - lineStart).magnitude + 160f, 50f, 10f);
						thunderLine.GetComponent<LineRenderer>().SetPosition(0, lineStart);
						thunderLine.GetComponent<LineRenderer>().SetPosition(1, this.myTrans.position);
						CSAudioControl.singleAudio.PlayAu_ThuHit();
						if (this.myTrans.position.y > -55f)
						{
							this.NinjaAnim.animation.Play("fall");
							this.isDown = true;
						}
						else
						{
							this.NinjaAnim.animation.Play("fall");
							this.myTrans.localEulerAngles = new Vector3(180f, 0f, 0f);
							this.isToLineDown = true;
						}
						this.iSecondStage++;
						this.ThunderDown = this.SecondStageTimeGap;
					}
				}
				else
				{
					// When both stages are done, the ninja gets 1 s of invulnerability, ThunderExp
					// follows after 0.5 s, and auto-coin collection turns on.
					this.NinjaUnattck(1f, false);
					base.Invoke("ThunderExp", 0.5f);
					if (this.theThuShield != null)
					{
						this.theThuShield.GetComponent<CSI_thuShield>().DestroyThunder();
					}
					if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20 && this.isiPhone20)
					{
                                         // With the IPHONE20 sword, auto-coin time is the weapon
                                         // skill time minus the time the thunder took: 10 s minus
                                         // 4 s gives 6 s. Otherwise it becomes 1.5 s, or 1.5 s is
                                         // added to any positive time left.
                                         this.flHaveAutoCoinTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime() - this.ThunderTime;
                                    }
					else if (this.flHaveAutoCoinTime <= 0f)
					{
						this.flHaveAutoCoinTime = 1.5f;
					}
					else
					{
						this.flHaveAutoCoinTime += 1.5f;
					}
					PublicHolder.Instance.GlobalData.isAutoGetCoin = true;
					this.isThundering = false;
				}
			}
			// Touch control (operation mode 0) handles only the first touch that began this frame,
			// because of the break. The side is decided by a raycast onto the screenArea layer and
			// the screen's half width; a touch that misses the layer picks no side.
			if (Input.touchCount > 0 && !this.isDisableNinjaAction && !PublicHolder.Instance.GlobalData.isBtnClick && !this.isDying && PublicHolder.Instance.GlobalData.iOperationMode == 0 && !isTutorialNotControl)
			{
				for (int touchIndex = 0; touchIndex < Input.touchCount; touchIndex++)
				{
					if (Input.GetTouch(touchIndex).phase == TouchPhase.Began)
					{
						this.prePos = Input.GetTouch(touchIndex).position;
						// For the monkey, a new touch during cloud flight (three or more jumps)
						// ends the flight and starts a fall before the side logic runs.
						if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value >= 3)
						{
							this.HideCloud();
							this.NinjaAnim.animation.Play("fall");
							this.isFly = false;
							this.isDown = true;
						}
						bool isRightSide = false;
						bool isLeftSide = false;
						Ray ray = UnityEngine.Camera.mainCamera.ScreenPointToRay(this.prePos);
						RaycastHit raycastHit;
						if (Physics.Raycast(ray, out raycastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("screenArea")) && raycastHit.collider.tag == "screenArea")
						{
							if (this.prePos.x > (float)(Screen.width / 2))
							{
								if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
								{
									// In the tutorial without free move, a touch on the wrong side
									// returns from Update outright. The rest of that frame,
									// including all vertical motion, is skipped.
									if (this.iFingerTag != 1)
									{
										return;
									}
									this.ContinueTutorial();
								}
								this.ActiveRightBtn();
								isRightSide = true;
							}
							else
							{
								if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
								{
									if (this.iFingerTag != 2)
									{
										return;
									}
									this.ContinueTutorial();
								}
								isLeftSide = true;
								this.ActiveLeftBtn();
							}
						}
						if (isRightSide)
						{
							// The right side counts a jump. On or above the upper line, the first
							// jump rises 70 and the second rises 50 with a spin. A third is
							// allowed for XiaoShimei and Baifa, and the monkey's third starts
							// cloud flight. During a boost the count still rises but no jump
							// starts.
							this.jumpCount.Value++;
							if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey)
							{
								if (this.jumpCount.Value <= 1)
								{
									this.ObjPressRight.GetComponent<PackedSprite>().DoAnim(0);
								}
								else
								{
									this.ObjPressRight.GetComponent<PackedSprite>().DoAnim(2);
								}
							}
							if (this.myTrans.position.y >= this.flUpYvalue)
							{
								if (!isOnBoosting)
								{
									if (this.jumpCount.Value <= 2)
									{
										this.TotalJumpCount++;
										this.preYValue = this.myTrans.position.y;
										if (this.jumpCount.Value == 1)
										{
											this.intYLimit = 70;
											this.NinjaAnim.animation.Play("jump");
											CSAudioControl.singleAudio.PlayAu_1jump();
											this.SmokeShow(this.p_smokejump, Quaternion.Euler(0f, 0f, 0f), -27f);
										}
										else
										{
											this.intYLimit = 50;
											this.NinjaAnim.animation.Play("jump2");
											CSAudioControl.singleAudio.PlayAu_2jump();
											this.isRotate = true;
											this.SmokeShow(this.p_smokejump2, Quaternion.Euler(0f, 180f, 0f), this.myTrans.position.y - 5f);
										}
										this.isJump = true;
										this.isDown = false;
									}
									if (this.jumpCount.Value == 3 && (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei || PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa))
									{
										this.TotalJumpCount++;
										this.preYValue = this.myTrans.position.y;
										this.intYLimit = 50;
										this.NinjaAnim.animation.Play("jump2");
										CSAudioControl.singleAudio.PlayAu_2jump();
										this.isRotate = true;
										this.SmokeShow(this.p_smokejump2, Quaternion.Euler(0f, 180f, 0f), this.myTrans.position.y - 5f);
										this.isJump = true;
										this.isDown = false;
									}
									if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value == 3)
									{
										this.NinjaAnim.animation.Play("wukong");
										this.isRotate = false;
										this.isJump = false;
										this.isDown = false;
										this.ShowCloud();
										this.isFly = true;
									}
								}
							}
							else
							{
								// Below the upper line, meaning on the lower line, the right side
								// flips the ninja back up through is0Degree.
								this.TotalJumpCount++;
								CSAudioControl.singleAudio.PlayAu_Rotate0();
								this.NinjaAnim.animation.Play("jump2");
								this.isSkyToOtherSide = false;
								this.isRotate = true;
								this.is0Degree = true;
								this.is180Degree = false;
							}
						}
						if (isLeftSide)
						{
							// The left side at or below the upper line starts a flip down to the
							// lower line. When airborne, and not boosting, it dives through to the
							// lower line instead and ends any monkey cloud flight.
							if (this.myTrans.position.y <= this.flUpYvalue)
							{
								this.isJump = false;
								this.isDown = false;
								this.is180Degree = true;
								this.TotalRollDownCount++;
								this.is0Degree = false;
								this.isRotate = true;
								this.NinjaAnim.animation.Play("jump2");
								CSAudioControl.singleAudio.PlayAu_Rotate180();
							}
							else if (!isOnBoosting)
							{
								this.isJump = false;
								this.isDown = false;
								this.is180Degree = false;
								this.is0Degree = false;
								this.isSkyToOtherSide = true;
								this.TotalRollDownCount++;
								this.isRotate = true;
								this.NinjaAnim.animation.Play("jump2");
								if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value >= 3)
								{
									this.HideCloud();
									this.jumpCount.Value = 0;
								}
								CSAudioControl.singleAudio.PlayAu_RotateSky();
							}
						}
						break;
					}
					// On release, the button deactivated is chosen from prePos, the last touch
					// that began, not from this touch's own position.
					if (Input.GetTouch(touchIndex).phase == TouchPhase.Ended)
					{
						if (this.prePos.x > (float)(Screen.width / 2))
						{
							this.DeactiveRightBtn();
						}
						else
						{
							this.DeactiveLeftBtn();
						}
					}
				}
			}
			// Mouse control (operation mode 1) uses swipes. A second press within 0.3 s of real
			// time calls CheckIfTiggerSkill. The window uses realtimeSinceStartup, so it is
			// unaffected by the capped game step.
			if (PublicHolder.Instance.GlobalData.iOperationMode == 1)
			{
				if (Input.GetMouseButtonDown(0) && !this.isDisableNinjaAction && !PublicHolder.Instance.GlobalData.isBtnClick && !this.isDying && !isTutorialNotControl)
				{
					this.prePos = Input.mousePosition;
					if (!this.isTouchForBlade)
					{
						this.isTouchForBlade = true;
						this.flTouchBladeTime = Time.realtimeSinceStartup;
					}
					else
					{
						this.CheckIfTiggerSkill();
					}
					if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value >= 3)
					{
						this.HideCloud();
						this.NinjaAnim.animation.Play("fall");
						this.isFly = false;
						this.isDown = true;
					}
				}
				if (this.isTouchForBlade && Time.realtimeSinceStartup - 0.3f >= this.flTouchBladeTime)
				{
					this.isTouchForBlade = false;
				}
				// While held, a drag of 10 pixels up acts like the right side and 10 down like the
				// left. isScreenAction limits each press to one action until the button is
				// released. Unlike touch mode, this also requires no active thunder.
				if (Input.GetMouseButton(0) && !this.isDisableNinjaAction && !this.isThundering && !PublicHolder.Instance.GlobalData.isBtnClick && !this.isDying && !isTutorialNotControl)
				{
					this.upPos = Input.mousePosition;
					this.movePos = this.upPos - this.prePos;
					if (this.movePos.y >= 10f && !this.isScreenAction)
					{
						if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
						{
							if (this.iFingerTag != 1)
							{
								return;
							}
							this.ContinueTutorial();
						}
						this.jumpCount.Value++;
						if (this.myTrans.position.y >= this.flUpYvalue)
						{
							if (!isOnBoosting)
							{
								if (this.jumpCount.Value <= 2)
								{
									this.TotalJumpCount++;
									this.preYValue = this.myTrans.position.y;
									if (this.jumpCount.Value == 1)
									{
										this.intYLimit = 70;
										this.NinjaAnim.animation.Play("jump");
										CSAudioControl.singleAudio.PlayAu_1jump();
										this.SmokeShow(this.p_smokejump, Quaternion.Euler(0f, 0f, 0f), -27f);
									}
									else
									{
										this.intYLimit = 50;
										this.NinjaAnim.animation.Play("jump2");
										CSAudioControl.singleAudio.PlayAu_2jump();
										this.isRotate = true;
										this.SmokeShow(this.p_smokejump2, Quaternion.Euler(0f, 180f, 0f), this.myTrans.position.y - 5f);
									}
									this.isJump = true;
									this.isDown = false;
								}
								if (this.jumpCount.Value == 3 && (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei || PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa))
								{
									this.TotalJumpCount++;
									this.preYValue = this.myTrans.position.y;
									this.intYLimit = 50;
									this.NinjaAnim.animation.Play("jump2");
									CSAudioControl.singleAudio.PlayAu_2jump();
									this.isRotate = true;
									this.SmokeShow(this.p_smokejump2, Quaternion.Euler(0f, 180f, 0f), this.myTrans.position.y - 5f);
									this.isJump = true;
									this.isDown = false;
								}
								if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value == 3)
								{
									this.NinjaAnim.animation.Play("wukong");
									this.isRotate = false;
									this.isJump = false;
									this.isDown = false;
									this.ShowCloud();
									this.isFly = true;
								}
							}
						}
						else
						{
							this.TotalJumpCount++;
							CSAudioControl.singleAudio.PlayAu_Rotate0();
							this.NinjaAnim.animation.Play("jump2");
							this.isSkyToOtherSide = false;
							this.isRotate = true;
							this.is0Degree = true;
							this.is180Degree = false;
						}
						this.isScreenAction = true;
					}
					else if (this.movePos.y <= -10f && !this.isScreenAction)
					{
						if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
						{
							if (this.iFingerTag != 2)
							{
								return;
							}
							this.ContinueTutorial();
						}
						if (this.myTrans.position.y <= this.flUpYvalue)
						{
							this.isJump = false;
							this.isDown = false;
							this.is180Degree = true;
							this.TotalRollDownCount++;
							this.is0Degree = false;
							this.isRotate = true;
							this.NinjaAnim.animation.Play("jump2");
							CSAudioControl.singleAudio.PlayAu_Rotate180();
						}
						else if (!isOnBoosting)
						{
							this.isJump = false;
							this.isDown = false;
							this.is180Degree = false;
							this.is0Degree = false;
							this.isSkyToOtherSide = true;
							this.TotalRollDownCount++;
							this.isRotate = true;
							this.NinjaAnim.animation.Play("jump2");
							if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey && this.jumpCount.Value >= 3)
							{
								this.HideCloud();
								this.jumpCount.Value = 0;
							}
							CSAudioControl.singleAudio.PlayAu_RotateSky();
						}
						this.isScreenAction = true;
					}
				}
				if (Input.GetMouseButtonUp(0) && !this.isDisableNinjaAction && !this.isThundering && !PublicHolder.Instance.GlobalData.isBtnClick && !this.isDying)
				{
					// A release after an action clears both the swipe latch and the double-tap
					// window.
					if (!this.isScreenAction)
					{
						this.upPos = Input.mousePosition;
						this.movePos = this.upPos - this.prePos;
					}
					else
					{
						this.isTouchForBlade = false;
						this.isScreenAction = false;
					}
				}
			}
			if (this.isDragonNinjaDown)
			{
				// The ninja sinks with speed eased toward -30, moving at twice that speed in world
				// up units.
				this.speed = iTween.FloatUpdate(this.speed, -30f, 8f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 2f, Space.World);
			}
			if (this.isDragonToNinja)
			{
				// The dragon homes in at 1500/s, and within 50 units it snaps and the ninja starts
				// riding. flDragonNinjaPos is the climb rate that reaches height 70 in about one
				// second: from y -30 it rises at 100/s.
				if ((this.TrDragon.localPosition - this.v3DragonPos).magnitude > 50f)
				{
					this.myTrans.localEulerAngles = Vector3.zero;
					this.NinjaAnim.animation.Play("fall");
					this.TrDragon.localPosition += (this.v3DragonPos - this.TrDragon.localPosition).normalized * 1500f * adjustDeltaTime;
				}
				else
				{
					this.myTrans.localEulerAngles = Vector3.zero;
					this.NinjaAnim.animation.Play("drive");
					this.flDragonNinjaPos = 70f - this.myTrans.position.y;
					this.isDragonNinjaDown = false;
					this.isDragonNinjaToPos1 = true;
					this.TrDragon.localPosition = this.v3DragonPos;
					this.isDragonToNinja = false;
					this.csEnemy.EndInitEnemy();
					this.ClearScreen();
					this.PhenixFireTrigger();
					base.Invoke("ClearScreenWhenFlyToSky", 1f);
					if (this.thuExplosure == null)
					{
						// The explosion prefab is loaded from Resources on first use and cached in
						// the field afterwards.
						this.thuExplosure = (Resources.Load("10ThuExpPar", typeof(GameObject)) as GameObject);
					}
					UnityEngine.Object.Instantiate(this.thuExplosure, this.myTrans.position, Quaternion.identity);
					this.PlayCloudMoveAnim();
					this.isDragonBGMoveDown = true;
				}
			}
			if (this.isDragonBGMoveDown)
			{
				// The line container drops at 150/s to -150, and the chase point's y is kept on it
				// the whole way.
				if (this.TrLinesContainer.position.y > -150f)
				{
					this.TrLinesContainer.position += new Vector3(0f, adjustDeltaTime * -150f, 0f);
					this.TrLineChasePoint.position = new Vector3(this.TrLineChasePoint.position.x, this.TrLinesContainer.position.y, this.TrLineChasePoint.position.z);
				}
				else
				{
					this.isDragonBGMoveDown = false;
				}
			}
			if (this.isDragonNinjaToPos1)
			{
				// The camera offset first swings out to -60 at 200/s while the ninja climbs toward
				// 70. It then returns at 100/s while the ninja settles down at 20/s to 30.
				if (this.csCamera.offsetX > -60f)
				{
					this.csCamera.offsetX -= adjustDeltaTime * 200f;
				}
				else
				{
					this.isDragonNinjaToPos1 = false;
					this.isDragonNinjaToPos2 = true;
				}
				if (this.myTrans.position.y < 70f)
				{
					this.myTrans.position += new Vector3(0f, adjustDeltaTime * this.flDragonNinjaPos, 0f);
				}
			}
			if (this.isDragonNinjaToPos2)
			{
				if (this.csCamera.offsetX < this.flXoffsetOnScreen)
				{
					this.csCamera.offsetX += adjustDeltaTime * 100f;
				}
				else
				{
					this.isDragonNinjaToPos2 = false;
					this.csCamera.offsetX = this.flXoffsetOnScreen;
				}
				if (this.myTrans.position.y > 30f)
				{
					this.myTrans.position -= new Vector3(0f, adjustDeltaTime * 20f, 0f);
				}
			}
			// The entrance on a new scene lowers the ninja to 80 and the camera offset to 120,
			// then calls DragonOut 1.5 s later.
			if (this.isShowOnNewScene)
			{
				if (this.myTrans.position.y > 80f)
				{
					this.myTrans.position -= new Vector3(0f, 80f * adjustDeltaTime, 0f);
				}
				if (this.csCamera.offsetX > 120f)
				{
					this.csCamera.offsetX -= 200f * adjustDeltaTime;
				}
				else
				{
					this.isShowOnNewScene = false;
					base.Invoke("DragonOut", 1.5f);
				}
			}
			if (this.isSceneJump)
			{
				// The scene jump rises until height 100, then switches to the scene drop and
				// resets the jump count.
				if (this.myTrans.position.y < 100f)
				{
					this.speed = iTween.FloatUpdate(this.speed, 35f, 20f);
					this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 10f, Space.World);
				}
				else
				{
					this.isSceneJump = false;
					this.isSceneDown = true;
					this.jumpCount.Value = 0;
					this.NinjaAnim.animation.Play("fall");
				}
			}
			if (this.isSceneDown)
			{
				// Input is enabled again once the ninja drops below 80, before it lands.
				if (this.myTrans.position.y < 80f)
				{
					this.isDisableNinjaAction = false;
				}
				this.speed = iTween.FloatUpdate(this.speed, -30f, 8f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 10f, Space.World);
				if (this.myTrans.position.y < this.flUpYvalue - 0.5f)
				{
					// On landing without the rush, StartIniting runs only for scene choice 2 or
					// higher, or in Battle mode. With the rush, the dragon score bonus is removed
					// and isOpenRush is cleared.
					if (!isOpenRush)
					{
						if (intSceneChoice >= 2 || PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
						{
							this.StartIniting();
						}
					}
					if (isOpenRush)
					{
						this.ClearScreen();
						isOpenRush = false;
						this.Add_Other -= this.fDragonScoreAdd;
					}
					this.NinjaUnattck(0.8f, false);
					this.PlayRunAnim();
					this.isDisableNinjaAction = false;
					this.jumpCount.Value = 0;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.SmokeShow(this.p_smokedown, Quaternion.Euler(0f, 0f, 0f), -40f);
					this.isSceneDown = false;
					this.isScenePlace = true;
					this.speed = 0f;
				}
			}
			if (this.isScenePlace)
			{
				// The camera offset eases back at 80/s. On arrival the background change is marked
				// done, the chase line starts returning to its hidden spot, and prePosX records
				// the current x.
				if (this.csCamera.offsetX < this.flXoffsetOnScreen)
				{
					this.csCamera.offsetX += 80f * adjustDeltaTime;
				}
				else
				{
					this.isScenePlace = false;
					this.csCamera.offsetX = this.flXoffsetOnScreen;
					this.isDisableNinjaAction = false;
					isChangingBG = false;
					this.isLineToNotSeenPos = true;
					this.prePosX = this.myTrans.position.x;
				}
			}
			if (this.isDragonOut)
			{
				// The dragon flies up and right at (300, 200)/s until its local y reaches 200. It
				// is then parked under the camera's parent at (0, -300, 0) and deactivated.
				if (this.TrDragon.transform.localPosition.y < 200f)
				{
					this.TrDragon.localPosition += new Vector3(300f * adjustDeltaTime, 200f * adjustDeltaTime, 0f);
				}
				else
				{
					this.isDragonOut = false;
					this.TrDragon.parent = UnityEngine.Camera.mainCamera.transform.parent;
					this.TrDragon.localPosition = new Vector3(0f, -300f, 0f);
					this.TrDragon.gameObject.SetActive(false);
				}
			}
			if (this.isRotate)
			{
				this.TrailRender.localPosition = new Vector3(20f, 0f, 2f);
				// The spin runs at 3600°/s, ten turns a second. The collider shrinks to a height
				// of 5 while spinning and is 60 otherwise.
				this.myTrans.Rotate(Vector3.back * 3600f * adjustDeltaTime, Space.World);
				this.NinjaColider.height = 5f;
			}
			else
			{
				this.NinjaColider.height = 60f;
			}
			if (this.isJump)
			{
				// A jump rises until preYValue + intYLimit. The first jump moves at 12 × speed and
				// later ones at 6 × speed, then it turns into a fall.
				if (this.myTrans.position.y < this.preYValue + (float)this.intYLimit)
				{
					this.speed = iTween.FloatUpdate(this.speed, 35f, 20f);
					if (this.jumpCount.Value == 1)
					{
						this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 12f, Space.World);
					}
					else if (this.jumpCount.Value == 2)
					{
						this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 6f, Space.World);
					}
					else
					{
						this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 6f, Space.World);
					}
				}
				else
				{
					this.isJump = false;
					this.isDown = true;
					this.isRotate = false;
					this.TrailRender.localPosition = new Vector3(0f, 0f, 2f);
					this.ChangeHeadZDeath(true);
					this.myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
					this.NinjaAnim.animation.Play("fall");
				}
			}
			if (this.isDown)
			{
				this.isRotate = false;
				this.TrailRender.localPosition = new Vector3(0f, 0f, 2f);
				this.myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
				this.speed = iTween.FloatUpdate(this.speed, -30f, 8f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 10f, Space.World);
				// The fall lands half a unit below the upper line, then snaps onto it and resets
				// jumpCount, which lets new jumps begin.
				if (this.myTrans.position.y < this.flUpYvalue - 0.5f)
				{
					CSAudioControl.singleAudio.PlayAu_land();
					this.jumpCount.Value = 0;
					this.ChangeHeadZDeath(true);
					this.PlayRunAnim();
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.SmokeShow(this.p_smokedown, Quaternion.Euler(0f, 0f, 0f), -40f);
					this.isDown = false;
					this.speed = 0f;
				}
			}
			if (this.isFly)
			{
				this.isRotate = false;
				this.TrailRender.localPosition = new Vector3(0f, 0f, 2f);
				this.ChangeHeadZDeath(true);
				this.myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
				this.speed = iTween.FloatUpdate(this.speed, -30f, 8f);
				// Cloud flight uses the same eased fall but a 0.7 multiplier, about 14 times
				// slower than a normal fall's 10.
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 0.7f, Space.World);
				if (this.myTrans.position.y < this.flUpYvalue - 0.5f)
				{
					CSAudioControl.singleAudio.PlayAu_land();
					this.jumpCount.Value = 0;
					this.PlayRunAnim();
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.SmokeShow(this.p_smokedown, Quaternion.Euler(0f, 0f, 0f), -40f);
					this.HideCloud();
					this.isFly = false;
					this.speed = 0f;
				}
			}
			// Flipped upside down, the ninja rises from below toward the lower line and lands once
			// it is half a unit above that line.
			if (this.isToLineDown)
			{
				this.speed = iTween.FloatUpdate(this.speed, 35f, 20f);
				this.myTrans.localEulerAngles = new Vector3(180f, 0f, 0f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 10f, Space.World);
				if (this.myTrans.position.y > this.flDownYvalue + 0.5f)
				{
					CSAudioControl.singleAudio.PlayAu_land();
					this.PlayRunAnim();
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flDownYvalue, this.myTrans.position.z);
					this.SmokeShow(this.p_smokedown, Quaternion.Euler(180f, 0f, 0f), -70f);
					this.isToLineDown = false;
					this.speed = 0f;
				}
			}
			if (this.is180Degree)
			{
				// The flip down descends until below the lower line, then snaps onto it and turns
				// the run to 180 degrees.
				this.speed = iTween.FloatUpdate(this.speed, -32f, 12f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 8f, Space.World);
				if (this.myTrans.position.y < this.flDownYvalue)
				{
					this.jumpCount.Value = 0;
					this.is180Degree = false;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flDownYvalue, this.myTrans.position.z);
					this.NinjaRunTo180();
					this.speed = 0f;
				}
			}
			if (this.is0Degree)
			{
				// The flip up climbs until above the upper line, then snaps onto it and returns
				// the run to 0 degrees.
				this.speed = iTween.FloatUpdate(this.speed, 30f, 12f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 8f, Space.World);
				if (this.myTrans.position.y > this.flUpYvalue)
				{
					this.jumpCount.Value = 0;
					this.is0Degree = false;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.NinjaRunTo0();
					this.speed = 0f;
				}
			}
			if (this.isSkyToOtherSide)
			{
				// The dive from the air falls at 20 × speed straight past the upper line and lands
				// on the lower one.
				this.speed = iTween.FloatUpdate(this.speed, -30f, 12f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 20f, Space.World);
				if (this.myTrans.position.y < this.flDownYvalue)
				{
					this.jumpCount.Value = 0;
					this.isSkyToOtherSide = false;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flDownYvalue, this.myTrans.position.z);
					this.NinjaRunTo180();
					this.speed = 0f;
				}
			}
			if (this.isSkyToNormal)
			{
				// isSkyToNormal falls from the air onto the upper line. No code in this method
				// sets it.
				this.speed = iTween.FloatUpdate(this.speed, -30f, 12f);
				this.myTrans.Translate(Vector3.up * this.speed * adjustDeltaTime * 20f, Space.World);
				if (this.myTrans.position.y < this.flUpYvalue)
				{
					this.jumpCount.Value = 0;
					this.isSkyToNormal = false;
					this.myTrans.position = new Vector3(this.myTrans.position.x, this.flUpYvalue, this.myTrans.position.z);
					this.NinjaRunTo0();
					this.speed = 0f;
				}
			}
		}
    }
}
