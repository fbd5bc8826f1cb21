/*
 * Drives a horizontal weapon carousel: ShowSelf builds the list of selectable swords from global
 * data, lays out their objects and attaches the panel to the main camera, after which Update turns
 * mouse presses, drags and releases into scrolling, inertia and a snap that brings one item to
 * TrShowPos. CheckListPos scales, tilts and lifts each item by its distance from that point, and
 * CheckWeaponPos picks the centred item and fills the detail panel through ShowWeapon. Equip,
 * unlock and upgrade actions all go through the shared swordHandler in PublicHolder's global data,
 * and ChangeWeapon and OnUpgradeWeapon count each one per sword in mWeaponOperation. When anything
 * has been counted, those counts are sent to the server before a buy dialog opens or before the
 * panel closes, and the reply resets bank, hammers, title and sword levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CSWeaponControl : MonoBehaviour
{
	/// <summary>
	/// Local offset applied under the main camera in ShowSelf, so the panel follows the camera once
	/// shown.
	/// </summary>
	public Vector3 vPosOnCamera;

	/// <summary>
	/// Set by ShowSelf; Update ignores all input until it is true.
	/// </summary>
	public bool isShowingSelf;

	/// <summary>
	/// Carousel objects indexed by sword number; ShowSelf copies only the swords that pass its
	/// filter into ListSelectItems.
	/// </summary>
	public GameObject[] ObjItems;

	/// <summary>
	/// Displayed items in carousel order; kept parallel to ListIntItems, so index i here is the
	/// object of sword ListIntItems[i].
	/// </summary>
	public List<GameObject> ListSelectItems;

	/// <summary>
	/// Sword numbers of the displayed items, sorted ascending; iListPos indexes both lists.
	/// </summary>
	public List<int> ListIntItems;

	public Transform TrShowPos;

	/// <summary>
	/// Horizontal distance from TrShowPos inside which an item is enlarged, tilted and lifted;
	/// CheckListPos divides by it, so it must be non-zero.
	/// </summary>
	public Int32 intShowDis;

	/// <summary>
	/// Height reached by an item standing exactly at TrShowPos; it falls off linearly to 0 at
	/// intShowDis.
	/// </summary>
	public Int32 intYoffset;

	public Transform TrItemsContainer;

	private Ray ray;

	/// <summary>
	/// Container position saved at the moment a drag starts on the scroll area.
	/// </summary>
	public Vector3 preContainerPos;

	/// <summary>
	/// Mouse x at press; the release compares against it to decide whether the gesture was a real
	/// swipe.
	/// </summary>
	public float preMousePos;

	/// <summary>
	/// Mouse x of the previous drag frame; each frame moves the container by the change from this
	/// value.
	/// </summary>
	public float curMousePos;

	/// <summary>
	/// True only between a press that hit the scroll area and the next release, so drags that began
	/// elsewhere do not scroll.
	/// </summary>
	private Boolean isTouchArea;

	/// <summary>
	/// Release velocity in pixels per second, taken from the last frame of the drag.
	/// </summary>
	public float speed;

	/// <summary>
	/// Remaining inertia; it eases toward 0 each frame and sets the per-second slide while above
	/// 80.
	/// </summary>
	public float flStopDis;

	/// <summary>
	/// Inertia after a rightward swipe; the container keeps moving toward IRightValue.
	/// </summary>
	public Boolean isSpeedDown;

	/// <summary>
	/// Inertia after a leftward swipe; the container keeps moving toward ILeftValue.
	/// </summary>
	public Boolean isSpeedUp;

	/// <summary>
	/// Lowest allowed container x; ShowSelf sets it to IRightValue minus 70 per listed item.
	/// </summary>
	public int ILeftValue;

	/// <summary>
	/// Highest allowed container x; the container is clamped to it while dragging and during
	/// inertia.
	/// </summary>
	public int IRightValue;

	/// <summary>
	/// Spacing between neighbouring items when ShowSelf lays them out.
	/// </summary>
	public Int32 IitemSpace;

	/// <summary>
	/// Snap phase: while true Update slides the container until ListSelectItems[iListPos] sits
	/// within 5 units of TrShowPos.
	/// </summary>
	public Boolean isTreasureMove;

	/// <summary>
	/// Index into ListSelectItems and ListIntItems of the item being snapped to or treated as
	/// selected.
	/// </summary>
	public int iListPos;

	public int iPrePos;

	/// <summary>
	/// Multiplier on the snap speed; the snap step is distance times deltaTime times this value.
	/// </summary>
	public int factor;

	/// <summary>
	/// Extra scale at TrShowPos: an item there is 1 + flEnlargeFactor times its normal size, and
	/// half of this extra marks an item as centred.
	/// </summary>
	public float flEnlargeFactor;

	public GameObject ObjUpEffect_Weapon;

	public SpriteText ST_WepNinjaLv;

	public PackedSprite PS_WeaponName;

	public PackedSprite PS_WeaponLogo;

	public SpriteText ST_WepStory;

	public SpriteText ST_WepSkill;

	public SpriteText ST_WepName;

	public Transform[] TrWepLockLogo;

	public Transform[] TrWepUseLogo;

	public Transform TrQiangHua;

	public Transform TrWepLockByMoney;

	public Transform TrWepLockByPiece;

	public Transform TrWepLockByTitle;

	public SpriteText STWepTitleRequire;

	public PackedSprite PSWepPieceLogo;

	public SpriteText STWepCurPiece;

	public PackedSprite PSWepMoneyLogo;

	public Transform TrWepMinLvGreen;

	public SpriteText STWepMinLvGreen;

	public Transform TrWepMinLvRed;

	public SpriteText STWepMinLvRed;

	public CCNumericSprite STWepCost;

	public Transform TrWepState;

	public Transform TrWepBuyNor;

	public Transform TrWepBuyDis;

	public Transform TrWepUpgrade;

	public Transform TrWepMax;

	public Transform TrWepMaxHide;

	public Transform TrWepEquip;

	public CCNumericSprite STWepCurLv;

	public CCNumericSprite STWepNextLv;

	public SpriteText[] STWepDes;

	public SpriteText[] STWepCur;

	public SpriteText[] STWepNext;

	public SpriteText STWepArrowLast;

	public Transform[] TrWeaponStars;

	public PackedSprite[] PSWepUpHint;

	public Transform TrLeft;

	public Transform TrRight;

	public SpriteText STTotalCoin;

	public SpriteText STHammerCurrent;

	public SpriteText STHammerNeed;

	public Transform TrSpecialWeapon;

	public Transform TrUnlockGuangJian;

	public Transform TrWepUpgradeBtn;

	/// <summary>
	/// Per-sword counters of unlocks and upgrades done since ShowSelf; any non-zero entry means the
	/// server still has to be told through OperateSword.
	/// </summary>
	private Byte[] mWeaponOperation;

	public CSReuseablePicture[] PSWeapons;

	/// <summary>
	/// Sword number of the first locked title-unlocked sword listed by ShowSelf, so ShowWeapon can
	/// clear its "new" mark only for that sword.
	/// </summary>
	private Int32 iTitleSwordIdx;

	public Transform TrNewLogo;

	/// <summary>
	/// Sword equipped when the panel opened; closing compares against it to decide whether the
	/// server must hear of a change.
	/// </summary>
	private Byte preWeapon;

	private Transform theSelectWep;

	/// <summary>
	/// Upgrade effect instance; a new upgrade destroys the previous one before spawning another.
	/// </summary>
	private GameObject upEffect;

	/// <summary>
	/// When true, a successful OperateSword reply runs mShowDialogAction instead of the panel's own
	/// buy dialog or exit.
	/// </summary>
	private bool mIsShowBuyDialogByOthers;

	private Action mShowDialogAction;

	/// <summary>
	/// Pending buy hint: 0 jade, 1 coin, 2 upgrade material, -1 none; ShowBuyMoneyDialog consumes
	/// it and resets it to -1.
	/// </summary>
	private int iLackMoneyHint = -1;

	/// <summary>
	/// Sword number last returned by CheckWeaponPos for UpgradeWeapon, or -1 while the carousel was
	/// still moving.
	/// </summary>
	private int iWeapon = -1;

	/// <summary>
	/// Story text per sword, indexed by sword number the same way as the next three tables.
	/// </summary>
	private string[] StrChinese_WepStory = new string[]
	{
		"听说是小黑充话费的时候送的。\n所有角色默认装备的剑。",
		"号令金钱之剑，上面的金币可不是胶水黏上去的",
		"燃烧着不灭的烈焰，所以很烫手",
		"与雷神誓约之剑",
		"绝地武士因没酒钱把它抵押在本店",
		"大禹所斩之龙拔下的龙毫所制之笔",
		"佛祖游道所得之剑",
		"水果公司于2043年推出的手机。\n功能强大，而且很长！",
		"封印着魔王撒旦的容器",
		"刀刃如黑影绝风一般归于无形",
		"寄宿着神龙的至尊之剑"
	};

	private string[] StrChinese_WepSkill = new string[]
	{
		"运气护身，可在一定时间内抵消一次伤害",
		"一定时间内吸收所有忍币",
		"烈火围绕自身，烧尽接近的敌人",
		"受雷神无敌护佑，无视一切攻击",
		"绝地武士的绝学，如闪光一般，穿梭斩击！",
		"用墨汁画出两条黑龙守护自身，吞噬一切敌人",
		"召唤佛祖法轮保护自身，抵挡攻击，吸收忍币",
		"用爱疯20吸引闪电充能，获得化身雷神的力量",
		"受魔王的庇佑，天降神火烧尽一切敌人",
		"以绝影之速向前冲刺，消灭所有敌人",
		"召唤神龙，吞噬包括敌人和忍币在内的一切"
	};

	private string[] StrChinese_WepName = new string[]
	{
		"真元护体",
		"万金归引",
		"烈火送葬",
		"义雷天盾",
		"追龙雷遁",
		"黑龙缭舞",
		"佛法天轮",
		"天暴雷神",
		"天火送葬",
		"绝影疾风",
		"通灵龙王"
	};

	private string[] StrWeaponName = new string[]
	{
		"无名刀",
		string.Empty,
		"烈焰刀",
		"义雷剑",
		"绝地光剑",
		"龙毫笔",
		"梵尊剑",
		"爱疯20",
		"魔焰刀",
		"黑风剑",
		"龙王剑"
	};

	/// <summary>
	/// Labels for the stat rows; index 5 is the unit suffix appended to fire counts.
	/// </summary>
	private string[] StrWepDes = new string[]
	{
		"分数加成:",
		"分数加成:",
		"持续时间:",
		"火球个数:",
		"法轮个数:",
		"个"
	};
	
	private void Update()
	{
		// All touch handling is skipped unless the game is ready to play and this panel has been
		// opened.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.READY_TO_PLAY && this.isShowingSelf)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// A press only starts a drag if a ray from the mouse hits a collider tagged
				// "scrollArea".
				this.ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit raycastHit;
				if (Physics.Raycast(this.ray, out raycastHit, float.PositiveInfinity) && raycastHit.collider.tag == "scrollArea")
				{
					// Pending snap checks are cancelled and all motion flags cleared, so a new
					// touch stops inertia and snapping at once.
					base.CancelInvoke("CheckCharacterPos");
					base.CancelInvoke("CheckWeaponPos");
					this.isSpeedUp = false;
					this.isSpeedDown = false;
					this.isTreasureMove = false;
					this.preContainerPos = this.TrItemsContainer.transform.localPosition;
					this.preMousePos = Input.mousePosition.x;
					this.curMousePos = Input.mousePosition.x;
					this.isTouchArea = true;
				}
			}
			// Holding the button cancels inertia every frame even if the press started outside the
			// scroll area.
			if (Input.GetMouseButton(0))
			{
				this.isSpeedUp = false;
				this.isSpeedDown = false;
				if (this.isTouchArea)
				{
					// Items are rescaled before the move, so their size reflects the position from
					// the previous frame.
					this.CheckListPos();
					// The drag is damped to 40%: a 50 pixel mouse move shifts the container by 20
					// units.
					float dragX = (Input.mousePosition.x - this.curMousePos) * 0.4f;
					this.curMousePos = Input.mousePosition.x;
					this.TrItemsContainer.transform.localPosition += new Vector3(dragX, 0f, 0f);
					// Hard clamp to the range ILeftValue..IRightValue while the finger is down.
					if (this.TrItemsContainer.localPosition.x > (float)this.IRightValue)
					{
						this.TrItemsContainer.localPosition = new Vector3((float)this.IRightValue, this.TrItemsContainer.localPosition.y, this.TrItemsContainer.localPosition.z);
					}
					if (this.TrItemsContainer.localPosition.x < (float)this.ILeftValue)
					{
						this.TrItemsContainer.localPosition = new Vector3((float)this.ILeftValue, this.TrItemsContainer.localPosition.y, this.TrItemsContainer.localPosition.z);
					}
				}
			}
			if (Input.GetMouseButtonUp(0))
			{
				// iPrePos records the index before any snap this release may cause.
				this.iPrePos = this.iListPos;
				if (this.isTouchArea)
				{
					// Speed comes from the final frame only, e.g. 10 pixels in 0.016 s gives 625
					// per second; a finger resting before release gives about 0.
					this.speed = (Input.mousePosition.x - this.curMousePos) / Time.deltaTime;
					this.isSpeedUp = false;
					this.isSpeedDown = false;
					// Inertia starts only if the whole gesture moved more than 30 pixels from the
					// press; shorter drags just snap through CheckWeaponPos.
					if (Mathf.Abs(Input.mousePosition.x - this.preMousePos) > 30f)
					{
						if (this.speed >= 0f)
						{
							this.isSpeedDown = true;
						}
						else
						{
							this.isSpeedUp = true;
						}
					}
					// Inertia distance is half the speed capped at 600, so 625 per second gives
					// 312.5 and 2000 per second gives 600.
					this.flStopDis = Mathf.Abs(this.speed) * 0.5f;
					if (this.flStopDis > 600f)
					{
						this.flStopDis = 600f;
					}
					this.isTouchArea = false;
					// CheckWeaponPos re-invokes itself every 0.1 s until inertia and snapping have
					// finished, then selects the item.
					base.Invoke("CheckWeaponPos", 0.1f);
				}
			}
			// Leftward inertia: the container slides left by flStopDis per second while flStopDis,
			// eased toward 0 by iTween.FloatUpdate, stays above 80.
			if (this.isSpeedUp)
			{
				this.CheckListPos();
				this.flStopDis = iTween.FloatUpdate(this.flStopDis, 0f, 3f);
				if (this.flStopDis > 80f)
				{
					this.TrItemsContainer.localPosition -= new Vector3(this.flStopDis * Time.deltaTime, 0f, 0f);
				}
				else
				{
					// When inertia ends, the highest index from the end down to 1 whose scale
					// exceeds 1 becomes the snap target.
					for (int i = this.ListSelectItems.Count - 1; i > 0; i--)
					{
						if (this.ListSelectItems[i].transform.localScale.x > 1f)
						{
							this.iListPos = i;
							this.isTreasureMove = true;
							break;
						}
					}
					this.isSpeedUp = false;
				}
			}
			// Rightward inertia mirrors the leftward case, and when it ends the lowest-index
			// enlarged item becomes the snap target.
			if (this.isSpeedDown)
			{
				this.CheckListPos();
				this.flStopDis = iTween.FloatUpdate(this.flStopDis, 0f, 3f);
				if (this.flStopDis > 80f)
				{
					this.TrItemsContainer.localPosition += new Vector3(this.flStopDis * Time.deltaTime, 0f, 0f);
				}
				else
				{
					// If no item is enlarged, iListPos is left as it was but isTreasureMove stays
					// false, so no snap starts here.
					for (int j = 0; j < this.ListSelectItems.Count; j++)
					{
						if (this.ListSelectItems[j].transform.localScale.x > 1f)
						{
							this.iListPos = j;
							this.isTreasureMove = true;
							break;
						}
					}
					this.isSpeedDown = false;
				}
			}
			// Snap uses world positions; the step is proportional to the remaining distance, e.g.
			// 100 units away with factor 5 and deltaTime 0.02 moves 10 units, so it slows as it
			// closes in.
			if (this.isTreasureMove)
			{
				if (this.ListSelectItems[this.iListPos].transform.position.x - this.TrShowPos.position.x > 5f)
				{
					this.TrItemsContainer.localPosition -= new Vector3((this.ListSelectItems[this.iListPos].transform.position - this.TrShowPos.position).magnitude * Time.deltaTime * (float)this.factor, 0f, 0f);
				}
				else if (this.ListSelectItems[this.iListPos].transform.position.x - this.TrShowPos.position.x < -5f)
				{
					this.TrItemsContainer.localPosition += new Vector3((this.ListSelectItems[this.iListPos].transform.position - this.TrShowPos.position).magnitude * Time.deltaTime * (float)this.factor, 0f, 0f);
				}
				else
				{
					// Within 5 units on x the snap ends; CheckListPos below still refreshes item
					// scales for the final position.
					this.isTreasureMove = false;
				}
				this.CheckListPos();
			}
		}
	}

	private void ClickShowCoins()
	{
		CSBtnManager.singleBtnManager.ClickShowCoins();
	}

	private void ClickShowJade()
	{
		CSBtnManager.singleBtnManager.ClickShowJade();
	}

	/// <summary>
	/// Shapes items by their horizontal distance d from TrShowPos with t = (intShowDis - d) /
	/// intShowDis, and clamps the container, stopping inertia that pushes past an edge.
	/// </summary>
	private void CheckListPos()
	{
		if (this.TrItemsContainer.localPosition.x <= (float)this.IRightValue)
		{
			// Items are reshaped only while the container lies inside its range, so a frame that
			// overshoots keeps the last shape until clamped.
			if (this.TrItemsContainer.localPosition.x >= (float)this.ILeftValue)
			{
				for (int i = 0; i < this.ListSelectItems.Count; i++)
				{
					// Items farther than intShowDis get their plain scale, no tilt and y of 0.
					if (Mathf.Abs(this.ListSelectItems[i].transform.position.x - this.TrShowPos.position.x) > (float)this.intShowDis)
					{
						this.ListSelectItems[i].transform.localScale = Vector3.one;
						this.ListSelectItems[i].transform.localEulerAngles = Vector3.zero;
						this.ListSelectItems[i].transform.localPosition = new Vector3(this.ListSelectItems[i].transform.localPosition.x, 0f, this.ListSelectItems[i].transform.localPosition.z);
					}
					else
					{
						// With intShowDis 100 and d 25, t is 0.75: scale 1 + 0.75 *
						// flEnlargeFactor, tilt 22.5 degrees, and y 0.75 * intYoffset.
						this.ListSelectItems[i].transform.localScale = Vector3.one * (1f + ((float)this.intShowDis - Mathf.Abs(this.ListSelectItems[i].transform.position.x - this.TrShowPos.position.x)) / (float)this.intShowDis * this.flEnlargeFactor);
						this.ListSelectItems[i].transform.localEulerAngles = new Vector3(0f, 0f, ((float)this.intShowDis - Mathf.Abs(this.ListSelectItems[i].transform.position.x - this.TrShowPos.position.x)) / (float)this.intShowDis * 30f);
						this.ListSelectItems[i].transform.localPosition = new Vector3(this.ListSelectItems[i].transform.localPosition.x, ((float)this.intShowDis - Mathf.Abs(this.ListSelectItems[i].transform.position.x - this.TrShowPos.position.x)) / (float)this.intShowDis * (float)this.intYoffset, this.ListSelectItems[i].transform.localPosition.z);
					}
				}
			}
		}
		// Clamping to an edge also clears the inertia flag that moves toward that edge, so the
		// slide stops there.
		if (this.TrItemsContainer.localPosition.x > (float)this.IRightValue)
		{
			this.isSpeedDown = false;
			this.TrItemsContainer.localPosition = new Vector3((float)this.IRightValue, this.TrItemsContainer.localPosition.y, this.TrItemsContainer.localPosition.z);
		}
		if (this.TrItemsContainer.localPosition.x < (float)this.ILeftValue)
		{
			this.isSpeedUp = false;
			this.TrItemsContainer.localPosition = new Vector3((float)this.ILeftValue, this.TrItemsContainer.localPosition.y, this.TrItemsContainer.localPosition.z);
		}
	}

	/// <summary>
	/// Returns the sword number of the selected item and shows it, or -1 while the carousel is
	/// moving, re-checking itself every 0.1 s until it is still.
	/// </summary>
	public int CheckWeaponPos()
	{
		if (this.isTreasureMove || this.isSpeedUp || this.isSpeedDown)
		{
			base.Invoke("CheckWeaponPos", 0.1f);
			return -1;
		}
		bool isCentred = false;
		for (int i = 0; i < this.ListSelectItems.Count; i++)
		{
			// An item counts as centred when its scale reaches half the extra enlargement, i.e. t
			// >= 0.5, within half of intShowDis from TrShowPos; e.g. flEnlargeFactor 0.5 gives a
			// threshold of 1.25.
			if (this.ListSelectItems[i].transform.localScale.x >= 1f + this.flEnlargeFactor * 0.5f)
			{
				this.iListPos = i;
				isCentred = true;
				this.isTreasureMove = true;
				break;
			}
		}
		// With nothing centred, the container is past one end: x above the midpoint of
		// ILeftValue..IRightValue snaps to the first item, otherwise the last.
		if (!isCentred)
		{
			if (this.TrItemsContainer.localPosition.x > (float)(this.ILeftValue + this.IRightValue) * 0.5f)
			{
				this.iListPos = 0;
			}
			else
			{
				this.iListPos = this.ListSelectItems.Count - 1;
			}
			this.isTreasureMove = true;
		}
		// Showing and returning use ListIntItems, so the result is a sword number, not a carousel
		// index.
		this.ShowWeapon(this.ListIntItems[this.iListPos]);
		return this.ListIntItems[this.iListPos];
	}

	/// <summary>
	/// Maps a sword number to its carousel index; an unlisted sword yields 0, the first item.
	/// </summary>
	private int FindTreasurePos(int iValue)
	{
		for (int i = 0; i < this.ListIntItems.Count; i++)
		{
			if (this.ListIntItems[i] == iValue)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Opens the panel: resets per-visit state, refreshes lock marks, builds the sorted carousel,
	/// selects the equipped sword and moves the panel under the camera.
	/// </summary>
	public void ShowSelf()
	{
		// Fresh zeroed counters each time the panel opens, so only actions of this visit are sent
		// to the server.
		this.mWeaponOperation = new Byte[9];
		for (int i = 0; i < this.mWeaponOperation.Length; i++)
		{
			this.mWeaponOperation[i] = 0;
		}
		this.iLackMoneyHint = -1;
		this.isShowingSelf = true;
		this.ListSelectItems.Clear();
		this.ListIntItems.Clear();
		// Lock state is refreshed first, so any title-unlocked sword already earned counts as
		// unlocked in the loop below.
		this.CheckWeaponLockState(true);
		bool isTitleSwordListed = false;
		this.ListIntItems = new List<int>();
		for (int j = 0; j < PublicHolder.Instance.GlobalData.SwordKind; j++)
		{
			SwordName swordName = (SwordName)j;
			// JinLingJian is never listed; IPHONE20 and MoYanDao are listed only when their open
			// flags are set.
			if (swordName != SwordName.JinLingJian && ((swordName != SwordName.IPHONE20 || PublicHolder.Instance.GlobalData.isIphone20Open) && (swordName != SwordName.MoYanDao || PublicHolder.Instance.GlobalData.isMoyandaoOpen)))
			{
				this.PSWeapons[j].DoAnim(j);
				PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)j);
				// Of the locked title-unlocked swords only the first in sword order is listed;
				// unlocked ones are always listed.
				if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByTitle)
				{
					if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
					{
						if (!isTitleSwordListed)
						{
							this.iTitleSwordIdx = (int)PublicHolder.Instance.GlobalData.swordHandler.Name;
							isTitleSwordListed = true;
							this.ListIntItems.Add(j);
							// The "new" badge is parented to that sword's object when the stored
							// "SwordNewState" flag is "1".
							if (CSDataTool.Instance.GetString("SwordNewState", "0", true) == "1")
							{
								this.TrNewLogo.parent = this.ObjItems[j].transform;
								this.TrNewLogo.localScale = Vector3.one;
								this.TrNewLogo.localPosition = new Vector3(10f, 10f, -5f);
								this.TrNewLogo.localEulerAngles = new Vector3(0f, 0f, 40f);
							}
						}
					}
					else
					{
						this.ListIntItems.Add(j);
					}
				}
				else
				{
					// Among swords unlocked by other means, GuangJian can take the "new" badge and
					// shows its unlock hint while locked until "GuangJianState" has been set.
					if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.GuangJian)
					{
						if (CSDataTool.Instance.GetString("SwordNewState", "0", true) == "1")
						{
							this.TrNewLogo.parent = this.ObjItems[j].transform;
							this.TrNewLogo.localScale = Vector3.one;
							this.TrNewLogo.localPosition = new Vector3(10f, 10f, -5f);
							this.TrNewLogo.localEulerAngles = new Vector3(0f, 0f, 40f);
						}
						if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
						{
							if (CSDataTool.Instance.GetString("GuangJianState", "0", true) == "0")
							{
								this.TrUnlockGuangJian.localScale = Vector3.one;
							}
							else
							{
								this.TrUnlockGuangJian.localScale = Vector3.zero;
							}
						}
					}
					this.ListIntItems.Add(j);
				}
			}
		}
		// Sorting puts items in sword-number order, which both the layout and FindTreasurePos rely
		// on.
		this.ListIntItems.Sort();
		for (int k = 0; k < this.ListIntItems.Count; k++)
		{
			this.ListSelectItems.Add(this.ObjItems[this.ListIntItems[k]]);
		}
		// The scroll range is 70 units per item below IRightValue, e.g. 8 items with IRightValue 0
		// give ILeftValue -560.
		this.ILeftValue = this.IRightValue - 70 * this.ListIntItems.Count;
		// The equipped sword becomes the snap target; if it is not listed, FindTreasurePos falls
		// back to index 0.
		this.iListPos = this.FindTreasurePos((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		this.preWeapon = (Byte)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
		this.ShowWeapon((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		this.isTreasureMove = true;
		// Items sit at l * IitemSpace inside the container before their distance to TrShowPos is
		// measured.
		for (int l = 0; l < this.ListSelectItems.Count; l++)
		{
			this.ListSelectItems[l].transform.localScale = Vector3.one;
			this.ListSelectItems[l].transform.localPosition = new Vector3((float)(0 + l * this.IitemSpace), 0f, 0f);
		}
		// Initial shaping uses the full extra scale of 1 rather than flEnlargeFactor and applies
		// no tilt; CheckListPos restyles the items on the next snap frame.
		for (int m = 0; m < this.ListSelectItems.Count; m++)
		{
			if (Mathf.Abs(this.ListSelectItems[m].transform.position.x - this.TrShowPos.position.x) > (float)this.intShowDis)
			{
				this.ListSelectItems[m].transform.localScale = Vector3.one;
				this.ListSelectItems[m].transform.localPosition = new Vector3(this.ListSelectItems[m].transform.localPosition.x, 0f, this.ListSelectItems[m].transform.localPosition.z);
			}
			else
			{
				this.ListSelectItems[m].transform.localScale = Vector3.one * (1f + ((float)this.intShowDis - Mathf.Abs(this.ListSelectItems[m].transform.position.x - this.TrShowPos.position.x)) / (float)this.intShowDis);
				this.ListSelectItems[m].transform.localPosition = new Vector3(this.ListSelectItems[m].transform.localPosition.x, ((float)this.intShowDis - Mathf.Abs(this.ListSelectItems[m].transform.position.x - this.TrShowPos.position.x)) / (float)this.intShowDis * (float)this.intYoffset, this.ListSelectItems[m].transform.localPosition.z);
			}
		}
		// The global new-weapon flag puts the badge on the object at index 8.
		if (PublicHolder.Instance.GlobalData.isNewWeapon)
		{
			print("  new weapon iphone20");
			this.TrNewLogo.parent = this.ObjItems[8].transform;
			this.TrNewLogo.localScale = Vector3.one;
			this.TrNewLogo.localPosition = new Vector3(10f, 10f, -5f);
			this.TrNewLogo.localEulerAngles = new Vector3(0f, 0f, 40f);
		}
		if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey)
		{
			CSNinja.singleNinja.ShowCloud();
		}
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
		// The ninja is handled before the menu call, and the panel is then attached to the camera
		// at vPosOnCamera.
		CSBtnManager.singleBtnManager.NinjaShowOn(false, false);
		base.transform.parent = Camera.mainCamera.transform;
		base.transform.localPosition = this.vPosOnCamera;
		this.ST_WepNinjaLv.Text = "[ Lv." + PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString() + "]";
	}

	/// <summary>
	/// Starts a snap to a carousel index; Update performs the motion.
	/// </summary>
	private void TreasureToShowPos(int pos)
	{
		this.isTreasureMove = true;
		this.iListPos = pos;
	}

	/// <summary>
	/// Each ClickWeaponN maps sword N to its index and snaps there; an unlisted sword snaps to the
	/// first item.
	/// </summary>
	private void ClickWeapon0()
	{
		this.TreasureToShowPos(this.FindTreasurePos(0));
	}

	private void ClickWeapon1()
	{
		this.TreasureToShowPos(this.FindTreasurePos(1));
	}

	private void ClickWeapon2()
	{
		this.TreasureToShowPos(this.FindTreasurePos(2));
	}

	private void ClickWeapon3()
	{
		this.TreasureToShowPos(this.FindTreasurePos(3));
	}

	private void ClickWeapon4()
	{
		this.TreasureToShowPos(this.FindTreasurePos(4));
	}

	private void ClickWeapon5()
	{
		this.TreasureToShowPos(this.FindTreasurePos(5));
	}

	private void ClickWeapon6()
	{
		this.TreasureToShowPos(this.FindTreasurePos(6));
	}

	private void ClickWeapon7()
	{
		this.TreasureToShowPos(this.FindTreasurePos(7));
	}

	private void ClickWeapon8()
	{
		this.TreasureToShowPos(this.FindTreasurePos(8));
	}

	private void ClickWeapon9()
	{
		this.TreasureToShowPos(this.FindTreasurePos(9));
	}

	private void ClickWeapon10()
	{
		this.TreasureToShowPos(this.FindTreasurePos(10));
	}

	private void ClickWeapon11()
	{
		this.TreasureToShowPos(this.FindTreasurePos(11));
	}

	/// <summary>
	/// Equip button: waits until the carousel is still, takes the centred item, then either shows
	/// why it cannot be equipped or calls ChangeWeapon.
	/// </summary>
	private void ClickChooseWeapon()
	{
		if (this.isTreasureMove || this.isSpeedUp || this.isSpeedDown)
		{
			base.Invoke("ClickChooseWeapon", 0.1f);
			return;
		}
		// If no item passes the centred test, iListPos keeps whatever value the last snap left.
		for (int i = 0; i < this.ListSelectItems.Count; i++)
		{
			if (this.ListSelectItems[i].transform.localScale.x >= 1f + this.flEnlargeFactor * 0.5f)
			{
				this.iListPos = i;
				break;
			}
		}
		PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)this.ListIntItems[this.iListPos]);
		if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
		{
			// Title locks show the required title name, taken from strTitleName indexed by
			// UnlockCost.
			if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByTitle)
			{
				string promptText = PublicHolder.Instance.GlobalData.strTitleName[PublicHolder.Instance.GlobalData.swordHandler.UnlockCost];
				CSBtnManager.singleBtnManager.ShowNotEnoughLv(promptText, false, 0, true);
			}
			else if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByPiece)
			{
				// Piece locks show "have/needed", e.g. "3/10", with the shop opened at menu 3 for
				// MoYanDao and menu 2 otherwise.
				int openShopMenuIndex;
				if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.GuangJian)
				{
					openShopMenuIndex = 2;
				}
				else if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.MoYanDao)
				{
					openShopMenuIndex = 3;
				}
				else
				{
					openShopMenuIndex = 2;
				}
				string piecesText = string.Concat(new object[]
				{
					PublicHolder.Instance.GlobalData.swordHandler.HavePiece,
					"/",
					PublicHolder.Instance.GlobalData.swordHandler.UnlockCost
				});
				CSBtnManager.singleBtnManager.ShowNotEnoughLv(piecesText, true, openShopMenuIndex, false);
			}
			else
			{
				// Coin and jade locks go straight to ChangeWeapon, which tries to buy the sword.
				this.ChangeWeapon();
			}
		}
		else if (PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse > PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel)
		{
			CSBtnManager.singleBtnManager.ShowNotEnoughLv(PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse.ToString(), false, 0, false);
		}
		else
		{
			this.ChangeWeapon();
		}
	}

	/// <summary>
	/// Equips the sword held by swordHandler, first buying it if locked; relies on the caller
	/// having run HandleSword for the chosen sword.
	/// </summary>
	public void ChangeWeapon()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
			return;
		if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
		{
			// A successful unlock is counted for the next server sync whether or not the sword can
			// be equipped yet.
			if(PublicHolder.Instance.GlobalData.swordHandler.UnlockSword(false))
			{
				this.AddWeaponOperation ((int) PublicHolder.Instance.GlobalData.swordHandler.Name);
				// A bought sword the ninja is too low to use is only shown, with its lock mark
				// cleared, and not equipped.
				if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel < PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse) {
						int index = (int) PublicHolder.Instance.GlobalData.swordHandler.Name;
						this.TrWepLockLogo [index].transform.localScale = Vector3.zero;
						this.ShowWeapon ((int) PublicHolder.Instance.GlobalData.swordHandler.Name);
				} else {
						// Otherwise it is equipped and the state panel tweens out to x 300 while
						// the upgrade panel slides in to x 130 after 0.5 s.
						PublicHolder.Instance.GlobalData.ninjaInUse.ChangeSword (PublicHolder.Instance.GlobalData.swordHandler.Name);
						this.TrWepUpgrade.localScale = Vector3.one;
						this.TrWepUpgrade.localPosition = new Vector3 (300f, this.TrWepUpgrade.localPosition.y, this.TrWepUpgrade.localPosition.z);
						iTween.MoveTo (TrWepState.gameObject, iTween.Hash (new object[]{ "x",	300,	"time",	0.5f,	"islocal",	true,	"easetype",	iTween.EaseType.easeInBack }));
						iTween.MoveTo (TrWepUpgrade.gameObject, iTween.Hash (new object[]{ "x",	130,	"time",	0.3f,	"delay",	0.5f,	"islocal",	true,	"easetype",	iTween.EaseType.easeOutBack }));
						iTween.ScaleTo (TrQiangHua.gameObject, iTween.Hash (new object[]{ "scale",	Vector3.one,	"time",	0.2f,	"delay",	0.8f,	"easetype",	iTween.EaseType.spring }));
						this.CheckSpecialWepon ();
				}
			}
			else 
			{
				// A failed purchase records which currency ran short and syncs, which ends in a
				// buy dialog for that currency.
				if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByJade) {
					iLackMoneyHint = 0;
					SyncWeaponInfo ();
				} else if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByCoin) {
					iLackMoneyHint = 1;
					SyncWeaponInfo ();
				}
				// No equip animation or selection refresh after a failed purchase.
				return;
			}
			
		}
		else {
			PublicHolder.Instance.GlobalData.ninjaInUse.ChangeSword (PublicHolder.Instance.GlobalData.swordHandler.Name);
			ShowWeapon ((int) PublicHolder.Instance.GlobalData.swordHandler.Name);
		}
		// Reached after an equip, or after buying a sword the ninja is too low to use.
		PlayEquipWeaponAnim ();
		ShowSeletedWeapon ();
	}

	/// <summary>
	/// Refreshes the level panel and marks the equipped sword as in use with frame 1, then
	/// recomputes every lock and use mark.
	/// </summary>
	private void ShowSeletedWeapon ()
	{
		this.UpdateWepLvView ();
		int index = (int) PublicHolder.Instance.GlobalData.ninjaInUse.SwordName; 
		this.TrWepLockLogo [index].transform.localScale = Vector3.zero;
		this.TrWepUseLogo [index].transform.localScale = Vector3.one;
		this.TrWepUseLogo[index].GetComponent<PackedSprite>().DoAnim(1);
		this.CheckWeaponLockState (false);
	}

	/// <summary>
	/// Refreshes lock marks for swords 1 upward, unlocking title swords whose required title is
	/// reached, then marks every sword that some ninja carries as in use.
	/// </summary>
	public void CheckWeaponLockState(bool isDoAnim = false)
	{
		CSNinja.singleNinja.PSWeapon.DoAnim ((int) PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		for (int i = 1; i < PublicHolder.Instance.GlobalData.SwordKind; i++) {
				this.TrWepUseLogo [i].transform.localScale = Vector3.zero;
				PublicHolder.Instance.GlobalData.swordHandler.HandleSword ((SwordName)i);
				if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByTitle) {
						// A title sword unlocks automatically once the current title value is at
						// least its UnlockCost.
						if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked && (uint)PublicHolder.Instance.GlobalData.Title.Title >= PublicHolder.Instance.GlobalData.swordHandler.UnlockCost) {
								PublicHolder.Instance.GlobalData.swordHandler.UnlockSword (false);
						}
				}
				//  锁
				if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked) {
						this.TrWepLockLogo [i].transform.localScale = Vector3.one;
				} else {
						//  未锁
						this.TrWepLockLogo [i].transform.localScale = Vector3.zero;
				}
		}
		// The use mark of each non-default sword carried by a ninja plays the frame for that
		// ninja's index, so it shows which ninja holds it.
		for (int j = 0; j < PublicHolder.Instance.GlobalData.NinjaKind; j++) {
				PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja ((NinjaName)j);
			if (PublicHolder.Instance.GlobalData.ninjaHandler.SwordName != SwordName.Default) {
					int idx= (int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName;
					this.TrWepUseLogo [idx].transform.localScale = Vector3.one;
					this.TrWepUseLogo [idx].GetComponent<PackedSprite> ().DoAnim (j);
			}
		}
	}
	
	/// <summary>
	/// Fills the detail panel for sword number pos and sets which of the lock, buy, equip, upgrade
	/// and max widgets are visible.
	/// </summary>
	public void ShowWeapon(int pos)
	{
		PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)pos);
		// TrWepState is put back at x 130, undoing the tween ChangeWeapon plays when it equips.
		this.TrWepState.localPosition = new Vector3(130f, this.TrWepState.localPosition.y, this.TrWepState.localPosition.z);
		this.PS_WeaponLogo.DoAnim(pos);
		this.PS_WeaponName.DoAnim(pos);
		this.ST_WepStory.Text = this.StrChinese_WepStory[pos];
		this.ST_WepSkill.Text = this.StrChinese_WepSkill[pos];
		this.ST_WepName.Text = this.StrChinese_WepName[pos];
		// One star object is active per star, e.g. 3 stars with 5 objects show the first three.
		int weaponStar = PublicHolder.Instance.GlobalData.swordHandler.GetWeaponStar();
		for (int i = 0; i < this.TrWeaponStars.Length; i++)
		{
			this.TrWeaponStars[i].gameObject.SetActive(i < weaponStar);
		}
		// Showing GuangJian the first time shrinks its unlock hint and stores "GuangJianState" as
		// "1", so the hint stays hidden afterwards.
		if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.GuangJian && CSDataTool.Instance.GetString("GuangJianState", "0", true) == "0")
		{
			iTween.ScaleTo(this.TrUnlockGuangJian.gameObject, iTween.Hash(new object[]
			{
				"scale",
				Vector3.zero,
				"time",
				0.3f
			}));
			CSDataTool.Instance.SetString("GuangJianState", "1", true);
		}
		// Showing MoYanDao while the new-weapon flag is set clears the flag, stores it in
		// PlayerPrefs and hides the menu badge.
		if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.MoYanDao && PublicHolder.Instance.GlobalData.isNewWeapon)
		{
			iTween.ScaleTo(this.TrNewLogo.gameObject, iTween.Hash(new object[]
			{
				"scale",
				Vector3.zero,
				"time",
				0.5f,
				"easetype",
				iTween.EaseType.spring
			}));
			PublicHolder.Instance.GlobalData.isNewWeapon = false;
			PlayerPrefs.SetString("isNewWeapon1", "1");
			CSBtnManager.singleBtnManager.TrMenuNewLogo[1].localScale = Vector3.zero;
		}
		// Locked swords get one lock panel by unlock type and no upgrade, max or equip widgets;
		// the rest of the method is for unlocked swords.
		if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
		{
			this.TrWepUpgrade.localScale = Vector3.zero;
			this.TrWepMax.localScale = Vector3.zero;
			this.TrWepEquip.localScale = Vector3.zero;
			this.TrQiangHua.localScale = Vector3.zero;
			this.CheckWepMinLvColor();
			if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByCoin || PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByJade)
			{
				this.TrWepLockByMoney.localScale = Vector3.one;
				this.TrWepLockByPiece.localScale = Vector3.zero;
				this.TrWepLockByTitle.localScale = Vector3.zero;
				// The money icon frame is 1 for jade and 0 for coin, see CheckWepUnLockType.
				this.PSWepMoneyLogo.DoAnim(this.CheckWepUnLockType());
				this.STWepCost.Text = PublicHolder.Instance.GlobalData.swordHandler.UnlockCost.ToString();
			}
			else if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByTitle)
			{
				this.TrWepLockByMoney.localScale = Vector3.zero;
				this.TrWepLockByPiece.localScale = Vector3.zero;
				this.TrWepLockByTitle.localScale = Vector3.one;
				this.STWepTitleRequire.Text = "[ " + PublicHolder.Instance.GlobalData.strTitleName[PublicHolder.Instance.GlobalData.swordHandler.UnlockCost] + " ]";
				// The title badge is cleared only for the title sword ShowSelf listed, and only
				// while the global new-weapon flag is off.
				if (CSDataTool.Instance.GetString("SwordNewState", "0", true) == "1" && this.iTitleSwordIdx == (int)PublicHolder.Instance.GlobalData.swordHandler.Name)
				{
					if (!PublicHolder.Instance.GlobalData.isNewWeapon)
					{
						iTween.ScaleTo(this.TrNewLogo.gameObject, iTween.Hash(new object[]
						{
							"scale",
							Vector3.zero,
							"time",
							0.5f,
							"easetype",
							iTween.EaseType.spring
						}));
						CSDataTool.Instance.SetString("SwordNewState", "0", true);
						CSBtnManager.singleBtnManager.TrMenuNewLogo[1].localScale = Vector3.zero;
					}
				}
			}
			this.CheckSpecialWepon();
			return;
		}
		if (CSDataTool.Instance.GetString("SwordNewState", "0", true) == "1" && PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.GuangJian && !PublicHolder.Instance.GlobalData.isNewWeapon)
		{
			iTween.ScaleTo(this.TrNewLogo.gameObject, iTween.Hash(new object[]
			{
				"scale",
				Vector3.zero,
				"time",
				0.5f,
				"easetype",
				iTween.EaseType.spring
			}));
			CSDataTool.Instance.SetString("SwordNewState", "0", true);
			CSBtnManager.singleBtnManager.TrMenuNewLogo[1].localScale = Vector3.zero;
		}
		this.TrQiangHua.localScale = Vector3.one;
		this.TrWepLockByMoney.localScale = Vector3.zero;
		this.TrWepLockByPiece.localScale = Vector3.zero;
		this.TrWepLockByTitle.localScale = Vector3.zero;
		this.TrWepBuyDis.localScale = Vector3.zero;
		this.TrWepBuyNor.localScale = Vector3.zero;
		this.UpdateWepLvView();
		// For the equipped sword the panel offers upgrade or shows max; for any other unlocked
		// sword it offers equip with the level colouring.
		if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == (SwordName)pos)
		{
			this.TrWepMinLvGreen.localScale = Vector3.zero;
			this.TrWepMinLvRed.localScale = Vector3.zero;
			if (PublicHolder.Instance.GlobalData.swordHandler.IsMaxLevel)
			{
				this.TrWepMax.localScale = Vector3.one;
				this.TrWepEquip.localScale = Vector3.zero;
				this.TrWepUpgrade.localScale = Vector3.zero;
			}
			else
			{
				this.TrWepMax.localScale = Vector3.zero;
				this.TrWepEquip.localScale = Vector3.zero;
				this.TrWepUpgrade.localScale = Vector3.one;
			}
		}
		else
		{
			this.TrWepMax.localScale = Vector3.zero;
			this.TrWepEquip.localScale = Vector3.one;
			this.TrWepBuyDis.localScale = Vector3.one;
			this.TrWepUpgrade.localScale = Vector3.zero;
			this.CheckWepMinLvColor();
		}
		this.CheckSpecialWepon();
	}

	/// <summary>
	/// The special panel is shown only while GuangJian is selected and locked.
	/// </summary>
	private void CheckSpecialWepon()
	{
		if (PublicHolder.Instance.GlobalData.swordHandler.Name == SwordName.GuangJian && PublicHolder.Instance.GlobalData.swordHandler.IsLocked)
		{
			this.TrSpecialWeapon.localScale = Vector3.one;
		}
		else
		{
			this.TrSpecialWeapon.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// Upgrade button: waits for the carousel to stop, takes the centred item and upgrades unless
	/// it is already at max level.
	/// </summary>
	private void ClickUpgradWepon()
	{
		if (this.isTreasureMove || this.isSpeedUp || this.isSpeedDown)
		{
			base.Invoke("ClickUpgradWepon", 0.1f);
			return;
		}
		for (int i = 0; i < this.ListSelectItems.Count; i++)
		{
			if (this.ListSelectItems[i].transform.localScale.x >= 1f + this.flEnlargeFactor * 0.5f)
			{
				this.iListPos = i;
				break;
			}
		}
		PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)this.ListIntItems[this.iListPos]);
		if (PublicHolder.Instance.GlobalData.swordHandler.IsMaxLevel)
		{
			print("shake max level");
		}
		else
		{
			this.UpgradeWeapon();
		}
	}

	/// <summary>
	/// Upgrades the sword at the carousel centre; while the carousel is moving it retries every 0.1
	/// s.
	/// </summary>
	public void UpgradeWeapon()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
			return;
		this.iWeapon = this.CheckWeaponPos();
		if (this.iWeapon == -1)
		{
			base.Invoke("UpgradeWeapon", 0.1f);
			return;
		}
		PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)this.iWeapon);
		// UpgradeSword results handled here: 0 success, 1 short of coins, 2 short of hammers; the
		// shortfalls end in a buy dialog.
		int upgradeResult = PublicHolder.Instance.GlobalData.swordHandler.UpgradeSword();
		if (upgradeResult == 0)
		{
			this.OnUpgradeWeapon();
		}
		else if (upgradeResult == 1)
		{
			iLackMoneyHint = 1;
			SyncWeaponInfo();
		}
		else if (upgradeResult == 2)
		{
			iLackMoneyHint = 2;
			SyncWeaponInfo();
		}
	}

	/// <summary>
	/// After a successful upgrade: counts it for the server, shows the new level, plays a sound,
	/// respawns the effect near TrShowPos under the camera and refreshes the stats.
	/// </summary>
	public void OnUpgradeWeapon()
	{
		// The count goes to the equipped sword's slot, since only the equipped sword shows the
		// upgrade button.
		this.AddWeaponOperation ((int) PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		CSReceiveRewardDialog.Instance.ShowReceivedWord("成功升级 " + this.StrWeaponName[(int)PublicHolder.Instance.GlobalData.swordHandler.Name]+ " 至 " + PublicHolder.Instance.GlobalData.swordHandler.Level + " 级", 2f);
		CSAudioControl.singleAudio.PlayAu_UpgradeWep();
		Vector3 position = this.TrShowPos.position;
		if (this.upEffect != null)
		{
			UnityEngine.Object.Destroy(this.upEffect);
		}
		this.upEffect = UnityEngine.Object.Instantiate(this.ObjUpEffect_Weapon, position + new Vector3(18f, 50f, -50f), Quaternion.identity) as GameObject;
		this.upEffect.transform.parent = Camera.mainCamera.transform;
		this.UpdateWepLvView();
	}

	public void PlayEquipWeaponAnim()
	{
		CSNinja.singleNinja.NinjaAnim.CrossFade ("attack1");
		CSAudioControl.singleAudio.PlayAu_ChangeWeapon();
	}

	/// <summary>
	/// Frame index for the money icon: 1 for jade, 0 for every other unlock type.
	/// </summary>
	private int CheckWepUnLockType()
	{
		if (PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByJade)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Sets the buy button and minimum-level label: grey plus red level when the ninja is too low,
	/// normal plus green level otherwise; locked title swords hide both labels.
	/// </summary>
	private void CheckWepMinLvColor()
	{
		if (PublicHolder.Instance.GlobalData.swordHandler.IsLocked && PublicHolder.Instance.GlobalData.swordHandler.TypeOfUnlock == UnlockType.ByTitle)
		{
			this.TrWepMinLvRed.localScale = Vector3.zero;
			this.TrWepMinLvGreen.localScale = Vector3.zero;
			this.TrWepBuyDis.localScale = Vector3.one;
			this.TrWepBuyNor.localScale = Vector3.zero;
			return;
		}
		if (PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse > PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel)
		{
			this.TrWepBuyDis.localScale = Vector3.one;
			this.TrWepBuyNor.localScale = Vector3.zero;
			this.TrWepMinLvRed.localScale = Vector3.one;
			this.TrWepMinLvGreen.localScale = Vector3.zero;
			this.STWepMinLvRed.Text = PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse.ToString();
		}
		else
		{
			this.TrWepBuyDis.localScale = Vector3.zero;
			this.TrWepBuyNor.localScale = Vector3.one;
			this.TrWepMinLvGreen.localScale = Vector3.one;
			this.TrWepMinLvRed.localScale = Vector3.zero;
			this.STWepMinLvGreen.Text = PublicHolder.Instance.GlobalData.swordHandler.MinLevelToUse.ToString();
		}
	}

	/// <summary>
	/// Toggles the fourth stat row; only LieYanDao turns it on, for its fire count.
	/// </summary>
	private void ChangeWepLastState(bool _state = false)
	{
		this.STWepDes[3].transform.gameObject.SetActive(_state);
		this.STWepCur[3].transform.gameObject.SetActive(_state);
		this.STWepNext[3].transform.gameObject.SetActive(_state);
		this.STWepArrowLast.transform.gameObject.SetActive(_state);
	}

	/// <summary>
	/// Fills the duration row; GuangJian uses two decimals and the rest one, e.g. 3.456 shows as
	/// "3.46" against "3.5".
	/// </summary>
	private void ShowWepLine3(string _stradd)
	{
		if (PublicHolder.Instance.GlobalData.swordHandler.Name != SwordName.GuangJian)
		{
			this.STWepCur[2].Text = PublicHolder.Instance.GlobalData.swordHandler.GetWeaponSkillTime().ToString("n1") + _stradd;
			this.STWepNext[2].Text = PublicHolder.Instance.GlobalData.swordHandler.GetWeaponNextSkillTime().ToString("n1") + _stradd;
		}
		else
		{
			this.STWepCur[2].Text = PublicHolder.Instance.GlobalData.swordHandler.GetWeaponSkillTime().ToString("n2") + _stradd;
			this.STWepNext[2].Text = PublicHolder.Instance.GlobalData.swordHandler.GetWeaponNextSkillTime().ToString("n2") + _stradd;
		}
	}

	/// <summary>
	/// Picks the labels of rows 1 and 2 by StrWepDes index, fills the duration row with the suffix
	/// and sets the fourth row's visibility.
	/// </summary>
	private void UpdateWepSkillDetail(int _des1, int _des2, string _suffix, bool _state)
	{
		this.STWepDes[1].Text = this.StrWepDes[_des1];
		this.STWepDes[2].Text = this.StrWepDes[_des2];
		this.ShowWepLine3(_suffix);
		this.ChangeWepLastState(_state);
	}

	/// <summary>
	/// Rebuilds the level and stat panel for the sword held by swordHandler, including upgrade
	/// costs and whether the upgrade button animates.
	/// </summary>
	public void UpdateWepLvView()
	{
		if (PublicHolder.Instance.GlobalData.swordHandler.Name != SwordName.GuangJian)
		{
			this.ST_WepSkill.Text = this.StrChinese_WepSkill[(int)PublicHolder.Instance.GlobalData.swordHandler.Name] + "( " + PublicHolder.Instance.GlobalData.swordHandler.GetWeaponSkillTime().ToString("n1") + "s )";
		}
		else
		{
			this.ST_WepSkill.Text = this.StrChinese_WepSkill[(int)PublicHolder.Instance.GlobalData.swordHandler.Name] + "( " + PublicHolder.Instance.GlobalData.swordHandler.GetWeaponSkillTime().ToString("n2") + "s )";
		}
		this.STWepCurLv.Text = PublicHolder.Instance.GlobalData.swordHandler.Level.ToString();
		// The second level label shows MaxLevel, not the next level.
		this.STWepNextLv.Text = PublicHolder.Instance.GlobalData.swordHandler.MaxLevel.ToString();
		this.STWepCur[0].Text = PublicHolder.Instance.GlobalData.swordHandler.GetSpeicalKillRate().ToString("n0") + "%";
		this.STWepNext[0].Text = PublicHolder.Instance.GlobalData.swordHandler.GetSpeicalNextKillRate().ToString("n0") + "%";
		this.STWepCur[1].Text = PublicHolder.Instance.GlobalData.swordHandler.GetScoreAdd().ToString("n0") + "%";
		this.STWepNext[1].Text = PublicHolder.Instance.GlobalData.swordHandler.GetNextScoreAdd().ToString("n0") + "%";
		switch (PublicHolder.Instance.GlobalData.swordHandler.Name)
		{
			case SwordName.Default:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.JinLingJian:
				this.UpdateWepSkillDetail(1, 2, "s", false);
				break;
			case SwordName.GuangJian:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.LongHaoBi:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.IPHONE20:
				this.UpdateWepSkillDetail(1, 2, "s", false);
				break;
			case SwordName.LieYanDao:
				this.UpdateWepSkillDetail(0, 2, "s", true);
				this.STWepDes[3].Text = this.StrWepDes[3];
				// Fire counts come from CSNinja for the current and next skill durations, with the
				// unit suffix from StrWepDes[5].
				this.STWepCur[3].Text = CSNinja.singleNinja.GetFireNum(PublicHolder.Instance.GlobalData.swordHandler.GetWeaponSkillTime()).ToString() + this.StrWepDes[5];
				this.STWepNext[3].Text = CSNinja.singleNinja.GetFireNum(PublicHolder.Instance.GlobalData.swordHandler.GetWeaponNextSkillTime()).ToString() + this.StrWepDes[5];
				break;
			case SwordName.YiLeiJian:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.FanZunJian:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.MoYanDao:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.HeiFengJian:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			case SwordName.ShenLongJian:
				this.UpdateWepSkillDetail(0, 2, "s", false);
				break;
			default:
				break;
		}
		// Upgrading is possible only when not at max level and both coins and hammers cover the
		// cost.
		bool isUpgradable = true;
		if (PublicHolder.Instance.GlobalData.swordHandler.IsMaxLevel)
		{
			this.TrWepMaxHide.localScale = Vector3.zero;
			this.TrWepMax.transform.localScale = Vector3.one;
			this.TrWepUpgrade.localScale = Vector3.zero;
			isUpgradable = false;
		}
		else
		{
			this.TrWepMaxHide.localScale = Vector3.one;
			this.TrWepMax.transform.localScale = Vector3.zero;
			this.TrWepUpgrade.localScale = Vector3.one;
			CSGlobalData.SwordUpgradeCost swordUpgradeCost = PublicHolder.Instance.GlobalData.swordHandler.GetSwordUpgradeCost();
			// With no hammer cost the hammer part is hidden and the coin part shifts 25 units
			// left.
			if (swordUpgradeCost.HammerCost <= 0)
			{
				this.TrRight.localPosition = new Vector3(-25f, 0f, 0f);
				this.TrLeft.localScale = Vector3.zero;
			}
			else
			{
				this.TrRight.localPosition = Vector3.zero;
				this.TrLeft.localScale = Vector3.one;
			}
			ulong coins = PublicHolder.Instance.GlobalData.Bank.Coins;
			this.STTotalCoin.Text = swordUpgradeCost.CoinCost.ToString();
			// Bank coins are unsigned, so the cost is cast to ulong for the comparison; a
			// shortfall turns the label red and switches the hint to frame 1.
			if (coins >= (ulong)swordUpgradeCost.CoinCost)
			{
				this.PSWepUpHint[1].DoAnim(0);
				this.STTotalCoin.FontColor = Color.white;
			}
			else
			{
				isUpgradable = false;
				this.STTotalCoin.FontColor = Color.red;
				this.PSWepUpHint[1].DoAnim(1);
			}
			uint hammerCost = (uint)swordUpgradeCost.HammerCost;
			uint hammers = PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer);
			this.STHammerNeed.Text = "/" + hammerCost.ToString();
			this.STHammerCurrent.Text = hammers.ToString();
			if (hammers >= hammerCost)
			{
				this.PSWepUpHint[0].DoAnim(0);
				this.STHammerCurrent.FontColor = Color.white;
			}
			else
			{
				isUpgradable = false;
				this.STHammerCurrent.FontColor = Color.red;
				this.PSWepUpHint[0].DoAnim(1);
			}
		}
		// The upgrade button pulses only while isUpgradable stayed true.
		if (isUpgradable)
		{
			this.TrWepUpgradeBtn.animation.Play();
			return;
		}
		this.TrWepUpgradeBtn.animation.Stop();
	}

	/// <summary>
	/// Back button: pending operations are synced first; otherwise the equipped sword is checked
	/// and the panel closes.
	/// </summary>
	private void ClickWeaBackToShop()
	{
		if (this.IsWeaponOperated()) {
			SyncWeaponInfo();
		} else {
			CheckIfSameWeaponOut ();
		}
	}

	/// <summary>
	/// If the equipped sword differs from the one at opening, it is reported with ChangeSword
	/// before closing, reconnecting first when the heartbeat fails and a heartbeat is required.
	/// </summary>
	private void CheckIfSameWeaponOut(bool isHeartBeatRequired = true)
	{
		if (this.preWeapon != (byte)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName) {
			if (isHeartBeatRequired && !PublicHolder.Instance.GlobalData.client.HeartBeat ()) {
				// Unsubscribing before subscribing keeps a single handler if this runs twice.
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickWeaBackToShop;
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickWeaBackToShop;
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				PublicHolder.Instance.GlobalData.EnableServer (false);
			} else {
				OnClickWeaBackToShop (true);
			}
		} else {
			this.CloseAndExit ();
		}
	}

	/// <summary>
	/// Connection result: on success registers for the ChangeSword reply and sends the ninja and
	/// sword; on failure it only hides the wait circle and the panel stays open.
	/// </summary>
	private void OnClickWeaBackToShop(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickWeaBackToShop;
		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.Callback_ChangeSword_Event -= OnChangeSword;
			PublicHolder.Instance.NetworkCallback.Callback_ChangeSword_Event += OnChangeSword;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.ChangeSword (PublicHolder.Instance.GlobalData.myId, (byte)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, (byte)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName, true);
		}
	}

	/// <summary>
	/// ChangeSword reply: column 0 is the result and column 2 the sword number; results 0 and -2
	/// apply that sword locally before the panel closes.
	/// </summary>
	private void OnChangeSword(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_ChangeSword_Event -= OnChangeSword;
		// A failed or empty reply leaves the panel open.
		if (isSuccess && tab != null && tab.Value.Count > 0) {
			int iRes = 0;
			if (!int.TryParse(tab.Value [0] [0], out iRes)) {
				iRes = -1;
			}
			switch (iRes) {
				case -2:
				case 0:
					{
						Byte sword = 0;
						if (Byte.TryParse (tab.Value [0] [2], out sword)) {
							PublicHolder.Instance.GlobalData.ninjaInUse.ChangeSword ((SwordName)sword);
						}
						break;
					}
				default:
					break;
			}
			this.CloseAndExit ();
		}
	}

	/// <summary>
	/// Closes the panel: copies the equipped sword and level into this player's competition and
	/// friend entries, refreshes the ninja menu, cancels pending invokes and destroys this object.
	/// </summary>
	private void CloseAndExit()
	{
		CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
		if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey)
		{
			CSNinja.singleNinja.HideCloud();
		}
		// Null entries are skipped; only the entry whose id matches myId is updated, and a missing
		// entry is ignored.
		CSGlobalData.CompetitionProperty competitionProperty = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find((CSGlobalData.CompetitionProperty obj) => {
            if(obj == null)
            {
                return false;
            }
            return obj.id == PublicHolder.Instance.GlobalData.myId;
        });
		if (competitionProperty != null)
		{
			competitionProperty.sword = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
			competitionProperty.SwordLevel = PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel;
		}
		CSGlobalData.FriendProperty friendProperty = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find((CSGlobalData.FriendProperty obj) => {
			if(obj == null)
			{
				return false;
			}
			return obj.id == PublicHolder.Instance.GlobalData.myId;
		});
		if (friendProperty != null)
		{
			friendProperty.sword = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
			friendProperty.SwordLevel = PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel;
		}
		CSNinja.singleNinja.PlayAtMenuAnim();
		CSNinja.singleNinja.UpdateMenu1View();
		// CancelInvoke stops any pending CheckWeaponPos, ClickChooseWeapon or UpgradeWeapon
		// retries before the object goes away.
		base.CancelInvoke();
		CSNinja.singleNinja.PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Counts one operation for a sword number; the index must be below 9, and a byte counter wraps
	/// to 0 after 255.
	/// </summary>
	private void AddWeaponOperation(int _index)
	{
		print(" add weapon " + ((SwordName)_index).ToString());
		this.mWeaponOperation[_index]++;
	}

	private void ClearWeaponOperation()
	{
		for (Int32 i = 0; i < this.mWeaponOperation.Length; i++)
		{
			this.mWeaponOperation[i] = 0;
		}
	}

	/// <summary>
	/// True when any sword has an unsent operation.
	/// </summary>
	public bool IsWeaponOperated()
	{
		for (Int32 i = 0; i < this.mWeaponOperation.Length; i++)
		{
			if (this.mWeaponOperation[i] > 0)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Routes a shortfall: with unsent operations the server is synced first and the buy dialog
	/// follows its reply; otherwise the dialog opens at once.
	/// </summary>
	private void SyncWeaponInfo()
	{
		if (this.IsWeaponOperated()) {
			SyncWeaponInfoFromServer (false, null);
		} else {
			ShowBuyMoneyDialog ();
		}
	}

	/// <summary>
	/// Sends the operation counts to the server; callers outside this panel pass true and a
	/// callback to run instead of the panel's own dialog.
	/// </summary>
	public void SyncWeaponInfoFromServer(bool isShowBuyDialogByOthers, Action mCallback)
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
			return;
		// Buttons are disabled for up to 5 s; OnOperateSword or ShowBuyMoneyDialog re-enables
		// them.
		CSBtnManager.singleBtnManager.DisableBtn(5f);
		mIsShowBuyDialogByOthers = isShowBuyDialogByOthers;
		mShowDialogAction = mCallback;
		if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncWeaponInfoFromServer;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnSyncWeaponInfoFromServer;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}
		else {
			OnSyncWeaponInfoFromServer(true);
		}
	}
	
	/// <summary>
	/// Connection result: on success sends all nine counters with OperateSword; on failure drops
	/// the pending buy hint.
	/// </summary>
	private void OnSyncWeaponInfoFromServer(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncWeaponInfoFromServer;
		if (isSuccess) {
			PublicHolder.Instance.NetworkCallback.Callback_OperateSword_Event -= OnOperateSword;
			PublicHolder.Instance.NetworkCallback.Callback_OperateSword_Event += OnOperateSword;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			for(int i = 0; i < mWeaponOperation.Length; i++) {
				print("on sync weapon info" + mWeaponOperation[i]);
			}
			PublicHolder.Instance.GlobalData.client.OperateSword(PublicHolder.Instance.GlobalData.myId,
			                                                     mWeaponOperation[0],
			                                                     mWeaponOperation[1],
			                                                     mWeaponOperation[2],
			                                                     mWeaponOperation[3],
			                                                     mWeaponOperation[4],
			                                                     mWeaponOperation[5],
			                                                     mWeaponOperation[6],
			                                                     mWeaponOperation[7],
			                                                     mWeaponOperation[8],
			                                                     0,
			                                                     0,
			                                                     true);
		} else {
			iLackMoneyHint = -1;
		}
	}

	/// <summary>
	/// OperateSword reply: clears the counters and resets bank, hammers, title and every sword
	/// level from row 0, then handles the result code.
	/// </summary>
	private void OnOperateSword(bool isSuccess, DataFormat.Table tab)
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_OperateSword_Event -= OnOperateSword;
		if (isSuccess && tab != null && tab.Value.Count > 0) {
			ClearWeaponOperation();
			int iRes = 0;
			// An unreadable result becomes -4, which falls through to the default branch.
			if (!int.TryParse(tab.Value[0][0], out iRes)) {
				iRes = -4;
			}
			CSGlobalData globalData = PublicHolder.Instance.GlobalData;
			// Column 2 is passed before column 1 to Bank.Reset; column 3 is hammers, 4 and 5 the
			// title and its state, and 6 onward one level per sword.
			globalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
			globalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][3]);
			UInt32 swordTitle = 0;
			if(!UInt32.TryParse(tab.Value[0][4], out swordTitle)) {
				swordTitle = 0;
			}
			Byte titleState = 0;
			if(!Byte.TryParse(tab.Value[0][5], out titleState)) {
				titleState = 0;
			}
			globalData.Title.CoverTitleSystem(swordTitle, titleState);
			for(int j = 0; j < globalData.SwordKind; j++) {
				int tmpInput = 0;
				// Unparsable sword columns leave that sword's local state unchanged.
				if(int.TryParse(tab.Value[0][j + 6], out tmpInput)) {
					globalData.SwordList[j].Reset((Byte)tmpInput);
				}
			}
			// Results -1 and -2 mean a title sword was unlocked without its title, so the default
			// sword is equipped again; -3 means coins or hammers fell short; each shows the server
			// state and drops the buy hint.
			switch (iRes) {
				case -1:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常：义雷剑需要称号【真·中忍】才能解锁，状态已回退，请重试！", 2.0f);
					PublicHolder.Instance.GlobalData.ninjaInUse.ChangeSword(SwordName.Default);
					CheckWeaponLockState(false);
					ShowWeapon((int)SwordName.YiLeiJian);
					iLackMoneyHint = -1;
					return;
				case -2:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常：梵尊剑需要称号【真·上忍】才能解锁，状态已回退，请重试！", 2.0f);
					PublicHolder.Instance.GlobalData.ninjaInUse.ChangeSword(SwordName.Default);
					CheckWeaponLockState(false);
					ShowWeapon((int)SwordName.FanZunJian);
					iLackMoneyHint = -1;
					return;
				case -3:
					CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常：忍币/铁锤不足，状态已回退，请重试！", 2.0f);
					CheckWeaponLockState(false);
					ShowWeapon((int) PublicHolder.Instance.GlobalData.ninjaInUse.SwordName);
					iLackMoneyHint = -1;
					return;
				default:
					// Otherwise an external caller's callback runs first; exceptions from it are
					// logged rather than raised.
					if (mIsShowBuyDialogByOthers) {
						if(mShowDialogAction != null) {
							try {
								mShowDialogAction();
							} catch(Exception ex) {
								Debug.Log("[OnOperateNinja]:" + ex.Message);
							}
						}
					} else if(iLackMoneyHint >= 0) {
						// With a pending shortfall the buy dialog opens; with none, a sync started
						// from the back button continues to closing without another heartbeat.
						ShowBuyMoneyDialog();
					} else {
						CheckIfSameWeaponOut(false);
					}
					break;
			}
		} else {
			iLackMoneyHint = -1;
		}
	}

	/// <summary>
	/// Opens the dialog matching iLackMoneyHint (coin dialog 0 or 1, or hammer material for the
	/// current sword), re-enables buttons and clears the hint.
	/// </summary>
	private void ShowBuyMoneyDialog()
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		switch (iLackMoneyHint) {
			case 0:
				CSBtnManager.singleBtnManager.ShowBuyCoin (0);
				break;
			case 1:
				CSBtnManager.singleBtnManager.ShowBuyCoin(1);
				break;
			case 2:
				CSBtnManager.singleBtnManager.ShowBuyMaterial ("Weapon", (int)PublicHolder.Instance.GlobalData.swordHandler.Name);
				break;
			default:
				break;
		}
		iLackMoneyHint = -1;
	}

	/// <summary>
	/// Detaches the network handlers this panel may still have registered, so callbacks after
	/// destruction do not reach it.
	/// </summary>
	void OnDestroy ()
	{
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickWeaBackToShop;
		PublicHolder.Instance.NetworkCallback.Callback_OperateSword_Event -= OnOperateSword;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnSyncWeaponInfoFromServer;
		PublicHolder.Instance.NetworkCallback.Callback_OperateSword_Event -= OnOperateSword;
	}
}
