using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The pieces of a level (CSEnemyInit.Prefabs, found by tag) and the script the ninja reads on each.
		static readonly Dictionary<string, Type> Pieces = new Dictionary<string, Type> {
			["tutorialHint"] = typeof(CSEndObject), ["item_upgradeTool"] = typeof(CSItem_useful),
			["enemy_bamboo"] = typeof(CSEnemy_flyBamboo), ["enemy_bone"] = typeof(CSEnemy_RoadBone), ["enemy_blade"] = typeof(CSEnemy_Blade),
			["item_fire"] = null, ["item_boost"] = null, ["item_thunder"] = null, ["item_roll"] = null, ["item_autoCoin"] = null,
			["item_bigCoin"] = null,
			["enemy_spider"] = typeof(CSEnemy_Hazard), ["enemy_saw"] = typeof(CSEnemy_Hazard), ["enemy_bomb"] = typeof(CSEnemy_Hazard), ["enemy_dart"] = typeof(CSEnemy_Hazard),
		};

		static GameObject Piece(string tag, Type script)
		{
			GameObject g = Art(EngineHost.Prefab(tag));
			g.tag = tag;
			g.AddComponent<BoxCollider>().isTrigger = true;
			if (script != null) {
				Component c = g.AddComponent(script);
				if (c is CSEnemy_Blade)
					((CSEnemy_Blade)c).theBlade = Art(Go("theBlade", g.transform)).AddComponent<PackedSprite>().gameObject;
				Fill(c, g.transform);
			}
			return g;
		}

		static partial void BuildRun(CSNinja ninja, CSBtnManager menu, Transform ui);
		static partial void BuildMenu(CSNinja ninja, CSBtnManager menu, Transform ui);
		static partial void BuildShop(CSNinja ninja, CSBtnManager menu, Transform ui);
		static partial void BuildSocial(CSNinja ninja, CSBtnManager menu, Transform ui);
		static partial void BuildLogin(CSNinja ninja, CSBtnManager menu, Transform ui);

		/// <summary>
		/// The game scene: the main camera with the menus under it, the ninja with its skeleton and
		/// body, the background, the singletons (audio, wait circle, reward notice, level builder) and
		/// the prefabs the menus open. Objects are made in the order their Start must run: the menu
		/// before the ninja.
		/// </summary>
		static void BuildGame()
		{
			GameObject cam = Go("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			CSMainCamera main = cam.AddComponent<CSMainCamera>();
			Transform ui = cam.transform;
			Fill(cam.AddComponent<CSNotColorShader>(), ui);

			CSAudioControl audio = Add<CSAudioControl>("AudioControl", null);
			CSCallBackEvent wait = Add<CSCallBackEvent>("CallBackEvent", ui);
			wait.TrNetConnectedBoard = Tr("TrNetConnectedBoard", wait.transform, false);
			Label("Text", wait.TrNetConnectedBoard, "...");
			wait.ObjWaitBuy = Go("ObjWaitBuy", wait.transform, false);
			CSReceiveRewardDialog reward = Add<CSReceiveRewardDialog>("ReceiveRewardDialog", ui);
			CSEnemyInit enemy = Add<CSEnemyInit>("EnemyInit", null);
			enemy.Prefabs = Pieces.Select(p => Piece(p.Key, p.Value)).ToArray();
			CSBtnManager menu = Add<CSBtnManager>("BtnManager", ui);

			CSNinja ninja = Add<CSNinja>("Ninja", null);
			ninja.gameObject.AddComponent<Rigidbody>();
			ninja.gameObject.AddComponent<MeshRenderer>();	// the body the code fades (UpdateMatAValue)
			ninja.NinjaColider = ninja.gameObject.AddComponent<CapsuleCollider>();
			ninja.NinjaAnim = Add<SmoothMoves.BoneAnimation>("NinjaAnim", ninja.transform);
			Art(ninja.NinjaAnim.gameObject);
			foreach (string bone in new[] { "head", "point", "sword", "skirt" })
				Tr(bone, ninja.NinjaAnim.transform);
			ninja.theSelectedTrailRender = Add<TrailRenderer>("TrailRender", ninja.transform).transform;
			ninja.csCamera = main;
			ninja.csEnemy = enemy;
			ninja.csBtnManager = menu;
			menu.csNinja = ninja;
			menu.TrNinja = ninja.transform;
			ninja.theBG = Go("BG");
			ninja.GameBG = Art(Go("GameBG", ninja.theBG.transform));
			ninja.theBlack = menu.theBlack = Art(Go("theBlack", ui, false));

			// The run's panel, moved between the camera and a hidden holder (CSOnEnable).
			Transform ninjaUI = Tr("NinjaUI", ui);
			CSOnEnable gameUI = Add<CSOnEnable>("TrGameUI", ninjaUI);
			gameUI.gameObject.SetActive(false);
			gameUI.TrEnableContainer = ninjaUI;
			gameUI.TrDisableContainer = Tr("GameUIOff", null, false);
			ninja.TrGameUI = gameUI.transform;
			ninja.csSkillUp = Art(Go("SkillUpgrade", gameUI.transform)).AddComponent<CSSkillUpgarde>();
			ninja.csSkillUp.TrNinja = ninja.transform;

			CSCountDown count = Add<CSCountDown>("CountDown", ui);
			count.csNinja = ninja;

			// Each area's panels and labels, set before the blank placeholders fill the rest.
			BuildRun(ninja, menu, ui);
			BuildMenu(ninja, menu, ui);
			BuildShop(ninja, menu, ui);
			BuildSocial(ninja, menu, ui);
			BuildLogin(ninja, menu, ui);

			Fill(main, ui);
			Fill(audio, audio.transform);
			Fill(wait, wait.transform);
			Fill(reward, reward.transform);
			Fill(enemy, enemy.transform);
			Fill(menu, menu.transform);
			Fill(ninja, ninjaUI);
			Fill(ninja.csSkillUp, ninja.csSkillUp.transform);
			Fill(count, count.transform);
		}
	}
}
