/*
 * Handles the ninja's timed skills (TianLun, thunder, auto-coin), its score and energy bonuses,
 * the grey-to-colour shader transitions, and the dragon ride between scenes. Each skill check
 * reads durations from GlobalData.ninjaInUse and replaces any previous effect object with a fresh
 * one that follows myTrans. The scene change runs in steps. GoToNewScene starts the dragon flight
 * and the horn countdown. ChangeBG waits until the ninja is free, then resets the stage flags and
 * brings in the dragon. PrepareForNewScene then plays the stop animation and, 0.5 s later,
 * SceneChange loads the next scene.
 */
using UnityEngine;

public partial class CSNinja : MonoBehaviour {

    /// <summary>
    /// Picks the TianLun count from the weapon skill time: under 12 gives 4, then one more for each
    /// 3-second band, up to 8 at 21 or above. For example, 16.5 falls in the 15 to 18 band and
    /// gives 6. The fields are set on CSTianLun before InitiateTianLun is called, so the
    /// initialisation sees the final duration, target and count.
    /// </summary>
    public void CheckTianLunLv()
    {
        float fTianLunTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        int iMaxNum = (int)PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        if (fTianLunTime < 12)
        {
            iMaxNum = 4;
        }
        else if (fTianLunTime < 15)
        {
            iMaxNum = 5;
        }
        else if (fTianLunTime < 18)
        {
            iMaxNum = 6;
        }
        else if (fTianLunTime < 21)
        {
            iMaxNum = 7;
        }
        else
        {
            iMaxNum = 8;
        }
        // Destroys the previously referenced TianLun before a new one is made, so the field does
        // not lose track of a live object.
        if (theTianLun != null)
        {
            Destroy(theTianLun);
        }

        theTianLun = Instantiate(TianLun, myTrans.position, Quaternion.identity) as GameObject;
        theTianLun.GetComponent<CSTianLun>().HaveTLTime = fTianLunTime;
        theTianLun.GetComponent<CSTianLun>().TrNinja = myTrans;
        theTianLun.GetComponent<CSFollowPos>().Target = myTrans;
        theTianLun.GetComponent<CSTianLun>().iMaxTLNum = iMaxNum;
        theTianLun.GetComponent<CSTianLun>().InitiateTianLun();
        csSkillUp.StartEmptySoulBlock(true, fTianLunTime);
    }

   /// <summary>
   /// The backing field holds the value minus myfloatSecretor, and the getter adds it back. A set
   /// followed by a get returns the same number as long as myfloatSecretor does not change in
   /// between.
   /// </summary>
   public float ThunderTime
   {
       get { return mThunderTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
       set { mThunderTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
   }


	/// <summary>
	/// Sets the thunder count and starts the thunder shield. With the GuangJian sword or weapon
	/// index 1, the count grows with the weapon skill time: under 5 gives 2, each whole second from
	/// 5 to 9 adds one, and 9 or more gives 7. For example, 7.3 gives 5. Any other sword sets
	/// isiPhone20 and a fixed count of 3.
	/// </summary>
	public void CheckThunderLv()
    {
        float fThunderTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();

        // Uses the property setter, so the stored field becomes minus myfloatSecretor and
        // ThunderTime reads back as 0.
        ThunderTime = 0;
        if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.GuangJian ||  PublicHolder.Instance.GlobalData.iWeaponIndex == 1)
        {
            isiPhone20 = false;
            if (fThunderTime < 5)
            {
                iThunderNum = 2;
            }
            else if (fThunderTime >= 5 && fThunderTime < 6)
            {
                iThunderNum = 3;
            }
            else if (fThunderTime >= 6 && fThunderTime < 7)
            {
                iThunderNum = 4;
            }
            else if (fThunderTime >= 7 && fThunderTime < 8)
            {
                iThunderNum = 5;
            }
            else if (fThunderTime >= 8 && fThunderTime < 9)
            {
                iThunderNum = 6;
            }
            else
            {
                iThunderNum = 7;
            }
		}
		else
		{
			isiPhone20=true;
			iThunderNum=3;
		}


		if (theThuShield != null)
        {
            Destroy(theThuShield);
        }
        // The soul-block duration is started only while collecting is paused and the skill is not
        // being reduced. With a non-zero weapon index the count is forced to 6, giving 6 * 0.8 + 2
        // = 6.8 seconds. IPHONE20 at index 0 uses the skill time plus 1. Other cases use count *
        // 0.8 + 2, so a count of 4 gives 5.2.
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
        {
            if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
            {
                if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
                {
                    iThunderNum = 6;
                }
                csSkillUp.StartEmptySoulBlock(true, iThunderNum * 0.8f + 2);
            }
            else if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20)
            {
                csSkillUp.StartEmptySoulBlock(true, fThunderTime + 1);
            }
            else
            {
                csSkillUp.StartEmptySoulBlock(true, iThunderNum * 0.8f + 2);
            }
        }
        theThuShield = Instantiate(thuShield, myTrans.position, Quaternion.identity) as GameObject;
        theThuShield.GetComponent<CSFollowPos>().Target = myTrans;
        isThundering = true;

        // Resets both stage counters and sets ThunderDown to the first-stage gap, so the thunder
        // sequence starts from its first stage.
        iFirstStage = 0;
        iSecondStage = 0;

        ThunderDown = FirstStageTimeGap;

        // The collider is widened to 50 for the thunder phase. ThunderExp later sets it to 110 or
        // 5.
        NinjaColider.radius = 50;

        flCurChaseTime = 0;

        // While boosting, every shadow is told to stop following the ninja.
        if (isOnBoosting)
        {
            for (int i = 0; i < theShadow.Length; i++)
            {
                theShadow[i].GetComponent<CSNinjaShadowBehaviour>().ShadowNotFollow();
            }
        }
    }

    /// <summary>
    /// Ends a thunder phase. With the IPHONE20 sword at weapon index 0, the collider radius becomes
    /// 110 and the protect shield is checked. Otherwise the radius becomes 5 and the colour circle
    /// is requested for GuangJian. Both paths then clear the screen.
    /// </summary>
    private void ThunderExp()
    {
        if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20 &&  PublicHolder.Instance.GlobalData.iWeaponIndex == 0)
        {
            NinjaColider.radius = 110;
            CheckProtectShieldLv(true, false, true);
        }
        else
        {
            NinjaColider.radius = 5;
            CircleChangeToColor(SwordName.GuangJian);
        }

        ClearScreen();
        NinjaUnattck(1f, false);
    }


	/// <summary>
	/// The duration comes from the AutoCoin skill, or from the weapon skill time when a weapon
	/// triggered it. The follow prefab is loaded from Resources only once and then cached in
	/// ObjCoinFollow.
	/// </summary>
	public void CheckAutoCoinLv (bool isWeaponTrigger = false)
    {
        
        if (!isWeaponTrigger)
        {
            flHaveAutoCoinTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.AutoCoin);
        }
        else
        {
            flHaveAutoCoinTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        }
        if (theCoinFollow != null)
        {
            Destroy(theCoinFollow);
        }
        if (ObjCoinFollow == null)
        {
            ObjCoinFollow = Resources.Load("12CoinFollow", typeof(GameObject)) as GameObject;
        }
        theCoinFollow = Instantiate(ObjCoinFollow, myTrans.position, Quaternion.identity) as GameObject;
        theCoinFollow.transform.GetComponent<CSFollowPos>().Target = myTrans;

        // Turns on global automatic coin pickup before the optional soul-block timer starts.
        PublicHolder.Instance.GlobalData.isAutoGetCoin = true;
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !csSkillUp.isSkillReduce)
        {
            csSkillUp.StartEmptySoulBlock(true, flHaveAutoCoinTime);
        }
    }

    /// <summary>
    /// Together with CoinFollowAppear, this forms a blink loop that uses Invoke: the effect is
    /// hidden for 0.1 s, then shown for 0.2 s. The chain stops once theCoinFollow is null.
    /// </summary>
    private void CoinFollowWarning()
    {
        if (theCoinFollow != null)
        {
            theCoinFollow.SetActive(false);
            Invoke("CoinFollowAppear", 0.1f);
        }
    }

    private void CoinFollowAppear()
    {
        if (theCoinFollow != null)
        {
            theCoinFollow.SetActive(true);
            Invoke("CoinFollowWarning", 0.2f);
        }
    }

    /// <summary>
    /// Caches the bonus values. The energy gain is the AbsorbEnergy skill time times 0.01, so 25
    /// becomes 0.25, and the special kill rate is scaled the same way. Add_Coin adds the title
    /// level bonus on top of the total coin bonus.
    /// </summary>
    private void CheckEnergyLv ()
    {
        Add_Level = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
        Add_Character = PublicHolder.Instance.GlobalData.ninjaInUse.GetNinjaScoreAdd();
        Add_Weapon = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponScoreAdd();
        flEnergyAdd = (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.AbsorbEnergy)*0.01f);
        Add_Coin = PublicHolder.Instance.GlobalData.ninjaInUse.GetTotalCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
        fSpecialKillRate = PublicHolder.Instance.GlobalData.ninjaInUse.GetSpecialKillRate()*0.01f;

        // The fan-club bonus is added to Add_Other and to fSpecialKillRate, not assigned, so each
        // call adds it again to Add_Other. Index 1 adds 5, index 2 adds 10, and index 3 raises the
        // kill rate by 0.2.
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1)
        {
            Add_Other += 5;
        }
        else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2)
        {
            Add_Other += 10;
        }
        else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3)
        {
            fSpecialKillRate += 0.2f;
        }
    }

    private void CheckChaseLv(bool isNextLv = false)
    {
        // The fixed and the current chase time both start at the EscapeSpeed skill time.
        fFixChaseTime = flCurChaseTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.EscapeSpeed);
    }

    private void ChangeToGreyColor()
    {
        Shader.SetGlobalFloat("_NotColor_GreyFactor", 1);
    }

    /// <summary>
    /// Runs only when forced, or when a skill trigger is pending and the requested sword matches
    /// the equipped one. It clears the pending trigger, so one trigger starts at most one colour
    /// change.
    /// </summary>
    public void NormalChangeToColor(SwordName snName, bool isForceChange = false)
    {
        if (!isForceChange && (!isSkillTrigger || PublicHolder.Instance.GlobalData.ninjaInUse.SwordName != snName))
        {
            return;
        }
        isSkillTrigger = false;
        fGreyFactor = 1;
        isNormalChangeToColor = true;
    }

    /// <summary>
    /// A non-zero weapon index always forces the change. Without forcing, the IPHONE20 sword
    /// accepts only a YiLeiJian request and does not check isSkillTrigger. Every other sword needs
    /// a pending trigger and a matching name. Once accepted, the colour circle grows from radius 0,
    /// centred on the ninja.
    /// </summary>
    public void CircleChangeToColor(SwordName snName, bool isForceChange = false)
    {
        if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
        {
            isForceChange = true;
        }
        if (!isForceChange)
        {
            if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20)
            {
                if (snName != SwordName.YiLeiJian)
                {
                    return;
                }
            }
            else if (!isSkillTrigger || PublicHolder.Instance.GlobalData.ninjaInUse.SwordName != snName)
            {
                return;
            }
        }
        isSkillTrigger = false;
        isCircleChangeToColor = true;

        fRadius = 0;
        TrCirclePos.position = myTrans.position;
    }

    /// <summary>
    /// This is the reverse of CircleChangeToColor: the shader grey factor goes to -1 and the circle
    /// starts at radius 500 around the ninja.
    /// </summary>
    private void CircleChangeToGrey()
    {
        Shader.SetGlobalFloat("_NotColor_GreyFactor", -1);
        isCircleChangeToGrey = true;
        fRadius = 500;
        TrCirclePos.position = myTrans.position;
    }

    /// <summary>
    /// AdjustDragon parents the dragon under the ninja. The lines that follow move it under the
    /// camera, so it flies independently of the ninja. The countdown fires at 1.5 s and the horn at
    /// 1.7 s. iDistance is stored here and read later by NewSceneCountDown.
    /// </summary>
    public void GoToNewScene(int distance)
    {
        PublicHolder.Instance.GlobalData.isFireFly = false;
        AdjustDragon();

        TrDragon.gameObject.SetActive(true);
        TrDragon.parent = Camera.mainCamera.transform;
        DragonAnim.animation.Play("fly");
        DragonAnim.updateColors = true;
        TrDragon.GetComponent<CSDragonMove>().DragonStartToMove();

        Invoke("PlayHornSound", 1.7f);
        NinjaAnim.animation.Play("haojiao");
        PlayNinjaHeadAnim(3, 2f);
        iDistance = distance;
        
        Invoke("NewSceneCountDown", 1.5f);
        ClearScreen();
    }

    private void PlayHornSound()
    {
        CSAudioControl.singleAudio.PlayAu_Horn();
    }

    private void SelectDragon()
    {
        // Any index outside 0 to DragonKind - 2 falls back to 0. The DragonName is the index plus
        // one. Each case picks the matching Transporter and AnimTransporter entry and a base
        // rotation, and Phenix faces y 0 instead of 180.
        if (iDragonIndex < 0 || iDragonIndex >= PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            iDragonIndex = 0;
        }
        DragonName theDName = (DragonName)(iDragonIndex + 1);
        switch (theDName)
        {
            case DragonName.BlackDragon:
                TrDragon = Transporter[0];
                DragonAnim = AnimTransporter[0];
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                break;
            case DragonName.GreenDragon:
                TrDragon = Transporter[1];
                DragonAnim = AnimTransporter[1];
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                break;
            case DragonName.CuteDragon:
                TrDragon = Transporter[2];
                DragonAnim = AnimTransporter[2];
                TrDragon.localEulerAngles = new Vector3(0, 180, 350);
                break;
            case DragonName.Phenix:
                TrDragon = Transporter[3];
                DragonAnim = AnimTransporter[3];
                TrDragon.localEulerAngles = new Vector3(0, 0, 350);
                break;
            default:
                TrDragon = Transporter[0];
                DragonAnim = AnimTransporter[0];
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                break;  
        }
    }

    /// <summary>
    /// The countdown object is created once, reused on later calls, and pinned to the camera.
    /// </summary>
    private void NewSceneCountDown()
    {
        if (theHornCD == null)
        {
            theHornCD = Instantiate(ObjHornCD) as GameObject;
        }
        theHornCD.transform.parent = Camera.mainCamera.transform;
        theHornCD.transform.localPosition = new Vector3(0, 160, 360);

        // The type is the equipped DragonName minus one. Values outside 0 to DragonKind - 1 fall
        // back to 0, and the result is doubled. For example, a DragonName value of 3 gives 2, then
        // 4.
        int iType = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;
        if (iType < 0 || iType > PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            iType = 0;
        }
        iType *= 2;
        theHornCD.GetComponent<CSChangeBGCD>().StartCountDown(iDistance, iType);
    }

    /// <summary>
    /// Any blocking state makes this retry every 0.2 s. On each retry the blockers are pushed to
    /// end: boost time and rush time are zeroed, and a ninja above y 20 is made to fall.
    /// </summary>
    public void ChangeBG()
    {
        if (isOnBoosting || isDisableNinjaAction || myTrans.position.y > 20 || isDying || isThundering)
        {
            if (isOnBoosting)
            {
                flHaveBoostTime = 0;
            }
            if (myTrans.position.y > 20)
            {
                if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey)
                {
                    HideCloud();
                }
                NinjaAnim.animation.Play("fall");
                isDown = true;
                myTrans.localEulerAngles = Vector3.zero;

                isSkyToOtherSide = false;
            }

            if (isOpenRush)
            {
                fRushingTime = 0;
            }
            Invoke("ChangeBG", 0.2f);
        }
        else
        {
            HidePressHint();
            EndIniting();

            // Every dragon and scene stage flag is cleared, so the ride sequence starts from its
            // first stage. Ninja actions stay disabled from here on.
            isChangingBG = true;

            isDragonNinjaDown = false;
            isDragonToNinja = false;
            isDragonBGMoveDown = false;
            isDragonNinjaToPos1 = false;
            isDragonNinjaToPos2 = false;
            isShowOnNewScene = false;
            isDragonOut = false;
            isSceneJump = false;
            isSceneDown = false;
            isScenePlace = false;
            isDisableNinjaAction = true;

            CancelNinjaAction();

            DragonShow();
            myTrans.localEulerAngles = Vector3.zero;
            NinjaAnim.animation.Play("fall");
            TrailRender.localPosition = new Vector3(0, 0, 2);
            ChangeHeadZDeath(true);
            // The dragon score bonus is added here and taken off again in NinjaShowOnNewScene.
            Add_Other += fDragonScoreAdd;
        }
    }

    /// <summary>
    /// Marks the first two ride stages as active, then prepares the dragon.
    /// </summary>
    private void DragonShow()
    {
        isDragonNinjaDown = true;

        isDragonToNinja = true;
        AdjustDragon();
    }

    /// <summary>
    /// The dragon is hidden while it is reconfigured, then shown again. The base scale is 0.5, and
    /// every type except BlackDragon uses 0.4. Each dragon is parented under the ninja and starts
    /// far off at (-600, -600) local, or (-400, -600) in the default case. v3DragonPos holds the
    /// local position it moves towards, and each type plays its own sound.
    /// </summary>
    private void AdjustDragon()
    {
        TrDragon.gameObject.SetActive(false);
        SelectDragon();
        TrDragon.localScale = Vector3.one*0.5f;

        if (iDragonIndex < 0 || iDragonIndex >= PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            iDragonIndex = 0;
        }
        DragonName theD = (DragonName)(iDragonIndex + 1);
        switch (theD)
        {
            case DragonName.BlackDragon:
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(10, -90, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
                break;
            case DragonName.GreenDragon:
                TrDragon.localScale = Vector3.one * 0.4f;
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(-40, -70, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 0);
                CSAudioControl.singleAudio.PlayAu_GreenDragonSound();
                break;
            case DragonName.CuteDragon:
                TrDragon.localScale = Vector3.one * 0.4f;
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(-35, -100, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 350);
                CSAudioControl.singleAudio.PlayAu_CuteDragonSound();
                break;
            case DragonName.Phenix:
                TrDragon.localScale = Vector3.one * 0.4f;
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(20, -80, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 0, 350);
                CSAudioControl.singleAudio.PlayAu_PhenixSound();
                break;
            default:
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(10, -90, -10);
                TrDragon.localPosition = new Vector3(-400, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
                break;      
        }
        TrDragon.gameObject.SetActive(true);
        TrDragon.GetComponent<CSDragonMove>().InitDragon();
        // The fly animation is restarted only when nothing is playing, so an animation already
        // running is not cut off.
        if (!DragonAnim.animation.isPlaying)
        {
            DragonAnim.animation.Play("fly");
        }
        PutTextureOnDragon(iDragonIndex);
    }

    private void ClearScreenWhenFlyToSky()
    {
        ClearWhenOver(true);
    }

    private void PlayCloudMoveAnim()
    {
        ObjCloud.SetActive(true);
        ObjCloud.GetComponent<CSOnEnable>().Show();
        ObjCloud.transform.GetComponent<CSCloudControl>().CloundMove();
        // Movement buttons are hidden only in operation mode 0. NinjaShowOnNewScene enlarges them
        // again in the same mode.
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            HideMovtionBtns();
        }
    }

    public void DisableCurScene()
    {
        DestroyScene();
    }

    /// <summary>
    /// Replaces the current scene with OuterScene[10] at the camera origin. Instantiate makes a
    /// copy of the loaded bg8 texture, so the source asset can be unloaded at once and the copy
    /// stays on the material.
    /// </summary>
    public void ShowDragonSky()
    {
        DestroyScene();
        ObjCurOuterScene = Instantiate(OuterScene[10]) as GameObject;
        ObjCurOuterScene.transform.parent = Camera.mainCamera.transform;
        ObjCurOuterScene.transform.localPosition = Vector3.zero;

        picGameBG = Resources.Load("bg" + 8, typeof(Texture2D));
        theGameBG = Instantiate(picGameBG) as Texture2D;
        Resources.UnloadAsset(picGameBG);
        GameBG.renderer.material.mainTexture = theGameBG;
    }

    /// <summary>
    /// Plays the dragon's stop animation, and builds the next scene 0.5 s later.
    /// </summary>
    public void PrepareForNewScene()
    {
        DragonStop();
        Invoke("SceneChange", 0.5f);
    }

    public void NinjaShowOnNewScene()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            EnlargeMovtionBtns();
        }
        isShowOnNewScene = true;
        Add_Other -= fDragonScoreAdd;
    }

    private void DragonOut()
    {
        myTrans.localEulerAngles = new Vector3(0, 0, 0);
        NinjaAnim.animation.Play("jump");
        // The dragon is moved under the camera, so the ninja jumps off while the dragon stays on
        // screen.
        TrDragon.transform.parent = Camera.mainCamera.transform;
        isDragonOut = true;
        isSceneJump = true;

        CheckIfPhenixFireExit();
    }

    private void SceneChange()
    {
        // Advances the choice and wraps it to 2 once it passes (Length + 1) * 0.5, truncated. Only
        // the even slots are read. With 10 entries the limit is 5, so the choices 1 to 5 read
        // slots 0, 2, 4, 6 and 8, and after the wrap reading restarts at slot 2. Slot 0 is used
        // only before the first wrap.
        intSceneChoice++;
        if (intSceneChoice > (int)((iSceneIdx.Length + 1) * 0.5f))
        {
            intSceneChoice = 2;
        }
        int iIdx = 0;
        iIdx = iSceneIdx[(intSceneChoice - 1) * 2];
        // Scene indices outside 0 to 7 fall back to scene 0.
        if (iIdx < 0 || iIdx > 7)
        {
            iIdx = 0;
        }
        InitScene(iIdx);
        // Resets the shader circle radius and puts the line container back at y 0, with the chase
        // point level with it.
        Shader.SetGlobalFloat("_NotColor_Radius", 0);
        TrLinesContainer.position = new Vector3(TrLinesContainer.position.x, 0, TrLinesContainer.position.z);
        TrLineChasePoint.position = new Vector3(TrLineChasePoint.position.x, TrLinesContainer.position.y, TrLineChasePoint.position.z);
    }

    private void DragonStop()
    {
        DragonAnim.animation.Play("stop");
    }

    /// <summary>
    /// Releases the previous dragon texture: it destroys the instantiated copy and unloads the
    /// source asset if one is still referenced.
    /// </summary>
    private void DestroyDragonTexture()
    {
        if (thePic != null)
        {
            Destroy(thePic);
        }
        if (picDragon != null)
        {
            Resources.UnloadAsset(picDragon);
        }
    }
    
    public void PutTextureOnDragon(int _idx)
    {
        DestroyDragonTexture();
        // Uses the same copy-then-unload pattern as ShowDragonSky. The texture goes on
        // singleNinja's Transporter entry for the same index.
        picDragon = Resources.Load("dragon" + _idx, typeof(Texture2D));
        thePic = Instantiate(picDragon) as Texture2D;
        singleNinja.Transporter[_idx].renderer.material.mainTexture = thePic;
        Resources.UnloadAsset(picDragon);
    }

    void OnApplicationPause()
    {
        // Opens the pause menu only in normal mode, during gameplay, and when time is not already
        // stopped, so an existing pause is not triggered twice.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Normal && Time.timeScale != 0 && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
        {
            CSBtnManager.singleBtnManager.ClickPauseBtn();
        }
    }
}
