using System;
using UnityEngine;
using System.Collections.Generic;
public class CSCharacterControl : MonoBehaviour
{
    //全局公用部分
    // Camera position on screen for character
    public Vector3 vPosOnCamera;
    public bool isShowingSelf;

    //宝箱版参数
    public GameObject[] ObjItems;
    // All items
    public List<GameObject> ListSelectItems;
    // Selected items
    public List<int> ListIntItems;
    // Indices of the shown items
    public Transform TrShowPos;
    // The enlarged position of the item 
    public int intShowDis;
    // The scope of enlargement 
    public int intYoffset;
    // The position of y 
    public Transform TrItemsContainer;
    // Point to the parent item 

    private Ray ray;
    /// <summary>
    /// Local position of the container when a drag began; stored on the press that hit the scroll
    /// area.
    /// </summary>
    public Vector3 preContainerPos;
    /// <summary>
    /// Screen x at the press. On release, the total drag distance is measured from this value
    /// against a 30 pixel threshold to decide whether to coast.
    /// </summary>
    public float preMousePos;
    /// <summary>
    /// Screen x on the previous drag frame; each frame's movement and the release speed are both
    /// measured against it.
    /// </summary>
    public float curMousePos;
    /// <summary>
    /// True only between a press that hit a collider tagged "scrollArea" and the next release, so
    /// drags that start elsewhere never move the carousel.
    /// </summary>
    private bool isTouchArea = false;
    /// <summary>
    /// Release velocity in screen pixels per second; its sign picks the coasting direction.
    /// </summary>
    public float speed;
    /// <summary>
    /// Current coasting speed in local units per second. It starts at half of |speed|, capped at
    /// 600, and is eased toward 0. Below 80, coasting ends and snapping begins.
    /// </summary>
    public float flStopDis;
    /// <summary>
    /// Coasting toward positive x; set on a release with speed &gt;= 0 and cleared by a new press,
    /// by the right bound, or when coasting slows.
    /// </summary>
    public bool isSpeedDown = false;
    /// <summary>
    /// Coasting toward negative x; cleared by a new press, by the left bound, or when coasting
    /// slows.
    /// </summary>
    public bool isSpeedUp = false;
    /// <summary>
    /// Lowest local x the container may reach; ShowSelf derives it from IRightValue and the item
    /// count.
    /// </summary>
    public int ILeftValue;
    // Left boundary position
    public int IRightValue;
    // Right boundary position
    public int IitemSpace;
    // The space between two items

    public bool isTreasureMove = false;
    /// <summary>
    /// Index into ListSelectItems of the item being snapped to TrShowPos, and later read as the
    /// chosen item.
    /// </summary>
    public int iListPos = 0;
    public int iPrePos = 0;
    /// <summary>
    /// Snap speed multiplier. Each frame the container moves distance * deltaTime * factor, so an
    /// item 100 units away at 60 frames per second with factor 4 moves about 6.7 units in that
    /// frame.
    /// </summary>
    public int factor = 4;
    /// <summary>
    /// Extra scale given to an item at the exact show point: 1 + 1.2 = 2.2. Items at 1 + half of
    /// this (1.6) or more count as centred in CheckCharacterPos and ClickChooseNinja.
    /// </summary>
    public float flEnlargeFactor = 1.2f;

    //新忍者一族选择界面参数----------------------------------------------------------------------

    //角色选择部分参数
    public PackedSprite PS_CharacterName; // Name of the role 
    /// <summary>
    /// Portrait that switches frames by ninja number in ShowCharacter.
    /// </summary>
    public CSReuseablePicture PS_Character;// Ninja ID 
    /// <summary>
    /// Marker that is active only while the displayed ninja is the one in use.
    /// </summary>
    public Transform TrCharSelected;
    // Current ninja UI 
    public Transform TrNewLogo;
    /// <summary>
    /// Prefab that ShowUpgradeNinjaEffect instantiates after a successful upgrade.
    /// </summary>
    public UnityEngine.Object ObjUpEffect_Ninja;

    /// <summary>
    /// Indexed by ninja number; CheckNinjaLockState scales an entry to one for a locked ninja and
    /// to zero otherwise. It needs at least NinjaKind entries.
    /// </summary>
    public Transform[] TrCharLockLogo;
    // Show if the ninja is lock 
    public Transform[] TrCharUseLogo;
    // Show if the ninja is in use 
    public CSReuseablePicture[] PSWepInMuNinja;
    public PackedSprite[] PSNinjaHead;
    /// <summary>
    /// Receives StrChinese_CharDes[pos] each time ShowCharacter runs.
    /// </summary>
    public SpriteText STCharDes;
    // Role description 
    public SpriteText STCharSkill;
    // Role skill description 
    public CCNumericSprite STCharLvOut;
    // Role LV 
    public PackedSprite PSCharState;
    // UI: To buy state or has been In Use 
    public Transform TrCharUpgrade;
    // Upgrade Sign 
    public Transform TrCharNextLv;
    // Next level UI Display 
    public Transform TrCharBuyBtn;
    /// <summary>
    /// Shown for unlocked ninjas and after a successful unlock; hidden while the displayed ninja is
    /// locked.
    /// </summary>
    public Transform TrCharBought;
    /// <summary>
    /// Set to StrChinese[0] for the ninja in use and to StrChinese[1] for an unlocked ninja that is
    /// not in use.
    /// </summary>
    public SpriteText STCharIsSelected;
    // Role purchase UI: Choose or buy UI 
    public Transform TrCharByMoney;
    // To buy UI 
    public PackedSprite PSCharMoneyLogo;
    // To buy UI: Coins and Jade 
    public CCNumericSprite STCharCost;
    // To buy UI: Price 
    public Transform TrCharByPiece;
    // To buy UI: To buy with debris 
    //角色升级参数
    public SpriteText STNinjaNextLvDes;
    // Next level description 
    public SpriteText STNinjaNextLvHint;
    // Max level status
    public SpriteText STNinjaNextSkillTime;
    /// <summary>
    /// Four texts. Entries 0 and 1 get the level score and coin bonus as "+N"; entries 2 and 3 get
    /// the same values with "%". At max level, entries 0 and 1 are rewritten with "%".
    /// </summary>
    public SpriteText[] STNinjaUpgrade;
    // Skill value 
    public SpriteText[] STNinjaUpgrade_Next;
    /// <summary>
    /// One text per SkillName index. Entry 4 ends in "%" and all others end in "s".
    /// </summary>
    public SpriteText[] STSkillTime; // Show skill time 
    /// <summary>
    /// Each entry carries a CSSkillProgress component that is given the skill's time percent,
    /// clamped to 0..1.
    /// </summary>
    public Transform[] TrSkillProgress;
    // Skill progress bar 
    public SpriteText STMaxLv;
    /// <summary>
    /// Frame 1 at max level and frame 0 otherwise.
    /// </summary>
    public PackedSprite PSNinjaLvState;
    /// <summary>
    /// Hidden at max level and shown otherwise, together with the upgrade button.
    /// </summary>
    public Transform TrNinjaMaxHide;
    public Transform TrNinjaUpBtn;
    GameObject TrNinjaUpgardeSuccess;
    /// <summary>
    /// Cost panel used when the next level needs no jade; TrCoinJade is used instead when it does.
    /// </summary>
    public Transform TrOnlyCoin;
    public CCNumericSprite STNinjaLvCost;
    // For Ninja Upgrade cost
    public Transform TrCoinJade;
    /// <summary>
    /// Coin part of a next-level cost that also needs jade.
    /// </summary>
    public CCNumericSprite STNinjaUpCoin;
    // For Ninja Upgrade costCoin 
    public CCNumericSprite STNinjaUpJade;
    // For Ninja Upgrade costJade 
    public SpriteText STMaxLevel;
    // For the character level  UI 

    public Transform[] TrNinjaStars;
    /// <summary>
    /// Its renderer is off when the ninja's StrChinese_CharSkill entry is empty.
    /// </summary>
    public Transform STSpecialSkill; // For the skill description
    /// <summary>
    /// Scaled to zero while the displayed ninja is locked, and back to one once it is unlocked or
    /// selected.
    /// </summary>
    public Transform TrNinjaProperty; // For all the ninja property description




    /// <summary>
    /// Ninja Operation Type
    /// 0~9代表忍者
    /// </summary>
    private byte[] mNinjaOperation;

    public GameObject ObjQuickLooking;
    private GameObject theQuickLoading;


    /// <summary>
    /// Gets a fixed prompt when mySnType is 0, in the two branches that show the alternative unlock
    /// panel.
    /// </summary>
    public SpriteText STUnlockArchimedes;

    /// <summary>
    /// Ninja in use when the screen opened. On close, a difference from the current ninja in use
    /// sends SelectNinja to the server; no difference closes directly.
    /// </summary>
    private byte preCharacter;
    /// <summary>
    /// Live upgrade effect instance; it is destroyed before a new one is created and again in
    /// CloseAndExit.
    /// </summary>
    private GameObject upEffect;



    #region 我的按钮UI方法--------------------------------

    /// <summary>
    /// 选择忍者
    /// </summary>
    void ClickCharacter1()
    {
        // Maps ninja number 0 to its carousel index. FindTreasurePos falls back to 0 when the
        // number is not listed, and the snap step in Update then brings that item to the show
        // point.
        TreasureToShowPos(FindTreasurePos(0));
    }
    void ClickCharacter2()
    {
        TreasureToShowPos(FindTreasurePos(1));
    }
    void ClickCharacter3()
    {
        TreasureToShowPos(FindTreasurePos(2));
    }
    void ClickCharacter4()
    {
        TreasureToShowPos(FindTreasurePos(3));
    }
    void ClickCharacter5()
    {
        TreasureToShowPos(FindTreasurePos(4));
    }
    void ClickCharacter6()
    {
        TreasureToShowPos(FindTreasurePos(5));
    }
    void ClickCharacter7()
    {
        TreasureToShowPos(FindTreasurePos(6));
    }

    /// <summary>
    /// Buys the coins and jade.
    /// </summary>
    void ClickShowCoins()
    {
        CSBtnManager.singleBtnManager.ClickShowCoins();
    }
    void ClickShowJade()
    {
        CSBtnManager.singleBtnManager.ClickShowJade();
    }
    #endregion


    private void Start()
    {
        // Ten byte counters, one per ninja number 0..9, matching the ten counts OperateNinja2
        // sends; AddNinjaOperation indexes this by ninja number.
        mNinjaOperation = new byte[10];
        // -1 means no buy-money prompt is pending; 0 and 1 are set when jade or coins ran short.
        iLackMoneyHint = -1;
    }

    private void Update()
    {
        // Per-frame work runs only on the CHARACTER game state while the screen is shown, in this
        // order: press, drag, release, coast right, coast left, snap.
        if (PublicHolder.Instance.GlobalData.theGameState == eumGameState.CHARACTER)
        {
            if (isShowingSelf)
            {
                #region 拖动选中物体-----
                // A press starts a drag only if a ray from the main camera through the pointer
                // hits a collider tagged "scrollArea".
                if (Input.GetMouseButtonDown(0))
                {
                    ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
                    {
                        if (hit.collider.tag == "scrollArea")
                        {
                            // Cancels a delayed CheckCharacterPos left from an earlier release, so
                            // it cannot pick and show an item while the user is dragging again.
                            this.CancelInvoke("CheckCharacterPos");
                            this.CancelInvoke("CheckWeaponPos");

                            isSpeedUp = false;
                            isSpeedDown = false;
                            isTreasureMove = false;

                            preContainerPos = TrItemsContainer.transform.localPosition;
                            preMousePos = Input.mousePosition.x;
                            curMousePos = Input.mousePosition.x;
                            isTouchArea = true;
                        }
                    }
                }
                // While held, the container follows 0.4 of the finger's movement. For example, a
                // 50 pixel move right shifts it +20 local units, and the result is then clamped to
                // [ILeftValue, IRightValue].
                if (Input.GetMouseButton(0))
                {
                    isSpeedUp = false;
                    isSpeedDown = false;
                    if (isTouchArea)
                    {
                        // Updates item looks from the container position before this frame's move,
                        // so the looks lag the position by one frame.
                        CheckListPos();
                        float fEnlarge = (Input.mousePosition.x - curMousePos) * 0.4f;
                        curMousePos = Input.mousePosition.x;
                        TrItemsContainer.transform.localPosition += new Vector3(fEnlarge, 0, 0);

                        if (TrItemsContainer.localPosition.x > IRightValue)
                        {
                            TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
                        }
                        if (TrItemsContainer.localPosition.x < ILeftValue)
                        {
                            TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
                        }

                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // iPrePos keeps the target index as it was at release; this happens on any
                    // release, even one that did not start a drag.
                    iPrePos = iListPos;
                    if (isTouchArea)
                    {
                        // Uses only the last frame's movement. For example, 10 pixels in 0.02 s
                        // gives 500 pixels per second.
                        speed = (Input.mousePosition.x - curMousePos) / Time.deltaTime;
                        isSpeedUp = false;
                        isSpeedDown = false;

                        // Releases within 30 pixels of the press point set neither coasting flag,
                        // so the container goes straight to the delayed CheckCharacterPos
                        // selection.
                        if (Mathf.Abs(Input.mousePosition.x - preMousePos) > 30)
                        {
                            // left
                            if (speed >= 0)
                            {
                                isSpeedDown = true;

                            }
                            else
                            {
                                isSpeedUp = true;
                                // right
                            }
                        }
                        // A release speed of 500 gives 250 units per second of coasting; any flick
                        // above 1200 pixels per second hits the cap of 600.
                        flStopDis = Mathf.Abs(speed) * 0.5f;
                        if (flStopDis > 600)
                        {
                            flStopDis = 600;
                        }

                        isTouchArea = false;
                        // CheckCharacterPos keeps re-invoking itself every 0.1 s until coasting
                        // and snapping have both finished, and only then picks the item.
                        Invoke("CheckCharacterPos", 0.1f);

                    }
                }
                if (isSpeedDown)
                {
                    CheckListPos();
                    // iTween.FloatUpdate eases the speed toward 0 at rate 3. While it stays above
                    // 80, the container advances by that speed times deltaTime.
                    flStopDis = iTween.FloatUpdate(flStopDis, 0, 3);
                    if (flStopDis > 80)
                    {
                        TrItemsContainer.localPosition += new Vector3(flStopDis * Time.deltaTime, 0, 0);
                    }
                    else
                    {
                        // Once slowed, the lowest-index item still enlarged (scale above 1, so
                        // within intShowDis of the show point) becomes the snap target. If no item
                        // qualifies, the previous target remains.
                        for (int i = 0; i < ListSelectItems.Count; i++)
                        {
                            if (ListSelectItems[i].transform.localScale.x > 1)
                            {
                                iListPos = i;
                                isTreasureMove = true;
                                break;
                            }
                        }
                        isSpeedDown = false;
                    }
                }
                if (isSpeedUp)
                {
                    CheckListPos();
                    flStopDis = iTween.FloatUpdate(flStopDis, 0, 3);
                    if (flStopDis > 80)
                    {
                        TrItemsContainer.localPosition -= new Vector3(flStopDis * Time.deltaTime, 0, 0);
                    }
                    else
                    {
                        // Mirrors the rightward case, but scans from the last index downward.
                        for (int i = ListSelectItems.Count - 1; i > 0; i--)
                        {
                            if (ListSelectItems[i].transform.localScale.x > 1)
                            {
                                iListPos = i;
                                isTreasureMove = true;
                                break;
                            }
                        }
                        isSpeedUp = false;
                    }
                }

                // The snap moves the container until the target's world x is within 5 units of
                // TrShowPos. The step is proportional to the full 3D distance, so it slows as the
                // item nears.
                if (isTreasureMove)
                {
                    if (ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x > 5)
                    {
                        TrItemsContainer.localPosition -= new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude * Time.deltaTime * factor, 0, 0);
                    }
                    else if (ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x < -5)
                    {
                        TrItemsContainer.localPosition += new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude * Time.deltaTime * factor, 0, 0);

                    }
                    else
                    {
                        isTreasureMove = false;
                    }

                    CheckListPos();
                }


                #endregion
            }
        }
    }
    /// <summary>
    /// Gives every item its distance-based look while the container is inside its bounds, then
    /// clamps the container. Passing a bound also stops coasting in that direction.
    /// </summary>
    void CheckListPos()
    {
        if (TrItemsContainer.localPosition.x <= IRightValue)
        {
            {
                if (TrItemsContainer.localPosition.x >= ILeftValue)
                {
                    for (int i = 0; i < ListSelectItems.Count; i++)
                    {
                        // Items farther than intShowDis along world x get the plain look: scale 1,
                        // no rotation, and local y of -10.
                        if (Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
                        {
                            ListSelectItems[i].transform.localScale = Vector3.one;
                            ListSelectItems[i].transform.localEulerAngles = Vector3.zero;
                            ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, -10, ListSelectItems[i].transform.localPosition.z);
                        }
                        else
                        {
                            // Closeness t = (intShowDis - d) / intShowDis, which is 1 at the show
                            // point and 0 at the edge; Mathf.Abs returns a float, so the division
                            // is not integer division. Scale is 1 + t * flEnlargeFactor, tilt is t
                            // * 30 degrees about z, and y is t * intYoffset - 10. For example,
                            // with intShowDis 100 and d 25, t is 0.75, scale is 1.9 and tilt is
                            // 22.5.
                            ListSelectItems[i].transform.localScale = Vector3.one * (1 + (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / intShowDis * flEnlargeFactor);
                            ListSelectItems[i].transform.localEulerAngles = new Vector3(0, 0, (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / intShowDis * 30);
                            ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / intShowDis * intYoffset - 10, ListSelectItems[i].transform.localPosition.z);
                        }
                    }
                }
            }
        }
        if (TrItemsContainer.localPosition.x > IRightValue)
        {
            // Passing the right bound ends rightward coasting, so Update moves on to snapping
            // instead of pushing against the clamp.
            isSpeedDown = false;
            TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
        }
        if (TrItemsContainer.localPosition.x < ILeftValue)
        {
            isSpeedUp = false;
            TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
        }
    }
    void CheckCharacterPos()
    {
        // Waits while any motion flag is set and polls again every 0.1 s, so the item is picked
        // only after the carousel has come to rest.
        if (isTreasureMove || isSpeedUp || isSpeedDown)
        {
            Invoke("CheckCharacterPos", 0.1f);
            return;
        }

        bool isFind = false;
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            // The first item scaled to at least 1 + flEnlargeFactor / 2 (1.6 with the default) is
            // taken, which means it lies within half of intShowDis of the show point.
            if (ListSelectItems[i].transform.localScale.x >= 1 + flEnlargeFactor * 0.5f)
            {
                isFind = true;
                iListPos = i;
                isTreasureMove = true;
                break;
            }
        }
        if (!isFind)
        {
            // If no item is close enough, a container right of the midpoint of its bounds snaps to
            // index 0, and one left of it snaps to the last index.
            if (TrItemsContainer.localPosition.x > (ILeftValue + IRightValue) * 0.5f)
            {
                iListPos = 0;
            }
            else
            {
                iListPos = ListSelectItems.Count - 1;
            }
            isTreasureMove = true;
        }

        // The carousel index is converted to a ninja number through ListIntItems before the detail
        // panel is shown.
        ShowCharacter(ListIntItems[iListPos]);
    }

    /// <summary>
    /// Checks the and refresh if the Ninja is locked.
    /// </summary>
    /// <param name="iNinja">I ninja.</param>
    void CheckNinjaUnlockState(int iNinja)
    {
        // Loads the ninja into the shared ninjaHandler. An item with HavePiece above 0 is shown
        // and appended to ListIntItems; otherwise it is scaled to zero and not listed.
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)iNinja);

        if (PublicHolder.Instance.GlobalData.ninjaHandler.HavePiece > 0)
        {
            ObjItems[iNinja].transform.localScale = Vector3.one;
            this.ListIntItems.Add(iNinja);
        }
        else
        {
            ObjItems[iNinja].transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Linear search from carousel index to ninja number. For example, with {0..6}, value 3 returns
    /// 3; a value that is not listed returns 0, not an error.
    /// </summary>
    int FindTreasurePos(int iValue)
    {
        for (int i = 0; i < ListIntItems.Count; i++)
        {
            if (ListIntItems[i] == iValue)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Opens the screen. It rebuilds the carousel, refreshes the logos, shows the ninja in use,
    /// lays out and styles the items, and attaches the screen to the camera.
    /// </summary>
    public void ShowSelf()
    {
        isShowingSelf = true;
        ListSelectItems.Clear();
        ListIntItems.Clear();
        // Lists the seven ninja numbers in order, so the carousel index equals the ninja number
        // and ObjItems needs at least seven entries.
        ListIntItems = new List<int>() { 0, 1, 2, 3, 4, 5, 6 };

        for (int i = 0; i < ListIntItems.Count; i++)
        {
            ListSelectItems.Add(ObjItems[ListIntItems[i]]);
        }

        // Each item gets 70 units of scroll range. With IRightValue 0 and seven items, ILeftValue
        // is -490.
        ILeftValue = IRightValue - 70 * ListIntItems.Count;

        // Makes the ninja in use the first snap target; isTreasureMove below starts the snap.
        iListPos = FindTreasurePos((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);

        // CheckNinjaLockState loops over every ninja and leaves the handler on the last one, so
        // the next two lines reload the handler with the ninja in use.
        CheckNinjaLockState(true);//刷新忍者锁定状态
        PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        preCharacter = (byte)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
        // The handler already holds this ninja, so without isRequireChange true ShowCharacter
        // would return at its same-ninja check and leave the panel unfilled.
        ShowCharacter((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true);
        isTreasureMove = true;


        // The new-character logo is attached to item 6 at a fixed offset; ShowCharacter later
        // shrinks it and clears the flag.
        if (PublicHolder.Instance.GlobalData.isNewCharacter)
        {
            TrNewLogo.transform.parent = ObjItems[6].transform;
            TrNewLogo.transform.localScale = Vector3.one;
            TrNewLogo.localPosition = new Vector3(15, 18, -1);
        }

        // Items are laid out from local x 0, IitemSpace apart, before their looks are computed
        // from the resulting world positions.
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            ListSelectItems[i].transform.localScale = Vector3.one;
            ListSelectItems[i].transform.localPosition = new Vector3(0 + i * IitemSpace, 0f, 0f);
        }

        // The starting look uses the same closeness t as CheckListPos, but without
        // flEnlargeFactor, tilt or the -10 offset, so an item at the show point starts at scale 2
        // and y equal to intYoffset.
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            if (Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
            {
                ListSelectItems[i].transform.localScale = Vector3.one;
                ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, 0, ListSelectItems[i].transform.localPosition.z);
            }
            else
            {
                ListSelectItems[i].transform.localScale = Vector3.one * (1 + (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / intShowDis);
                ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, (intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / intShowDis * intYoffset, ListSelectItems[i].transform.localPosition.z);
            }
        }

        // Parents the screen under the main camera at vPosOnCamera, so it stays fixed on screen.
        this.transform.parent = Camera.mainCamera.transform;
        this.transform.localPosition = vPosOnCamera;
    }

    void TreasureToShowPos(int pos)
    {
        // Only sets the target and the flag; Update's snap step moves the container over the
        // following frames.
        this.isTreasureMove = true;
        this.iListPos = pos;
    }

    void ClickChooseNinja()
    {
        // Defers the choice in 0.1 s steps until all carousel motion has stopped.
        if (isTreasureMove || isSpeedUp || isSpeedDown)
        {
            this.Invoke("ClickChooseNinja", 0.1f);
            return;
        }
        // Picks the centred item by the same 1.6 scale test as CheckCharacterPos; if none passes,
        // the last iListPos is used.
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            if (ListSelectItems[i].transform.localScale.x >= 1 + flEnlargeFactor * 0.5f)
            {
                iListPos = i;
                break;
            }
        }
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)ListIntItems[iListPos]);
        if (PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked)
        {
            // A piece-unlocked ninja that is still locked only shows a "have/cost" hint, for
            // example "3/10", and is not changed. Coin, jade and other unlock types go to
            // ChangeCharacter, which attempts the unlock.
            if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByPiece)
            {
                int tempIndex = 0;
                string strHint = PublicHolder.Instance.GlobalData.ninjaHandler.HavePiece + "/" + PublicHolder.Instance.GlobalData.ninjaHandler.UnlockCost;
                CSBtnManager.singleBtnManager.ShowNotEnoughLv(strHint, true, tempIndex, false);
            }
            else
            {
                ChangeCharacter();
            }
            return;
        }

        ChangeCharacter();
    }

    /// <summary>
    /// Display names indexed by ninja number; ClickUpgradeNinja uses them in its success message.
    /// </summary>
    private readonly string[] StrCharacterName = new string[]
    {
        "小黑",//0
        "阿鸡米德",//1
		"铁甲",//2
		"小师妹",//3
		"悟空",//4
		"死鬼",//5
		"白发 "//6
    };

    /// <summary>
    /// Description per ninja number, written to STCharDes by ShowCharacter.
    /// </summary>
    private readonly string[] StrChinese_CharDes =
    {
        "忍者村落年轻的新忍，特征是红围巾。",
        "    从异世界掉落到小黑家的鸡圈里，正在寻找回到自己世界的方法。",
        "小黑的哥哥，目前已经是忍者村落的精英上忍。",
        "    玉狐一族的少女，为了某种目的在忍者学校学习忍术，身手非常轻盈。",
        "    因为贪吃路边的桃子，在取经路上跟师父走散的猴子。",
        "    传说中的地狱忍者，死亡并没有阻挡他追求最强忍术的道路。",
        "    忍者部落年轻的首领，被誉为百年不遇的天才。"
    };

    /// <summary>
    /// Skill text per ninja number. An empty entry hides STSpecialSkill and leaves STCharSkill
    /// blank.
    /// </summary>
    private readonly string[] StrChinese_CharSkill =
    {
        string.Empty,
        string.Empty,
		"[受到伤害可以获得大量能量束]",
		"[三段跳跃]",
		"[可召唤筋斗云飞行]",
		"[火系技能变成消灭一切的鬼火且得分翻倍][出场附带鬼火]",
		"[三段跳跃][神罗觉醒：释放忍术时获得2倍分数加成]"
    };

    /// <summary>
    /// Index 0 labels the ninja in use and 1 an unlocked ninja that can be selected. Indices 2..7
    /// are the next-level descriptions chosen by level % 6, 8 is the next-level hint and 9 is the
    /// max-level hint.
    /// </summary>
    private readonly string[] StrChinese =
    {
        "己选择",//0
		"选择",//1
		"风之力",//2
		"火之力",//3
		"雷之力",//4
		"磁之力",//5
		"收集能量",//6
		"逃脱速度",//7
		"下个等级",//8
		"最高等级"//9
    };

    /// <summary>
    /// Fills the detail panel for ninja number pos. It loads pos into ninjaHandler and reads
    /// everything else from it.
    /// </summary>
    public void ShowCharacter(int pos, bool isRequireChange = false)
    {
        // Skipped when the handler already holds pos, unless isRequireChange forces a refresh.
        if (((int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == pos) && !isRequireChange)
        {
            return;
        }

        PS_CharacterName.DoAnim(pos);
        PS_Character.DoAnim(pos);
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)pos);

        if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.Baifa)
        {
            CSNinja.singleNinja.CheckBaifaOnMenu();
            CSNinja.singleNinja.ChangeNinjaOutLook(pos, false, true);
        }
        else
        {
            CSNinja.singleNinja.BandageDisappearOnMenu();
            CSNinja.singleNinja.ChangeNinjaOutLook(pos, false, false);
        }

        CSBtnManager.singleBtnManager.PlayMenuCharacterAnim();

        if (string.IsNullOrEmpty(StrChinese_CharSkill[pos]))
        {
            STSpecialSkill.renderer.enabled = false;
        }
        else
        {
            STSpecialSkill.renderer.enabled = true;
        }

        // The first time this ninja is shown while the new-character flag is set, the logo
        // shrinks, the flag is cleared and saved to PlayerPrefs as "1", and the menu's own new
        // logo is hidden, so it does not reappear.
        if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.Baifa && PublicHolder.Instance.GlobalData.isNewCharacter)
        {
            iTween.ScaleTo(
                TrNewLogo.gameObject,
                iTween.Hash(
                "scale", Vector3.zero,
                "time", 0.5f,
                "easetype", iTween.EaseType.spring));

            PublicHolder.Instance.GlobalData.isNewCharacter = false;
            PlayerPrefs.SetString("isNewCharacter", "1");
            CSBtnManager.singleBtnManager.TrMenuNewLogo[0].localScale = Vector3.zero;
        }

        STCharDes.Text = StrChinese_CharDes[pos];

        if (pos == 0)
        {
            STCharSkill.Text = string.Empty;
        }
        else
        {
            STCharSkill.Text = StrChinese_CharSkill[pos];
        }
        // The first NinjaStar star transforms are activated. For example, 3 stars with 5
        // transforms activates entries 0..2.
        int tempStarCount = PublicHolder.Instance.GlobalData.ninjaHandler.NinjaStar;

        for (int i = 0; i < TrNinjaStars.Length; i++)
        {
            TrNinjaStars[i].gameObject.SetActive(i < tempStarCount);
        }


        if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.monkey)
        {
            CSNinja.singleNinja.ShowCloud();
        }
        else
        {
            CSNinja.singleNinja.HideCloud();
        }

        // Locked ninja: hides the stats, upgrade, next-level and bought panels and shows the buy
        // button. The unlock type then picks between a price panel and the alternative unlock
        // panel.
        if (PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked)
        {
            TrNinjaProperty.localScale = Vector3.zero;

            TrCharUpgrade.localScale = Vector3.zero;
            TrCharNextLv.localScale = Vector3.zero;
            TrCharBought.localScale = Vector3.zero;
            TrCharSelected.gameObject.SetActive(false);
            TrCharBuyBtn.localScale = Vector3.one;

            if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByCoin || PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByJade)
            {
                bool isArchimedes = false;
                // For AJMD, on one publish channel and when IsNeedToChangeYixin is true, the
                // alternative unlock panel replaces the coin or jade price.
                if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.AJMD && PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin)
                {
                    if (PublicHolder.Instance.GlobalData.IsNeedToChangeYixin())
                    {
                        isArchimedes = true;
                    }
                }
                if (isArchimedes)
                {
                    PSCharState.DoAnim(0);
                    TrCharByMoney.localScale = Vector3.zero;
                    TrCharByPiece.localScale = Vector3.one;

                    if (PublicHolder.Instance.GlobalData.mySnType == 0)
                    {
                        STUnlockArchimedes.Text = "绑定易信解锁";
                    }
                    TrCharBuyBtn.renderer.enabled = false;
                }
                else
                {
                    PSCharState.DoAnim(1);
                    TrCharByMoney.localScale = Vector3.one;
                    TrCharByPiece.localScale = Vector3.zero;
                    TrCharBuyBtn.renderer.enabled = true;
                    // Money logo frame 0 marks a coin price and frame 1 a jade price; the cost
                    // text comes from UnlockCost.
                    if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByCoin)
                    {
                        PSCharMoneyLogo.DoAnim(0);
                    }
                    else if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByJade)
                    {
                        PSCharMoneyLogo.DoAnim(1);
                    }
                    STCharCost.Text = PublicHolder.Instance.GlobalData.ninjaHandler.UnlockCost.ToString();
                }
            }
            else if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByOther)
            {
                PSCharState.DoAnim(0);
                TrCharByMoney.localScale = Vector3.zero;
                TrCharByPiece.localScale = Vector3.one;

                if (PublicHolder.Instance.GlobalData.mySnType == 0)
                {
                    STUnlockArchimedes.Text = "绑定易信解锁";
                }
                TrCharBuyBtn.renderer.enabled = false;
            }
        }
        else
        {
            TrNinjaProperty.localScale = new Vector3(1, 1, 1);
            this.TrCharBought.localScale = Vector3.one;
            this.TrCharByMoney.localScale = Vector3.zero;
            this.TrCharByPiece.localScale = Vector3.zero;

            if ((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == pos)
            {
                this.TrCharSelected.gameObject.SetActive(true);
                this.TrCharUpgrade.localScale = Vector3.one;
                this.TrCharNextLv.localScale = Vector3.one;
                this.TrCharNextLv.localScale = Vector3.one;
                this.TrCharBuyBtn.localScale = Vector3.zero;
                this.TrCharUpgrade.localScale = Vector3.one;
                STCharIsSelected.Text = StrChinese[0];
                PSCharState.DoAnim(0);
                CSAudioControl.singleAudio.PlayAU_Selected();
            }
            else
            {
                this.TrCharSelected.gameObject.SetActive(false);
                this.TrCharUpgrade.localScale = Vector3.zero;
                this.TrCharNextLv.localScale = Vector3.zero;
                this.TrCharNextLv.localScale = Vector3.zero;
                TrCharBuyBtn.localScale = Vector3.one;
                this.TrCharBuyBtn.renderer.enabled = true;
                this.TrCharUpgrade.localScale = Vector3.zero;
                this.STCharIsSelected.Text = this.StrChinese[1];
                this.PSCharState.DoAnim(1);
            }
        }

        // Weapon frame and trail texture follow the handler's ninja; UpdateNinjaLvView sets them
        // again for the same ninja.
        CSNinja.singleNinja.PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);

        CSNinja.singleNinja.theSelectedTrailRender.renderer.material.mainTexture
            = CSNinja.singleNinja.picTrailRender[(int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName];

        UpdateNinjaLvView(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
    }


    /// <summary>
    /// Result of the channel account login started from ChangeCharacter. Success continues to the
    /// unlock request; failure shows a retry message.
    /// </summary>
    public void OnYixinAuthBack(bool isSuccess)
    {
        print(" on yixin auth back " + isSuccess);
        if (isSuccess)
        {
            UnlockArchimedes();
        }
        else
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord("登陆或注册失败，请重试！", 3.0f);
        }
    }



    /// <summary>
    /// 解锁阿鸡米德
    /// </summary>
    void UnlockArchimedes()
    {
        print(" UnlockArchimedes");
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing before adding keeps a single subscription when this runs more than once,
            // because delegates with the same target and method compare equal.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnUnlockArchimedes);
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnUnlockArchimedes);

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            // When the connection is already up, the continuation runs at once, just as the status
            // event would run it after a reconnect.
            OnUnlockArchimedes(true);
        }
    }

    void OnUnlockArchimedes(bool isSuccess)
    {
        print("OnUnlockArchimedes" + isSuccess);
        // Unsubscribes first, so later connection changes do not start another unlock request.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnUnlockArchimedes);

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            // The wait circle is hidden and then shown again, and it stays up until
            // OnUnlockArchimedesBack answers; a failed connection leaves only the hide.
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_UnlockArchimedes_Event -= OnUnlockArchimedesBack;
            PublicHolder.Instance.NetworkCallback.Callback_UnlockArchimedes_Event += OnUnlockArchimedesBack;
            PublicHolder.Instance.GlobalData.client.UnlockArchimedes(PublicHolder.Instance.GlobalData.myId, PublicHolder.Instance.GlobalData.mySnType, "0", true);
        }
    }
    private void OnUnlockArchimedesBack(bool isSuccess, DataFormat.Table tab)
    {
        // Removes itself, so each request gets exactly one handling.
        PublicHolder.Instance.NetworkCallback.Callback_UnlockArchimedes_Event -= OnUnlockArchimedesBack;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        print(" on unlock archimedes back " + tab);
        if (isSuccess && tab != null)
        {
            print("OnUnlockArchimedesBack" + tab.Value[0][0]);
            int serverResult = 0;
            // The first cell of the first row is the result code; an unparsable value is handled
            // as -2.
            if (!int.TryParse(tab.Value[0][0], out serverResult))
            {
                serverResult = -2;
            }
            switch (serverResult)
            {
                case 0://解锁成功
                    // NinjaList index 1 is AJMD, matching the name tables. The handler is reloaded
                    // so that ChangeCharacter reads the new unlocked state and selects it.
                    PublicHolder.Instance.GlobalData.NinjaList[1].Unlock();
                    PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(NinjaName.AJMD);
                    ChangeCharacter();
                    break;
                case -1://已经解锁
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("阿鸡米德已经解锁！", 3.0f);
                    break;
                case -2://密码不合法
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("系统账号信息异常！", 3.0f);
                    break;
                default:
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("信息异常,解锁失败！", 3.0f);
                    break;
            }
        }
    }



    //用户在顶部菜单改变了角色
    public void ChangeCharacter()
    {
        // Ignored while buttons are disabled, which DisableBtn does during network steps.
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        if (PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked)//如果已经在列表里解过锁的用户点击了解锁的忍者
        {
            // AJMD on that channel, when IsNeedToChangeYixin is true, starts the account login
            // instead; its callback OnYixinAuthBack leads to the server unlock.
            if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.AJMD)
            {

                if (PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin && PublicHolder.Instance.GlobalData.IsNeedToChangeYixin())
                {
                    CSNinja.singleNinja.OnGuestToYixinLogin();
                    return;
                }
            }
            // UnlockNinja tries the local unlock. On success the action is counted for the next
            // server sync, the ninja becomes the one in use, and the next-level panel springs from
            // y scale 0 to 1.
            if (PublicHolder.Instance.GlobalData.ninjaHandler.UnlockNinja())
            {
                AddNinjaOperation((int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
                //解锁成功
                this.TrCharBuyBtn.localScale = Vector3.zero;
                PublicHolder.Instance.GlobalData.ninjaInUse.ChangeNinja(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
                this.TrCharUpgrade.localScale = Vector3.one;
                this.TrCharNextLv.localScale = new Vector3(1, 0, 1);
                iTween.ScaleTo(
                    this.TrCharNextLv.gameObject,
                    iTween.Hash(
                    "scale", Vector3.one,
                    "time", 0.5f,
                    "easetype", iTween.EaseType.spring));
                this.TrCharBought.localScale = Vector3.one;
                this.TrCharByMoney.localScale = Vector3.zero;
                this.PSCharState.DoAnim(0);
                this.TrCharSelected.gameObject.SetActive(true);
                this.TrCharSelected.animation.Play();
                TrNinjaProperty.localScale = new Vector3(1, 1, 1);
            }
            else//解锁失败
            {
                // On failure, hint 0 records a jade shortfall and hint 1 a coin shortfall.
                // SyncNinjaInfo then either syncs pending counts first or goes straight to the buy
                // dialog; other unlock types just return.
                if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByJade)
                {
                    iLackMoneyHint = 0;
                    SyncNinjaInfo();
                }
                else if (PublicHolder.Instance.GlobalData.ninjaHandler.TypeOfUnlock == UnlockType.ByCoin)
                {
                    iLackMoneyHint = 1;
                    SyncNinjaInfo();
                }
                return;
            }
        }
        else
        {
            //没锁            
            PublicHolder.Instance.GlobalData.ninjaInUse.ChangeNinja(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName);
            // Already unlocked: it becomes the ninja in use and is also stored on CSNinja as
            // iPreContinueNinja.
            CSNinja.singleNinja.iPreContinueNinja = (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
            this.TrCharUpgrade.localScale = Vector3.one;
            TrCharBuyBtn.localScale = Vector3.zero;
            this.TrCharNextLv.localScale = new Vector3(1, 0, 1);
            // Only the y scale is animated here, from 0 back to 1.
            iTween.ScaleTo(
                this.TrCharNextLv.gameObject,
                iTween.Hash(
                "y", 1,
                "time", 0.3f,
                "easetype", iTween.EaseType.spring));

            STCharIsSelected.Text = StrChinese[0];
            PSCharState.DoAnim(0);
            this.TrCharSelected.gameObject.SetActive(true);
            this.TrCharSelected.animation.Play();
        }
        // Reached only by a successful unlock or a direct selection; failures have already
        // returned.
        CSAudioControl.singleAudio.PlayAU_Selected();
        ShowSelectedNinja();
    }


    /// <summary>
    /// Refreshes the logos, level stats, name frame and look from ninjaInUse rather than from the
    /// displayed item.
    /// </summary>
    private void ShowSelectedNinja()
    {
        CheckNinjaLockState(false);
        UpdateNinjaLvView(
            PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        PS_CharacterName.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
        CSNinja.singleNinja.ChangeNinjaOutLook(
            (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, false);
    }

    /// <summary>
    /// For each ninja number 0..NinjaKind-1, the ninja is loaded into the handler, its weapon frame
    /// is set, and its lock or in-use logo is toggled. The handler is left on the last ninja.
    /// </summary>
    public void CheckNinjaLockState(bool isDoAnim = false)
    {
        for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
        {
            PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)i);
            PSWepInMuNinja[i].DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);
            if (PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked)
            {
                if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName == NinjaName.AJMD)
                {
                    // AJMD with mySnType 1 or 2 is unlocked locally here through UnlockNinja.
                    if (PublicHolder.Instance.GlobalData.mySnType == 1 || PublicHolder.Instance.GlobalData.mySnType == 2)
                    {
                        PublicHolder.Instance.GlobalData.ninjaHandler.UnlockNinja();//本来应该这个忍者是解锁的
                    }
                }
                TrCharLockLogo[i].transform.localScale = Vector3.one;
                TrCharUseLogo[i].transform.localScale = Vector3.zero;
            }
            else
            {
                this.TrCharLockLogo[i].transform.localScale = Vector3.zero;
                // Of the unlocked ninjas, only the one in use shows the in-use logo.
                if ((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == i)
                {
                    this.TrCharUseLogo[i].transform.localScale = Vector3.one;
                }
                else
                {
                    this.TrCharUseLogo[i].transform.localScale = Vector3.zero;
                }
            }

        }
    }

    /// <summary>
    /// 更新并显示当前的忍者的等级
    /// </summary>
    /// <param name="iNinja">I ninja.</param>
    public void UpdateNinjaLvView(NinjaName iNinja)
    {
        // Loads iNinja into the shared handler; every value below is read from it.
        PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(iNinja);
        CSNinja.singleNinja.PSWeapon.DoAnim((int)PublicHolder.Instance.GlobalData.ninjaHandler.SwordName);
        CSNinja.singleNinja.theSelectedTrailRender.renderer.material.mainTexture
        = CSNinja.singleNinja.picTrailRender[(int)PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName];


        this.STCharLvOut.Text = PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel.ToString();
        STMaxLevel.Text = "[" + PublicHolder.Instance.GlobalData.ninjaHandler.NinjaMaxLevel + "级]";
        this.STNinjaUpgrade[0].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd();
        this.STNinjaUpgrade[1].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd();
        this.STNinjaUpgrade[2].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd() + "%";
        this.STNinjaUpgrade[3].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd() + "%";

        // Next-level score and coin bonuses, both shown as percentages.
        this.STNinjaUpgrade_Next[0].Text = PublicHolder.Instance.GlobalData.ninjaHandler.GetNextLevelScoreAdd() + "%";
        this.STNinjaUpgrade_Next[1].Text = PublicHolder.Instance.GlobalData.ninjaHandler.GetNextLevelCoinAdd() + "%";

        for (int i = 0; i < STSkillTime.Length; i++)
        {
            // "n1" gives one decimal with culture group separators. For example, 2.5 becomes
            // "+2.5s", or "+2.5%" for skill index 4.
            string timeStr = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetSkillTime((SkillName)i).ToString("n1");
            if (i != 4)
            {
                timeStr += "s";
            }
            else
            {
                timeStr += "%";
            }
            this.STSkillTime[i].Text = timeStr;
        }

        // The percent is clamped to 0..1 before it reaches the progress bar.
        for (int i = 0; i < TrSkillProgress.Length; i++)
        {
            TrSkillProgress[i].GetComponent<CSSkillProgress>().
            ShowProgress(Mathf.Clamp(PublicHolder.Instance.GlobalData.ninjaHandler.
                                    GetSkillTimePercent((SkillName)i), 0, 1));
        }
        // Level % 6 == 4 selects the percent suffix. For example, level 10 gives 10 % 6 = 4 and so
        // "%", which matches skill index 4's percent display.
        if (PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel % 6 == 4)
        {
            STNinjaNextSkillTime.Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetNextSkillTime().ToString("n1") + "%";
        }
        else
        {
            STNinjaNextSkillTime.Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetNextSkillTime().ToString("n1") + "s";
        }
        // At max level the upgrade button and the next-level block are hidden, and the max-level
        // label and hint are shown.
        if (PublicHolder.Instance.GlobalData.ninjaHandler.IsMaxLevel)
        {
            STNinjaUpgrade[0].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd() + "%";
            STNinjaUpgrade[1].Text = "+" + PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd() + "%";
            TrNinjaUpBtn.localScale = Vector3.zero;
            TrNinjaMaxHide.localScale = Vector3.zero;

            PSNinjaLvState.DoAnim(1);
            STMaxLv.renderer.enabled = true;
            STNinjaNextLvHint.Text = StrChinese[9];
        }
        else
        {

            PSNinjaLvState.DoAnim(0);
            TrNinjaMaxHide.localScale = Vector3.one;
            TrNinjaUpBtn.localScale = Vector3.one;
            STMaxLv.renderer.enabled = false;
            STNinjaNextLvHint.Text = StrChinese[8];

            // Picks a label from 2..7 by level % 6. For example, level 7 gives index 3.
            this.STNinjaNextLvDes.Text = StrChinese[2 + PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel % 6];

            var tempCost = PublicHolder.Instance.GlobalData.ninjaHandler.GetNextLevelCost();

            // A jade cost of 0 or less shows only the coin panel; any jade shows both coin and
            // jade values.
            if (tempCost.Jade <= 0)
            {
                this.TrOnlyCoin.transform.localScale = Vector3.one;
                this.TrCoinJade.transform.localScale = Vector3.zero;
                this.STNinjaLvCost.Text = tempCost.Coin.ToString();
            }
            else
            {
                this.TrOnlyCoin.transform.localScale = Vector3.zero;
                this.TrCoinJade.transform.localScale = Vector3.one;
                this.STNinjaUpCoin.Text = tempCost.Coin.ToString();
                this.STNinjaUpJade.Text = tempCost.Jade.ToString();
            }
        }

    }

    //给用户升级的方法
    public void ClickUpgradeNinja()
    {
        // No upgrade for a max-level or locked ninja, or while buttons are disabled.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.IsMaxLevel || PublicHolder.Instance.GlobalData.ninjaInUse.IsLocked
            || CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }

        // UpgradeNinja applies locally; the action is counted so it reaches the server on close or
        // on the next sync.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.UpgradeNinja())
        {
            AddNinjaOperation((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);

            CSAudioControl.singleAudio.PlayAu_UpgradeNinja();
            CSReceiveRewardDialog.Instance.ShowReceivedWord(
                "成功升级 " + StrCharacterName[(int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName] +
                                                            " 至 " + PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel + " 级"
                                                            , 2.0f);

            // Cancels pending effect and animation calls, so quick repeated upgrades do not stack
            // them. The effect appears after 0.5 s and the menu animation returns after 1.2 s,
            // once "lvlup" has played.
            this.CancelInvoke("PlayNinjaAtCharacter");
            this.CancelInvoke("ShowUpgradeNinjaEffect");
            this.Invoke("ShowUpgradeNinjaEffect", 0.5f);
            this.ReflashNinjaLvView();
            CSNinja.singleNinja.NinjaAnim.animation.Stop();
            CSNinja.singleNinja.NinjaAnim.animation.Play("lvlup");
            this.Invoke("PlayNinjaAtCharacter", 1.2f);
        }
        else
        {
            //升级失败
            CSGlobalData.NinjaUpgradeCost tempCost = PublicHolder.Instance.GlobalData.ninjaInUse.GetNextLevelCost();

            // Jade is checked before coins, so lacking both gives the jade prompt (hint 0). If
            // neither is short, a failure does nothing.
            if (PublicHolder.Instance.GlobalData.Bank.Jades < tempCost.Jade)
            {
                iLackMoneyHint = 0;
                SyncNinjaInfo();
                return;
            }

            if (PublicHolder.Instance.GlobalData.Bank.Coins < tempCost.Coin)
            {
                iLackMoneyHint = 1;
                SyncNinjaInfo();
                return;
            }
        }
    }

    /// <summary>
    /// 增加操作
    /// </summary>
    /// <param name="_index">_index</param>
    private void AddNinjaOperation(int _index)
    {
        // Index must be a ninja number 0..9. In the default unchecked context the byte count wraps
        // to 0 after 256 additions.
        mNinjaOperation[_index] += 1;
    }

    /// <summary>
    /// 清除操作
    /// </summary>
    private void ClearNinjaOperation()
    {
        // Called once the server has answered a sync, because its reply then replaces the local
        // state.
        for (int i = 0; i < mNinjaOperation.Length; i++)
        {
            mNinjaOperation[i] = 0;
        }
    }

    /// <summary>
    /// 是否发生过操作,联网升级本地忍者
    /// </summary>
    /// <returns></returns>
    public bool IsNinjaOperated()
    {
        // True when any ninja has an unsynced unlock or upgrade.
        for (int i = 0; i < mNinjaOperation.Length; i++)
        {
            if (mNinjaOperation[i] > 0)
            {
                return true;
            }
        }

        return false;
    }

    void ShowUpgradeNinjaEffect()
    {
        // Keeps at most one effect: the previous one is destroyed, and the new one is placed under
        // the main camera at (-45, 0, 200). Any exception is only logged.
        try
        {
            if (upEffect != null)
            {
                Destroy(upEffect);
            }
            upEffect = (GameObject)Instantiate(ObjUpEffect_Ninja);
            upEffect.transform.parent = Camera.mainCamera.transform;
            upEffect.transform.localPosition = new Vector3(-45f, 0, 200f);
        }
        catch (Exception ex)
        {
            print("On show upgrade ninja effect " + ex.Message);
        }
    }

    private void PlayNinjaAtCharacter()
    {
        CSBtnManager.singleBtnManager.PlayMenuCharacterAnim();
    }

    /// <summary>
    /// Refreshes the level stats for the ninja in use.
    /// </summary>
    private void ReflashNinjaLvView()
    {
        UpdateNinjaLvView(
            PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
    }

    void ClickCloseCharacter()
    {
        // Pending local changes are synced first; OnOperateNinja then continues to the close check
        // when no money prompt is pending.
        if (this.IsNinjaOperated())
        {
            SyncNinjaInfo();
        }
        else
        {
            CheckIfSameNinjaOut(true);
        }
    }

    void CheckIfSameNinjaOut(bool isHeartBeatRequired = true)
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }

        // Disables buttons for 5 s while the selection request runs; OnSelectNinja and
        // CloseAndExit re-enable them.
        CSBtnManager.singleBtnManager.DisableBtn(5.0f);

        // Contacts the server only when the ninja in use differs from the one at opening;
        // otherwise it closes directly.
        if (preCharacter
           != (byte)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName)
        {
            // Passing false skips the heartbeat test, as OnOperateNinja does right after a
            // successful server exchange.
            if (isHeartBeatRequired && !PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnCheckIfSameNinjaOut);
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnCheckIfSameNinjaOut);

                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnCheckIfSameNinjaOut(true);
            }

        }
        else
        {
            CloseAndExit();
        }
    }

    void OnCheckIfSameNinjaOut(bool isSuccess)
    {
        // A failed connection only hides the wait circle and leaves the screen open.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnCheckIfSameNinjaOut);
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_SelectNinja_Event -= OnSelectNinja;
            PublicHolder.Instance.NetworkCallback.Callback_SelectNinja_Event += OnSelectNinja;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.SelectNinja(PublicHolder.Instance.GlobalData.myId, (byte)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true);


        }
    }

    void OnSelectNinja(bool isSuccess, DataFormat.Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_SelectNinja_Event -= OnSelectNinja;
        // The second cell of the first row is the ninja the server recorded. It is applied to
        // ninjaInUse when it parses, and the screen closes only after a successful reply.
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            byte aNinja = 0;
            if (byte.TryParse(tab.Value[0][1], out aNinja))
            {
                PublicHolder.Instance.GlobalData.ninjaInUse.ChangeNinja((NinjaName)aNinja);
            }
            CloseAndExit();
        }
    }

    void CloseAndExit()
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        // Finds the player's own entry by id, skipping null entries, and copies in the current
        // ninja, sword and sword level.
        CSGlobalData.CompetitionProperty tempMyCompetition = PublicHolder.Instance.GlobalData.
                                                             AllCompetitions.ListAllCompetition.Find(
                                                             (CSGlobalData.CompetitionProperty obj) =>
            {
                if (obj == null)
                {
                    return false;
                }
                return obj.id == PublicHolder.Instance.GlobalData.myId;
            });
        if (tempMyCompetition != null)
        {
            tempMyCompetition.ninja = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
            tempMyCompetition.sword = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
            tempMyCompetition.SwordLevel = PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel;
        }

        // Does the same for the player's entry in the friend list.
        CSGlobalData.FriendProperty tempMyFriend = PublicHolder.Instance.GlobalData.
                                                   AllFriends.
                                                   ListAllFriend.Find(
                                                   (CSGlobalData.FriendProperty obj) =>
            {
                if (obj == null)
                {
                    return false;
                }
                return obj.id == PublicHolder.Instance.GlobalData.myId;
            });
        if (tempMyFriend != null)
        {
            tempMyFriend.ninja = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName;
            tempMyFriend.sword = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
            tempMyFriend.SwordLevel = PublicHolder.Instance.GlobalData.ninjaInUse.SwordLevel;
        }

        CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
        CSNinja.singleNinja.PlayAtMenuAnim();
        CSNinja.singleNinja.UpdateMenu1View();

        if (upEffect != null)
        {
            Destroy(upEffect);
        }

        CSNinja.singleNinja.ChangeNinjaOutLook(
                    (int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, false);

        // Destroying the object triggers OnDestroy, which removes this screen's network
        // subscriptions.
        Destroy(this.gameObject);
    }

    #region 快速操作金钱
    /// <summary>
    /// 同步到服务器
    /// </summary>
    private void SyncNinjaInfo()
    {
        // With pending counts, the buttons are disabled and a sync is started with the internal
        // follow-up, which shows the buy dialog or continues closing. Without them, the buy dialog
        // opens directly, and with hint -1 that shows nothing.
        if (IsNinjaOperated())
        {
            if (CSBtnManager.singleBtnManager.isBtnNotWork)
            {
                return;
            }
            CSBtnManager.singleBtnManager.DisableBtn(5.0f);
            SyncNinjaInfoFromServer(false, null);
        }
        else
        {
            // 如果没有金钱变化，直接弹出金钱购买界面
            ShowBuyMoneyDialog();
        }
    }

    /// <summary>
    /// Set by each sync. When true, OnOperateNinja runs mShowDialogAction instead of its own dialog
    /// or close follow-up.
    /// </summary>
    private bool mIsShowBuyDialogByOthers;
    private Action mShowDialogAction;
    /// <summary>
    /// 从服务器同步信息
    /// </summary>

    public void SyncNinjaInfoFromServer(bool isShowBuyDialogByOthers, Action mCallback)
    {
        mIsShowBuyDialogByOthers = isShowBuyDialogByOthers;
        mShowDialogAction = mCallback;
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnSyncNinjaInfoFromServer);
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnSyncNinjaInfoFromServer);

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnSyncNinjaInfoFromServer(true);
        }
    }

    void OnSyncNinjaInfoFromServer(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnSyncNinjaInfoFromServer);
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_OperateNinja2_Event -= OnOperateNinja;
            PublicHolder.Instance.NetworkCallback.Callback_OperateNinja2_Event += OnOperateNinja;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // Sends all ten per-ninja counts with the player id.
            PublicHolder.Instance.GlobalData.client.OperateNinja2(PublicHolder.Instance.GlobalData.myId, mNinjaOperation[0]
                                                                                                 , mNinjaOperation[1]
                                                                                                 , mNinjaOperation[2]
                                                                                                 , mNinjaOperation[3]
                                                                                                 , mNinjaOperation[4]
                                                                                                 , mNinjaOperation[5]
                                                                                                 , mNinjaOperation[6]
                                                                                                 , mNinjaOperation[7]
                                                                                                 , mNinjaOperation[8]
                                                                                                 , mNinjaOperation[9], true);
        }
        else
        {
            // A failed connection drops the pending prompt, so it cannot appear later out of
            // context.
            iLackMoneyHint = -1;
        }
    }

    void OnOperateNinja(bool isSuccess, DataFormat.Table tab)
    {
        // Re-enables buttons and removes this handler whatever the result.
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_OperateNinja2_Event -= OnOperateNinja;
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            // Counts are cleared as soon as a reply arrives, even for -1, because the server
            // values below replace the local state.
            ClearNinjaOperation();
            int serverResult = 0;
            // An unparsable code becomes -3, which is not -1 and so follows the normal path.
            if (!int.TryParse(tab.Value[0][0], out serverResult))
            {
                serverResult = -3;
            }
            CSGlobalData tempGlobalData = PublicHolder.Instance.GlobalData;

            //服务器发过来的值
            tempGlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
            for (int i = 0; i < tempGlobalData.NinjaKind; i++)
            {
                int aValue = 0;
                // Per-ninja values start at cell 4, so ninja i is at cell i + 4; for example,
                // ninja 6 is at cell 10. Cells that do not parse leave that ninja unchanged.
                if (int.TryParse(tab.Value[0][i + 4], out aValue))
                {
                    tempGlobalData.NinjaList[i].Reset((byte)aValue);
                }
            }

            // -1 reports a shortfall after the server restores its state, clears the prompt and
            // stops; the screen stays open.
            if (serverResult == -1)
            {//余额不足返回
                CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常：勾玉/忍币不足，状态已回退，请重试！", 2.0f);
                iLackMoneyHint = -1;
                return;
            }
            else
            {
                if (mIsShowBuyDialogByOthers)
                {
                    if (mShowDialogAction != null)
                    {
                        try
                        {
                            mShowDialogAction();
                        }
                        catch (Exception ex)
                        {
                            UnityEngine.Debug.Log("[OnOperateNinja]:" + ex.Message);
                        }
                    }
                }
                else
                {
                    // With a shortfall recorded, the buy dialog is shown; otherwise the close
                    // check runs without a new heartbeat.
                    if (iLackMoneyHint >= 0)
                    {
                        ShowBuyMoneyDialog();
                    }
                    else
                    {
                        CheckIfSameNinjaOut(false);
                    }
                }
            }
        }
        else
        {
            iLackMoneyHint = -1;
        }
    }

    /// <summary>
    /// -1 means no prompt. 0 (jade short) and 1 (coins short) choose the argument passed to
    /// ShowBuyCoin.
    /// </summary>
    private int iLackMoneyHint = -1;
    private void ShowBuyMoneyDialog()
    {
        // Re-enables buttons before the dialog and resets the hint after it, so each prompt is
        // shown once.
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        switch (iLackMoneyHint)
        {
            case 0:
                CSBtnManager.singleBtnManager.ShowBuyCoin(0);
                break;
            case 1:
                CSBtnManager.singleBtnManager.ShowBuyCoin(1);
                break;
            default:
                break;
        }
        this.iLackMoneyHint = -1;
    }

    private void OnDestroy()
    {
        // Removes every network handler this class subscribes, so no reply reaches the destroyed
        // screen.
        CSNinja.singleNinja.BandageDisappearOnMenu();
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnSyncNinjaInfoFromServer);
        PublicHolder.Instance.NetworkCallback.Callback_OperateNinja2_Event -= OnOperateNinja;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnCheckIfSameNinjaOut);
        PublicHolder.Instance.NetworkCallback.Callback_SelectNinja_Event -= OnSelectNinja;

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged(OnUnlockArchimedes);
        PublicHolder.Instance.NetworkCallback.Callback_UnlockArchimedes_Event -= OnUnlockArchimedesBack;
    }
    #endregion
}
