using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// What a scene file does: objects, components and the inspector fields. The builders set the
	/// fields the jobs need in place; Fill sets every field still empty to a blank placeholder.
	/// </summary>
	public static partial class Scenes
	{
		// Prefab fields and the script the code expects on the clone; list fields and their row script.
		static readonly Dictionary<string, Type> Scripts = new Dictionary<string, Type> {
			["ObjNameNinja"] = typeof(CSNameNinja), ["Obj7DaysReward"] = typeof(CS7DaysReward),
			["ObjOnlineNotice"] = typeof(CSOnlineNotice), ["ObjRankBonus"] = typeof(CSRankBonus),
			["ObjCharacter"] = typeof(CSCharacterControl), ["ObjWeapon"] = typeof(CSWeaponControl),
			["ObjDragon"] = typeof(CSDragonControl), ["ObjBuyDialog"] = typeof(CSBuyDialog),
			["ObjBuyMaterial"] = typeof(CSBuyMaterial), ["ObjBuyCoin"] = typeof(CSBuyCoin),
			["p_buyEnergy"] = typeof(CSEnergyControl), ["p_DailyMission"] = typeof(CSDailyMission),
			["ObjSchool"] = typeof(CSNinjaSchool), ["ObjNinjaTitle"] = typeof(CSNinjaTitle),
			["ObjNewTitle"] = typeof(CSNewTitle), ["ObjNextTitle"] = typeof(CSNextTitleDescribe),
			["ObjAddFriend"] = typeof(CSAddFriend), ["ObjSetting"] = typeof(CSSetting),
			["ObjMessage"] = typeof(CSMsgControl), ["ObjActivityCode"] = typeof(CSActivityCode),
			["ObjNewRankStart"] = typeof(CSNewRankStartBoard), ["ObjRankRewardNum"] = typeof(CSRankRewardNum),
			["ObjFriendWindow"] = typeof(CSFriendWindow), ["ObjAcceptEnergy"] = typeof(CSAcceptEnergy),
			["ObjShareForFriend"] = typeof(CSShareLogic), ["ObjScoreDetail"] = typeof(CSScoreDetail),
			["ObjReward"] = typeof(CSRewardDialog), ["ObjReceivedWord"] = typeof(CSReceivedWord),
			["ObjForceQuit"] = typeof(CSForceQuit), ["ObjContinueLogic"] = typeof(CSContinueNinjaLogic),
			["ObjContinueInfo"] = typeof(CSContinueInfo), ["ObjGameOverRetry"] = typeof(CSGameOverRetry),
			["ObjDialog"] = typeof(CSDialog), ["ObjPurchasedHint"] = typeof(CSPurchasedHint),
			["ObjTutorial"] = typeof(CSTutorialHint), ["ObjQuickLoading"] = typeof(CSQuickLoadingYixin),
			["ObjQuickLooking"] = typeof(CSQuickLoadingYixin), ["ObjKillFriend"] = typeof(CSKillFriendAnim),
			["ObjPassFriend"] = typeof(CSPassFriendLogic), ["ObjSkillName"] = typeof(CSSkillNameControl),
			["ObjBaiFaAttack"] = typeof(CSBaiFaAttack), ["ObjFirstChangeCoin"] = typeof(CSFirstChangeCoin),
			["ObjGameCharacter"] = typeof(CSReuseablePicture), ["p_coin"] = typeof(CSCoin),
			["SLFriendsList"] = typeof(CSFriend), ["SLRankList"] = typeof(CSFriend_Rank),
			["SLYixinInvite"] = typeof(CSFriend_Invite), ["SLMsg"] = typeof(CSMsgUnit),
			["SLActivityList"] = typeof(CSActivityUnit), ["SLQA"] = typeof(CSAskAndAnswer),
			["SLTutorialList"] = typeof(CSTutorialUnit), ["SLTutorial"] = typeof(CSTutorialUnit),
		};
		// Array fields and the length the code indexes them with.
		static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
			["TrTypeOfDialog"] = Enum.GetValues(typeof(DialogType)).Length,
			["MatNinja"] = 7, ["picTrailRender"] = 7, ["PSAllHead"] = 7,	// one per NinjaName
			["Transporter"] = 4, ["AnimTransporter"] = 4,	// one per dragon
			["STOpenItemPrice"] = 5, ["TrOpenState"] = 5, ["TrOpenBtns"] = 5, ["TrSelectHint"] = 5,
			["CCOpenItems"] = 5, ["ObjOpenBtns"] = 5,	// one per pre-run item
			["BtnEnables"] = 2, ["BtnDisables"] = 2, ["STBtnStates"] = 2, ["TrDragonDisPos"] = 2, ["TrLines"] = 2,
			["TrMenuNewLogo"] = 4, ["InnerScene"] = 11, ["OuterScene"] = 11, ["matSmallBG"] = 11,	// one per background
			["TrTreasures"] = 20, ["TrTreasuresInGame"] = 20,	// one per treasure name
			["TrRewardUints"] = 7, ["STDayNums"] = 7, ["TrSelectedHints"] = 7,	// one per day
			["ObjRewards"] = Enum.GetValues(typeof(DailyRewardType)).Length + 1, ["ObjCoins"] = 3,
		};
		// Fields the code fills at run time, left empty.
		static readonly HashSet<string> Empty = new HashSet<string> { "TargetNinja", "target", "TrFollowTarget" };
		// Fields whose object carries a component the code reaches with GetComponent.
		static readonly Dictionary<string, Type> Parts = new Dictionary<string, Type> {
			["ObjPressLeft"] = typeof(PackedSprite), ["ObjPressRight"] = typeof(PackedSprite),
			["TrRewardUints"] = typeof(PackedSprite), ["TrLines"] = typeof(CSLineMove), ["TrYourTitle"] = typeof(CSTitleControl),
		};
		// Text arrays a scene file sets.
		static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]> {
			["StrChinese"] = new[] { "已领取", "大礼包" },
		};
		static Dictionary<string, GameObject> prefabs;

		public static void Register()
		{
			EngineHost.RegisterScene("Loading", () => { prefabs = new Dictionary<string, GameObject>(); BuildLoading(); });
			EngineHost.RegisterScene("Game", () => { prefabs = new Dictionary<string, GameObject>(); BuildGame(); });
		}

		public static GameObject Go(string name, Transform parent = null, bool active = true)
		{
			GameObject g = new GameObject(name);
			if (parent != null)
				g.transform.SetParent(parent, false);
			g.SetActive(active);
			return g;
		}

		public static Transform Tr(string name, Transform parent, bool active = true) { return Go(name, parent, active).transform; }

		public static T Add<T>(string name, Transform parent) where T : Component { return Go(name, parent).AddComponent<T>(); }

		public static SpriteText Label(string name, Transform parent, string text)
		{
			SpriteText s = Add<SpriteText>(name, parent);
			s.Text = text;
			return s;
		}

		// A child that hides by scale zero, as the code hides most of its buttons.
		public static Transform Hidden(string name, Transform parent)
		{
			Transform t = Tr(name, parent);
			t.localScale = Vector3.zero;
			return t;
		}

		/// <summary>A prefab (outside the scene) holding the script, its fields filled.</summary>
		public static GameObject Prefab(string name, Type script)
		{
			GameObject g;
			if (prefabs.TryGetValue(name, out g))
				return g;
			prefabs[name] = g = EngineHost.Prefab(name);
			Fill(g.AddComponent(script), g.transform);
			return g;
		}

		/// <summary>
		/// Sets each inspector field of c that is still empty: a child named as the field (with the
		/// component the field asks for, or the one in Parts), a prefab with its script, a blank
		/// asset, the Texts, or an array of such of the length in Sizes (else empty). Links to other
		/// scripts ("cs..") and the holders of runtime clones ("the..") stay empty.
		/// </summary>
		public static void Fill(Component c, Transform under)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))
						|| f.Name.StartsWith("cs") || f.Name.StartsWith("the") && !f.FieldType.IsArray || Empty.Contains(f.Name) || f.GetValue(c) != null)
						continue;
					Type ft = f.FieldType;
					int n;
					string[] texts;
					if (Texts.TryGetValue(f.Name, out texts))
						f.SetValue(c, texts);
					else if (ft.IsArray) {
						Array a = Array.CreateInstance(ft.GetElementType(), Sizes.TryGetValue(f.Name, out n) ? n : 0);
						for (int i = 0; i < a.Length; i++)
							a.SetValue(Make(f.Name, f.Name + i, ft.GetElementType(), under), i);
						f.SetValue(c, a);
					}
					else
						f.SetValue(c, Make(f.Name, f.Name, ft, under));
				}
			Type row;
			if (c is CCScrollList && Scripts.TryGetValue(c.name, out row))
				((CCScrollList)c).ItemPrefab = Prefab(row.Name, row);
		}

		// Scene art: what the code plays and tints on a placeholder (legacy Animation, a renderer).
		public static GameObject Art(GameObject g)
		{
			if (g.GetComponent<Renderer>() == null)
				g.AddComponent<MeshRenderer>();
			if (g.GetComponent<Animation>() == null)
				g.AddComponent<Animation>();
			return g;
		}

		static object Make(string field, string name, Type t, Transform under)
		{
			Type script;
			if (t == typeof(GameObject) && Scripts.TryGetValue(name, out script))
				return Prefab(name, script);
			if (t == typeof(GameObject) || t == typeof(Transform) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(MonoBehaviour)) {
				GameObject g = Go(name, under);
				Type part;
				Component k = t == typeof(GameObject) || t == typeof(Transform) ? (Parts.TryGetValue(field, out part) ? g.AddComponent(part) : g.transform) : g.AddComponent(t);
				Art(g);
				if (k.GetType().Assembly == typeof(CSNinja).Assembly)
					Fill(k, g.transform);
				return t == typeof(GameObject) ? g : t == typeof(Transform) ? (object)g.transform : k;
			}
			if (t == typeof(Material))
				return new Material { name = name };
			if (t == typeof(Texture2D) || t == typeof(Texture))
				return new Texture2D(2, 2) { name = name };
			return null;
		}
	}
}
