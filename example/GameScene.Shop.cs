using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// A prefab the shop opens: its title, its buttons, the fields set, then the rest filled.
		static T ShopBoard<T>(string name, Action<T, Transform> set, params string[] buttons) where T : Component
		{
			// The built board is also stored in prefabs under its own name, so building the same
			// name again replaces that entry.
			GameObject g = prefabs[name] = EngineHost.Prefab(name);
			Label("Title", g.transform, name);
			foreach (string b in buttons)
				Button(b, g.transform, b);
			// The component is added after the title and buttons, so set can find them under the
			// board's transform. set runs before Fill, so whatever set assigns is already on the
			// component when Fill runs.
			T c = g.AddComponent<T>();
			set(c, g.transform);
			Fill(c, g.transform);
			return c;
		}

		// A hidden panel of a board, with its title and buttons.
		static Transform ShopPanel(string name, Transform parent, params string[] buttons)
		{
			Transform t = Tr(name, parent, false);
			Label("Title", t, name);
			foreach (string b in buttons)
				Button(b, t, b);
			return t;
		}

		// A scroll strip (character, weapon, dragon boards): n items 70 apart in a container slid under the show position.
		static void Strip(dynamic c, Transform t, int n)
		{
			// c is dynamic, so each field name here is bound at run time. A name the component
			// lacks throws when this runs, not at compile time.
			c.TrShowPos = Tr("TrShowPos", t);
			c.TrItemsContainer = Tr("TrItemsContainer", t);
			c.ListSelectItems = new List<GameObject>();
			c.ListIntItems = new List<int>();
			// The items are named ObjItems0 to ObjItems(n-1), all under the container.
			GameObject[] items = new GameObject[n];
			for (int i = 0; i < n; i++)
				items[i] = Go("ObjItems" + i, c.TrItemsContainer);
			c.ObjItems = items;
			c.IitemSpace = c.intShowDis = 70;
			c.intYoffset = 20;
			c.factor = 4;
			c.flEnlargeFactor = 1.2f;
		}

		/// <summary>The shop's boards and panels, with their titles and buttons.</summary>
		static partial void BuildShop(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			Sizes["PSBuyBtnState"] = 3;
			Sizes["PSBuyOutLook"] = Sizes["STBuyNum"] = Sizes["STBuyCost"] = 6;	// one per offer
			ShopBoard<CSBuyDialog>("ObjBuyDialog", (d, t) => {
				d.TrConfirmToBuy = ShopPanel("TrConfirmToBuy", t, "ClickConfirmBuyJade", "ClickCancelBuyJade");
				d.STBuyJadeNum = Label("STBuyJadeNum", d.TrConfirmToBuy, "");
				d.STBuyJadeCost = Label("STBuyJadeCost", d.TrConfirmToBuy, "");
				d.TrChangeToYixin = ShopPanel("TrChangeToYixin", t, "ClickChangeToYixin", "ClickCanleChangeYixin");
				d.TrConfirmChangeCoin = ShopPanel("TrConfirmChangeCoin", t, "ClickConfirmChangeCoin", "ClickCancelChangeCoin");
				d.STJadeNum = Label("STJadeNum", d.TrConfirmChangeCoin, "");
				d.STCoinNum = Label("STCoinNum", d.TrConfirmChangeCoin, "");
				d.TrBuyReceived = ShopPanel("TrBuyReceived", t, "ClickBuySuccess");
				d.STReceivedNum = Label("STReceivedNum", d.TrBuyReceived, "");
			}, "ClickBuyView0", "ClickBuyView1", "ClickBuyView2", "ClickBuyView3", "ClickBuyView4", "ClickBuyView5",
				"ClickShowJade", "ClickShowCoins", "ClickCloseBuyDialog");
			// The ninja, sword and dragon boards, each with its strip.
			foreach (string f in new[] { "TrCharLockLogo", "TrCharUseLogo", "PSWepInMuNinja", "PSNinjaHead" })
				Sizes[f] = 7;
			Sizes["STNinjaUpgrade"] = 4;
			Sizes["STNinjaUpgrade_Next"] = 2;
			// ObjUpEffect_Ninja is made directly by EngineHost.Prefab, so unlike the boards it is
			// not stored in prefabs.
			ShopBoard<CSCharacterControl>("ObjCharacter", (c, t) => { Strip(c, t, 7); c.ObjUpEffect_Ninja = EngineHost.Prefab("ObjUpEffect_Ninja"); },
				"ClickCharacter1", "ClickCharacter2", "ClickCharacter3", "ClickCharacter4", "ClickCharacter5", "ClickCharacter6",
				"ClickCharacter7", "ClickChooseNinja", "ClickUpgradeNinja", "ClickCloseCharacter", "ClickShowJade", "ClickShowCoins");
			foreach (string f in new[] { "TrWepLockLogo", "TrWepUseLogo", "PSWeapons" })
				Sizes[f] = 11;
			Sizes["STWepDes"] = Sizes["STWepCur"] = Sizes["STWepNext"] = 4;
			Sizes["PSWepUpHint"] = 2;
			Parts["TrWepUseLogo"] = typeof(PackedSprite);
			string[] weapons = new string[12];
			for (int i = 0; i < 12; i++)
				weapons[i] = "ClickWeapon" + i;
			// The twelve buttons ClickWeapon0 to ClickWeapon11 come first, then the five shared
			// ones, in this order.
			ShopBoard<CSWeaponControl>("ObjWeapon", (c, t) => Strip(c, t, 11),
				weapons.Concat(new[] { "ClickChooseWeapon", "ClickUpgradWepon", "ClickWeaBackToShop", "ClickShowJade", "ClickShowCoins" }).ToArray());
			// With an empty set, this board gets only its title, its buttons and what Fill adds.
			ShopBoard<CSBuyMaterial>("ObjBuyMaterial", (b, t) => { }, "ClickJadeToMaterial", "ClickCloseBuyMaterial");
			Sizes["TrRewards"] = Sizes["STRewardDes"] = 4;	// the feed reward's four slots
			Sizes["PSDragonLockLogo"] = Sizes["PSDragonUseState"] = Sizes["TrFeedDragonState"] = 4;
			ShopBoard<CSDragonControl>("ObjDragon", (c, t) => Strip(c, t, 4),
				"ClickDragon1", "ClickDragon2", "ClickDragon3", "ClickDragon4", "ClickChooseDragon", "ClickFeedDragon",
				"ClickDragonBackToShop", "ClickShowJade", "ClickShowCoins");
			// The lucky-egg box: closed, then opened, then closed again.
			CSOnEnable box = Add<CSOnEnable>("TrTreasureBox", ui);
			// The box is hidden before its parts are made, and menu keeps the box and each of its
			// parts.
			box.gameObject.SetActive(false);
			box.TrEnableContainer = ui;
			// TreasureBoxOff is a hidden transform with no parent.
			box.TrDisableContainer = Tr("TreasureBoxOff", null, false);
			menu.TrTreasureBox = box.transform;
			menu.TrBox = Tr("TrBox", box.transform);
			Button("ClickOpenBox2", menu.TrBox, "ClickOpenBox2");
			menu.TrCloseTreasureBox = Tr("TrCloseTreasureBox", box.transform);
			Button("ClickCloseTreasureBox2", menu.TrCloseTreasureBox, "ClickCloseTreasureBox2");
			// Only the CSTreasureMove's transform is kept, and the three labels below are its
			// children.
			menu.TrAllTreasure = Add<CSTreasureMove>("TrAllTreasure", box.transform).transform;	// a special prize flies off
			menu.STTreasureTitle = Label("STTreasureTitle", menu.TrAllTreasure, "");
			menu.STTreasureDes = Label("STTreasureDes", menu.TrAllTreasure, "");
			menu.STTreasureNum = Label("STTreasureNum", menu.TrAllTreasure, "");
			Sizes["TrBtnHit"] = 2;
			ShopBoard<CSEnergyControl>("p_buyEnergy", (e, t) => { }, "ClickFunTuanBtn", "ClickChangeNotify", "ClickCloseBuyEnergy", "ClickBackBtn");
			ShopBoard<CSBuyCoin>("ObjBuyCoin", (b, t) => { }, "ClickBuyDialog", "ClickCloseBuyCoin");
		}
	}
}
