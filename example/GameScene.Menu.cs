using System;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// A prefab the menu opens, with its title and its buttons shown, its script's fields filled after.
		static Component Board(string name, string title, params string[] buttons) { return Board<Component>(name, title, null, buttons); }

		// The same, with some fields set by set before Fill fills the rest.
		static T Board<T>(string name, string title, Action<T> set, params string[] buttons) where T : Component
		{
			GameObject g = EngineHost.Prefab(name);
			Label("Title", g.transform, title);
			foreach (string b in buttons)
				Button(b, g.transform, b);
			prefabs[name] = g;
			T c = (T)g.AddComponent(Scripts[name]);
			if (set != null)
				set(c);
			Fill(c, g.transform);
			return c;
		}

		/// <summary>The menu's pop-ups and panels, with their titles and buttons.</summary>
		static partial void BuildMenu(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			// The reward dialog: four slots, each shown when a reward fills it.
			Board<CSRewardDialog>("ObjReward", "Reward", d => {
				d.TrRewards = new Transform[4];
				d.STRewardDes = new SpriteText[4];
				for (int i = 0; i < 4; i++)
					d.STRewardDes[i] = Label("STRewardDes", d.TrRewards[i] = Tr("TrRewards" + i, d.transform, false), "");
			}, "CloseDialog");
			Board("ObjNameNinja", "NameNinja", "ClickNameInputField", "ClickNameBoardOK", "ClickNameNinja");
			Board("Obj7DaysReward", "7DaysReward", "ClickGet7DaysReward", "ClickConfirmGetReward");
			Board("ObjRankBonus", "RankBonus", "ClickConfirmScore", "ClickAcceptRankBonus");
			Sizes["TrBtnEn"] = Sizes["TrBtnDis"] = Sizes["STDescribe"] = Sizes["TrSettingItems"] = 3;	// the settings tabs
			CSSetting set = (CSSetting)Board("ObjSetting", "Setting", "ClickGameSetting", "ClickContactUs", "ClickHistory", "ClickChangeMusicOnOffState",
				"ClickChangeSoundOnOffState", "ClickChangeFanTuanRemindState", "ClickChangeOperationModeToLeftRight",
				"ClickChangeOperationModeToUpDown", "ClickChangeNickName", "ClickGameForun", "ClickGameCenter", "ClickUpdateHistory",
				"ClickCloseSetting");
			foreach (Component k in new Component[] { set.STState0, set.STState1, set.STState2 })
				k.transform.SetParent(set.TrSettingItems[0], false);
			set.SLQA.transform.SetParent(set.TrSettingItems[1], false);
			Sizes["Rewards"] = 3;	// CSActivityUnit: one per GiftLooking
			Parts["TrActivityProgress"] = Parts["TrMissionProgress"] = typeof(CSProgress);
			Sizes["TrBtnEnable"] = Sizes["TrBtnDisable"] = Sizes["STBtnName"] = Sizes["TrItemsShow"] = 2;	// missions, activities
			Texts["StrMission"] = new[] { "未完成", "领取奖励" };
			CSDailyMission dm = (CSDailyMission)Board("p_DailyMission", "DailyMission", "ClickMission", "ClickActivity", "ClickNormalReward",
				"ClickCloseNormalTreasure", "ClickCloseDailyMission");
			dm.TrMissionItem.SetParent(dm.TrItemsShow[0], false);
			dm.SLActivityList.transform.SetParent(dm.TrItemsShow[1], false);
			Scripts["ObjGoToAppStore"] = typeof(CSGoToAppStore);
			Board("ObjGoToAppStore", "GoToAppStore", "ClickGoToRate", "ClickLaterRate");
			// The first menu's halves, in a container moved between the camera and a hidden holder (CSOnEnable).
			if (menu.TrMenu_1D == null) {
				CSOnEnable menu1 = Add<CSOnEnable>("Menu1", ui);
				menu1.TrEnableContainer = ui;
				menu1.TrDisableContainer = Tr("Menu1Off", null, false);
				menu.TrMenu_1U = Tr("TrMenu_1U", menu1.transform);
				menu.TrMenu_1D = Tr("TrMenu_1D", menu1.transform);
			}
			// The menu's treasure box, moved between the camera and a hidden holder (CSOnEnable).
			if (menu.TrTreasureBox == null) {
				CSOnEnable box = Add<CSOnEnable>("TrTreasureBox", Tr("TreasureBoxOff", null, false));
				box.TrEnableContainer = ui;
				box.TrDisableContainer = box.transform.parent;
				box.gameObject.SetActive(false);
				menu.TrTreasureBox = box.transform;
				menu.STTreasureTitle = Label("STTreasureTitle", box.transform, "");
				menu.STTreasureDes = Label("STTreasureDes", box.transform, "");
				menu.STMissionRewardCoinNum = Label("STMissionRewardCoinNum", box.transform, "");
				menu.TrBox = Button("TrBox", box.transform, "ClickOpenBox2");
				menu.TrCloseTreasureBox = Button("TrCloseTreasureBox", box.transform, "ClickCloseTreasureBox2");
			}
			Sizes["TrBtnEnable"] = Sizes["TrBtnDisable"] = Sizes["STBtnName"] = Sizes["STTips"] = Sizes["TrNoMsg"] = 4;	// the mailbox's tabs
			Board<CSMsgControl>("ObjMessage", "Message", m => {
				m.TrAddFriendConfirm = Tr("TrAddFriendConfirm", m.transform, false);
				m.STAddFriendDes = Label("STAddFriendDes", m.TrAddFriendConfirm, "");
				Button("BtnAgree", m.TrAddFriendConfirm, "ClickAgreeAddFriend");
				Button("BtnReject", m.TrAddFriendConfirm, "ClickRejectAddFriend");
			}, "ClickFanTuan", "ClickContinueInfo", "ClickFriendInfo", "ClickShowSystem", "ClickReadAllMsg", "ClickCloseMsg");
			Sizes["TrBtnEn"] = Sizes["TrBtnDis"] = Sizes["STDescribe"] = 2;
			// The monthly card tab (its three stages, the confirm and bind prompts) and the activation code tab.
			Board<CSActivityCode>("ObjActivityCode", "ActivityCode", a => {
				a.TrSettingItems = new[] { Tr("TrSettingItems0", a.transform), Tr("TrSettingItems1", a.transform) };
				Transform card = a.TrSettingItems[0], code = a.TrSettingItems[1];
				a.TrMonthlyStages = new[] { Tr("Stage0", card, false), Tr("Stage1", card, false), Tr("Stage2", card, false) };
				Button("BtnBuy", a.TrMonthlyStages[0], "ClickBuyMonthlyCard");
				a.STJadeToAccept = Label("STJadeToAccept", a.TrMonthlyStages[1], "");
				a.STNotAcceptTimeLeft = Label("STNotAcceptTimeLeft", a.TrMonthlyStages[1], "");
				Button("BtnAccept", a.TrMonthlyStages[1], "ClickAcceptJade");
				a.STAcceptTimeLeft = Label("STAcceptTimeLeft", a.TrMonthlyStages[2], "");
				a.TrConfirmBuyCard = Tr("TrConfirmBuyCard", card, false);
				Button("BtnConfirm", a.TrConfirmBuyCard, "ClickConfirmBuyMonthlyCard");
				Button("BtnCancel", a.TrConfirmBuyCard, "ClickCancelBuyCard");
				a.TrChangeToYixin = Tr("TrChangeToYixin", card, false);
				Label("Title", a.TrChangeToYixin, "ChangeToYixin");
				Button("BtnBind", a.TrChangeToYixin, "ClickChangeToYixin");
				Button("BtnLater", a.TrChangeToYixin, "ClickCanleChangeYixin");
				a.STActiveCode = Label("STActiveCode", code, "");
				Button("BtnInput", code, "ClickActiveCodeInput");
				Button("BtnSend", code, "ClickAcceptActiveCodeGiftFromServer");
			}, "ClickMonthlyCard", "ClickActivityCode", "ClickCloseActivityCode");
			Scripts["SLTitleMission"] = typeof(CSTutorialUnit);	// title missions are tutorial properties too
			Parts["TrMenuTitle"] = typeof(CSTitleControl);
			Board("ObjSchool", "School", "ClickShowTitleMission", "ClickSchoolBackToMenu");
			Sizes["ObjTitleAbility"] = Sizes["nextTitleAbility"] = 10;	// one per TitleName
			Parts["TrCurrentTitle"] = Parts["TrNextTitle"] = typeof(CSTitleControl);
			Board<CSNinjaTitle>("ObjNinjaTitle", "NinjaTitle", t => {
				t.TrBtnExam = Button("TrBtnExam", t.transform, "ClickTitleExam", false);
				t.TrMoney = Tr("TrMoney", t.TrBtnExam, false);
				t.STExamName_Cost = Label("STExamName_Cost", t.TrMoney, "");
				t.STExamCost = Add<CCNumericSprite>("STExamCost", t.TrMoney);
				t.TrNoMoney = Tr("TrNoMoney", t.TrBtnExam, false);
				t.STExamName = Label("STExamName", t.TrNoMoney, "");
			}, "ClickCheckNextTitle", "ClickCloseNinjaTitle");
			Board("ObjNextTitle", "NextTitle", "ClickCloseNextTitle");
			if (ninja.TrFinalBoard == null)
				ninja.TrFinalBoard = Tr("TrFinalBoard", ui, false);	// the run's final board, hidden at the menu
			// The new-title board (CSNinja.ObjTitleUp, ObjLevelUp when a reply raises the title, and ObjNewTitle after the exam run),
			// its accept button scaled in by a tween.
			Scripts["ObjTitleUp"] = Scripts["ObjLevelUp"] = typeof(CSNewTitle);
			Sizes["ObjTitleReward"] = 10;
			Parts["TrNewTitle"] = typeof(CSTitleControl);
			Texts["StrSwordHint"] = new[] { "解锁移雷剑", "解锁凡尊印" };
			foreach (string name in new[] { "ObjTitleUp", "ObjLevelUp", "ObjNewTitle" })
				Board<CSNewTitle>(name, "NewTitle", n => (n.TrBtnAccept = Button("TrBtnAccept", n.transform, "ClickCloseNewTitle")).localScale = Vector3.zero);
			// The leftover test buttons: the word test's text, the head logo's holder.
			menu.strWord = "ShowWord";
			menu.wordTime = 2;
			Parts["TrFriendNinja"] = typeof(CSNinjaCustomer);
		}
	}
}
