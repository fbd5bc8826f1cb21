using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// A prefab carrying the scripts, their fields filled; the field of that name gets it.
		static void Kit(string name, params System.Type[] scripts)
		{
			GameObject g = prefabs[name] = Art(EngineHost.Prefab(name));
			Scripts[name] = scripts[0];
			foreach (System.Type t in scripts) {
				Component c = g.AddComponent(t);
				if (t.Assembly == typeof(CSNinja).Assembly)
					Fill(c, g.transform);
			}
		}

		/// <summary>
		/// The run: the camera in screen pixels with a touch area in front of the world while the run's
		/// panel is up, the two tracks the ninja runs on (the heights CSCoin tests), hit boxes on the
		/// level's pieces, and the run's labels and panels under the objects the code shows them with.
		/// </summary>
		static partial void BuildRun(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			ui.GetComponent<Camera>().orthographicSize = 120;
			ui.position = new Vector3(0, 0, -100);
			Parts["TrFriendNinja"] = typeof(CSNinjaCustomer);
			ninja.theBlack_noTrans = Art(Go("theBlack_noTrans", ui));
			// The ninja's body is moved by the code; it falls only where the code lets it (deaths).
			ninja.rigidbody.isKinematic = true;
			ninja.rigidbody.useGravity = false;
			ninja.flUpYvalue = -32;
			ninja.flDownYvalue = -78;
			foreach (GameObject p in ninja.csEnemy.Prefabs)
				p.GetComponent<BoxCollider>().size = p.CompareTag("tutorialHint") ? new Vector3(10, 400, 10) : new Vector3(30, 30, 10);

			// A collected coin flies to the coin mark (CSNinja.TrCoinDes) and counts when it arrives.
			Kit("p_coinTrail", typeof(CSCoin_Trail));
			prefabs["p_coinTrail"].GetComponent<CSCoin_Trail>().speed = 500;

			// The menu's lower half sits in a panel the run hides and ShowMenu1 brings back (a menu
			// builder that sets TrMenu_1D replaces it).
			Transform off = ninja.TrGameUI.GetComponent<CSOnEnable>().TrDisableContainer;
			CSOnEnable menu1 = Add<CSOnEnable>("Menu1", ui);
			menu1.TrEnableContainer = ui;
			menu1.TrDisableContainer = off;
			menu.TrMenu_1D = Tr("TrMenu_1D", menu1.transform);

			// What the run's pickups, skills and scene changes make, with the scripts the code reaches.
			Kit("ObjClearScreen", typeof(CSClearScreen));
			Kit("protectExp", typeof(CSClearScreen));
			Kit("ZhenYuan", typeof(CSFollowPos), typeof(ParticleEmitter));
			Kit("ObjCoinFollow", typeof(CSFollowPos));
			Kit("thuShield", typeof(CSFollowPos), typeof(CSI_thuShield));
			Kit("protectShield", typeof(CSFollowPos), typeof(CSProShield));
			Scripts["StartFirePrefab"] = typeof(CSSkillFire);
			Scripts["FireBallPrefab"] = typeof(CSSkillFireBall);
			Kit("PreFireBuff", typeof(CSFollowPos), typeof(CSSkillFireBuff));
			Kit("PreFireBuff_Blue", typeof(CSFollowPos), typeof(CSSkillFireBuff));
			Kit("TianLun", typeof(CSFollowPos), typeof(CSTianLun));
			Kit("Dragon", typeof(CSI_Dragon));
			Kit("EnemyToScore", typeof(CSEnemyToScore));
			Kit("ObjGameCharacter", typeof(CSReuseablePicture));
			Kit("ObjParLine", typeof(ParticleSystem));
			Kit("ObjHornCD", typeof(CSChangeBGCD));
			Kit("p_smokefoot", typeof(CSResueableFootSmoke), typeof(PackedSprite));
			Parts["Transporter"] = typeof(CSDragonMove);	// the dragons, TrDragon in the run
			Parts["TrNinjaLevel"] = typeof(CSProgress);	// the score detail's level bar
			Parts["TrAnim_SkillName"] = typeof(CSSkillNameControl);
			// The sword skill's name plays on the clone's child SkillNameAnim, four name sprites.
			Sizes["TrSkillName"] = 4;
			Parts["TrSkillName"] = typeof(PackedSprite);
			GameObject skillName = Art(Go("SkillNameAnim", (prefabs["ObjSkillName"] = EngineHost.Prefab("ObjSkillName")).transform));
			Fill(skillName.AddComponent<CSSkillNameControl>(), skillName.transform);
			CSOnEnable cloud = Add<CSOnEnable>("ObjCloud", ui);
			cloud.TrEnableContainer = ui;
			cloud.TrDisableContainer = off;
			Fill(cloud.gameObject.AddComponent<CSCloudControl>(), cloud.transform);
			cloud.gameObject.SetActive(false);
			ninja.ObjCloud = cloud.gameObject;

			Transform game = ninja.TrGameUI;
			Transform area = Tr("ScreenArea", game);
			area.tag = "screenArea";
			area.gameObject.layer = LayerMask.NameToLayer("screenArea");
			area.localPosition = new Vector3(0, 0, 10);
			area.gameObject.AddComponent<BoxCollider>().size = new Vector3(400, 240, 1);
			ninja.STScore = Add<CCNumericSprite>("STScore", game);
			// The treasures picked up in the run, in a strip the code slides in.
			Transform strip = Tr("TreasuresInGame", game);
			ninja.TrTreasuresInGame = new Transform[Sizes["TrTreasuresInGame"]];
			for (int i = 0; i < ninja.TrTreasuresInGame.Length; i++)
				ninja.TrTreasuresInGame[i] = Tr("TrTreasuresInGame" + i, strip);

			menu.Btn_pause = Button("Btn_pause", game, "ClickPauseBtn").gameObject;
			Button("BtnWeaponAttack", game, "ClickWeaponAttack");
			// The bought opening items: 0 wind, 1 fire, 2 thunder (ClickOpenBtn0..2), shown by scale.
			CSOnEnable opens = Add<CSOnEnable>("ObjOpenBtnContainer", game);
			opens.TrEnableContainer = game;
			opens.TrDisableContainer = off;
			ninja.ObjOpenBtnContainer = opens.gameObject;
			ninja.ObjOpenBtns = new GameObject[Sizes["ObjOpenBtns"]];
			for (int i = 0; i < ninja.ObjOpenBtns.Length; i++) {
				ninja.ObjOpenBtns[i] = Button("ObjOpenBtns" + i, ninja.ObjOpenBtnContainer.transform, "ClickOpenBtn" + i).gameObject;
				ninja.ObjOpenBtns[i].transform.localScale = Vector3.zero;
			}
			ninja.csEnemy.TrDisMark = Tr("TrDisMark", game, false);
			ninja.csEnemy.STDistance = Add<SpriteText>("STDistance", ninja.csEnemy.TrDisMark);

			// The continue panel counts down itself (CSContinueNinjaLogic); the scene's older counter
			// (CSCountDown), which nothing starts, stays off.
			ui.Find("CountDown").gameObject.SetActive(false);

			// The forced-quit dialog's texts by hint (CSForceQuit.StrForceHint).
			Texts["StrForceHint"] = new[] { "数据异常，请重新登录", "账号已在别处登录，请重新登录", "账号已被禁止", "非法传输，请重新登录" };

			// The title panel, as far as the exam needs it: a picture per TitleName, the titles shown.
			Sizes["ObjTitleAbility"] = 10;
			Parts["TrCurrentTitle"] = Parts["TrNextTitle"] = typeof(CSTitleControl);

			// The speed mode's lock (best score below 500000) and its first-time notice.
			Label("Text", (menu.ObjUnlockSpeedMode = prefabs["ObjUnlockSpeedMode"] = EngineHost.Prefab("ObjUnlockSpeedMode")).transform, "速度模式：最高分达到500000开启");
			Label("Text", (menu.ObjOpenSpeedMode = prefabs["ObjOpenSpeedMode"] = EngineHost.Prefab("ObjOpenSpeedMode")).transform, "速度模式已开启");

			// The pause panel, and the 3-2-1 count after it.
			CSOnEnable resume = Add<CSOnEnable>("ObjResume", off);
			resume.TrEnableContainer = ui;
			resume.TrDisableContainer = off;
			resume.gameObject.SetActive(false);
			menu.ObjResume = resume.gameObject;
			Button("BtnResume", resume.transform, "ClickResumeBtn");
			menu.TrBtnHome = Button("TrBtnHome", resume.transform, "ClickResumeSceneToMenu");
			menu.STCountDownNumber = Add<CCNumericSprite>("STCountDownNumber", ui);
			menu.STCountDownNumber.transform.localScale = Vector3.zero;

			// The final board: score, distance and coins on the left, the buttons below.
			CSOnEnable board = Add<CSOnEnable>("TrFinalBoard", off);
			board.TrEnableContainer = ui;
			board.TrDisableContainer = off;
			board.gameObject.SetActive(false);
			ninja.TrFinalBoard = board.transform;
			Transform left = ninja.TrFinalBoardLeft = Tr("TrFinalBoardLeft", board.transform);
			ninja.STFinalScore = Add<CCNumericSprite>("STFinalScore", left);
			ninja.STFinalDistance = Add<SpriteText>("STFinalDistance", left);
			ninja.STFinalCoinGet = Add<SpriteText>("STFinalCoinGet", left);
			ninja.STFinalCoinAdd = Add<SpriteText>("STFinalCoinAdd", left);
			ninja.TrScoreAdd = Tr("TrScoreAdd", left);
			ninja.STScoreAdd = Add<SpriteText>("STScoreAdd", ninja.TrScoreAdd);
			ninja.PSBestScore = Add<PackedSprite>("PSBestScore", Art(Go("BestScore", left)).transform);
			ninja.PSBestScore.transform.parent.localScale = Vector3.zero;
			ninja.PSYourTitle = Add<PackedSprite>("PSYourTitle", left);
			Fill(ninja.PSYourTitle.gameObject.AddComponent<CSTitleControl>(), ninja.PSYourTitle.transform);
			ninja.STFame = Add<SpriteText>("STFame", left);
			ninja.TrfinalBoardRight = Tr("TrfinalBoardRight", board.transform);
			Transform btns = ninja.TrfinalBoardBtn = Tr("TrfinalBoardBtn", board.transform);
			Button("BtnScoreDetail", btns, "ClickScoreDetail");
			Button("BtnSkipScoreAdd", btns, "ClickSkipScoreAdd");
			Button("BtnEndSceneToMenu", btns, "ClickEndSceneToMenu");
			ninja.TrShareBtn = Button("TrShareBtn", btns, "ClickShareBtn");

			// The continue panel (CSNinja.ObjContinueLogic): five slots, each a helper to pick.
			GameObject ctu = prefabs["ObjContinueLogic"] = EngineHost.Prefab("ObjContinueLogic");
			CSContinueNinjaLogic logic = ctu.AddComponent<CSContinueNinjaLogic>();
			for (int i = 0; i < logic.TrAllCharacters.Length; i++) {
				Transform slot = logic.TrAllCharacters[i] = Button("TrAllCharacters" + i, ctu.transform, "ClickCtuCharacter" + i);
				logic.TrFriends[i] = Tr("TrFriends", slot);
				logic.TrFreeHints[i] = Tr("TrFreeHints", slot);
				Label("Text", logic.TrFreeHints[i], "免费");
				logic.TrContinueHeadIcon[i] = Art(Go("TrContinueHeadIcon", slot)).transform;
				logic.STContinueFnName[i] = Add<SpriteText>("STContinueFnName", slot);
				logic.STContinueLv[i] = Add<CCNumericSprite>("STContinueLv", slot);
				logic.PSContinueHead[i] = Add<PackedSprite>("PSContinueHead", slot);
				logic.PSWeapon[i] = Art(Go("PSWeapon", slot)).AddComponent<CSReuseablePicture>();
				Fill(logic.PSWeapon[i], logic.PSWeapon[i].transform);
				logic.PSMoneyLogo[i] = Add<PackedSprite>("PSMoneyLogo", slot);
				logic.STContinuePrice[i] = Add<CCNumericSprite>("STContinuePrice", logic.PSMoneyLogo[i].transform);
			}
			Button("BtnSkip", ctu.transform, "ClickSkipBtn");
			Fill(logic, ctu.transform);
			ninja.ObjContinueLogic = ctu;

			// The tournament panel: nothing in the code opens it (CSBtnManager.ClickNinjaWars is empty).
			CSNinjaWarsInterface wars = Add<CSNinjaWarsInterface>("NinjaWars", ui);
			Button("BtnCoinEntry", wars.transform, "ClickCoinEntry");
			Button("BtnJadeEntry", wars.transform, "ClickJadeEntry");
			Button("BtnClose", wars.transform, "ClickCloseNinjaWars");
			Fill(wars, wars.transform);
			wars.gameObject.SetActive(false);

			// The lesson overlay (CSNinja.ObjTutorial): hint words by word tag, the coin task, the result.
			GameObject tut = prefabs["ObjTutorial"] = EngineHost.Prefab("ObjTutorial");
			CSTutorialHint hint = tut.AddComponent<CSTutorialHint>();
			hint.theBlack = Art(Go("theBlack", tut.transform, false));
			hint.STWords = Add<SpriteText>("STWords", tut.transform);
			hint.StrWords = new[] { "忍者会自己奔跑", "点屏幕右边：跳起", "点屏幕左边：翻到线下",
				"收集线下的金币", "训练完成",
				"金币攒满能量后点技能键", "点技能键放出技能", "吃到道具就有本领", "跳起后再点右边：二段跳", "用学到的一切跑到终点" };
			hint.ObjPassCondition = Go("ObjPassCondition", tut.transform, false);
			Label("Text", hint.ObjPassCondition.transform, "收集金币");
			hint.STCurrentCoin = Add<CCNumericSprite>("STCurrentCoin", hint.ObjPassCondition.transform);
			hint.ObjResult = Go("ObjResult", tut.transform, false);
			hint.ObjResult.AddComponent<CSFirstPassTutorial>();
			Label("Text", hint.ObjResult.transform, "训练结束");
			Button("BtnRetry", hint.ObjResult.transform, "ClickRetryFirstTutorial");
			Button("BtnFinish", hint.ObjResult.transform, "ClickFinishFirstTutorial");
			hint.ObjResultFail = Go("ObjResultFail", tut.transform, false);
			Label("Text", hint.ObjResultFail.transform, "失败了");
			Button("BtnRetry", hint.ObjResultFail.transform, "ClickRetryTutorial");
			Button("BtnBack", hint.ObjResultFail.transform, "BackToTutorialScene");
			Sizes["ObjFingers"] = 3;
			Fill(hint, tut.transform);
			ninja.ObjTutorial = tut;
		}
	}
}
