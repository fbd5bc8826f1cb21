/*
 * Runs a dragon-selection screen with three parts: a draggable carousel of four dragon items, a
 * detail panel for the dragon at the show point, and server requests to unlock, select and feed
 * dragons. ShowSelf fills the carousel, attaches the panel to the main camera and shows the dragon
 * in use. While the game is in tower view and the panel is showing, Update turns mouse drags into
 * container movement, coasting and snapping, and CheckListPos rescales items by their distance
 * from TrShowPos. When motion stops, CheckDragonPos passes the centred dragon to ShowDragon, which
 * points the shared dragonHandler at it and refreshes labels, badges and feed state. Each network
 * action first checks client.HeartBeat, or else waits for NetStatusChangedEvent, then sends its
 * request and reads the reply table in a callback that unsubscribes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CSDragonControl : MonoBehaviour {

    /// <summary>
    /// Gates all of Update. ShowSelf sets it and nothing here clears it, because leaving the screen
    /// destroys the whole object.
    /// </summary>
    public bool isShowingSelf = false;

    //All items model I use

    public GameObject[] ObjItems;

    //This list save all the items
    public List<GameObject> ListSelectItems;
    
    //Actually this List save the Treasure Items
    public List<int> ListIntItems;

    //The item when i pull out
    public Transform TrShowPos;
    /// <summary>
    /// Horizontal world distance from TrShowPos inside which an item is enlarged, tilted and
    /// raised. CheckListPos and ShowSelf also divide by it, so the ratio only makes sense when it
    /// is positive.
    /// </summary>
    public int intShowDis;

    //The pull out treasure Yoffset
    public int intYoffset;

    //The transform I will use to move within process list
    public Transform TrItemsContainer;

    /// <summary>
    /// Ray from the camera through the mouse, rebuilt on each press to test whether the press
    /// landed on the scroll area.
    /// </summary>
    Ray ray;

	/// <summary>
	/// Container position at the moment a drag starts on the scroll area.
	/// </summary>
	public Vector3 preContainerPos;
    /// <summary>
    /// Mouse x at the press. On release, a total travel of 30 pixels or less from this value counts
    /// as a tap, so no coasting starts.
    /// </summary>
    public float preMousePos;
    /// <summary>
    /// Mouse x from the previous frame. It gives the per-frame drag delta and the release speed, so
    /// it must be refreshed every frame while the button is held.
    /// </summary>
    public float curMousePos;
    /// <summary>
    /// True only when the press began on a collider tagged scrollArea. Drags that start elsewhere
    /// never move the container.
    /// </summary>
    bool isTouchArea;

    /// <summary>
    /// Release velocity in pixels per second. Only its sign is used, to choose the coasting
    /// direction.
    /// </summary>
    public float speed;
    /// <summary>
    /// Current coasting speed in container units per second. It starts at half the absolute release
    /// speed, is capped at 600 and eased toward zero each frame.
    /// </summary>
    public float flStopDis;

    /// <summary>
    /// Coasting toward positive x, chosen when the release speed is zero or more.
    /// </summary>
    public bool isSpeedDown = false;
    /// <summary>
    /// Coasting toward negative x, chosen when the release speed is negative.
    /// </summary>
    public bool isSpeedUp = false;

    //the left and right value the transform cannot exceed
    public int ILeftValue;
    /// <summary>
    /// Right bound of the container's local x. ShowSelf derives ILeftValue from it, so this must be
    /// set in the inspector.
    /// </summary>
    public int IRightValue;

    /// <summary>
    /// Local x spacing between carousel slots inside the container.
    /// </summary>
    public int IitemSpace;

    /// <summary>
    /// While true, Update moves the container so that item iListPos approaches TrShowPos, and
    /// clears the flag once it is within 5 units.
    /// </summary>
    public bool isTreasureMove = false;
    /// <summary>
    /// Slot index into both ListSelectItems and ListIntItems. It is the snap target and, after
    /// CheckDragonPos or ClickChooseDragon, the slot whose dragon is shown or chosen.
    /// </summary>
    public int iListPos = 0;
    public int iPrePos = 0;

    /// <summary>
    /// Gain for the snap speed. The container moves by distance × Time.deltaTime × factor each
    /// frame, so larger values settle faster.
    /// </summary>
    public int factor;

    //The enlarge amount
    public float flEnlargeFactor;

    bool isCharacterMove = false;

    /// <summary>
    /// Local position the panel takes once ShowSelf attaches it to the main camera.
    /// </summary>
    public Vector3 vPosOnCamera;

    [SerializeField]
    public Transform Tr_DragonState;
    /// <summary>
    /// Frame 1 marks a dragon as locked or not yet selected. Frame 0 marks it as in use, or as
    /// unlockable by pieces or by the other condition.
    /// </summary>
    public PackedSprite PS_DragonState;
    public Transform TrDragonSelect;
    public Transform TrDragonLockByMoney;
    public Transform TrDragonLockByPiece;
    public Transform TrDragonLockBy7Days;
    public Transform TrDragonBuyBtn;

    public SpriteText STDragonCurPiece;
    public PackedSprite PS_DragonMoneyLogo;  // 0 is money, 1 is jade
    public CCNumericSprite ST_DragonCost;
    
    /// <summary>
    /// Per-dragon lock badges indexed by zero-based dragon index. CheckDragonLockState shows each
    /// one for locked dragons and hides it for the others.
    /// </summary>
    public PackedSprite[] PSDragonLockLogo;
    /// <summary>
    /// Per-dragon use badges with the same indexing. Frame 1 marks the dragon in use and frame 0 an
    /// unlocked one.
    /// </summary>
    public PackedSprite[] PSDragonUseState;
    public Transform TrDragonNewLogo;
    public PackedSprite PSDragonName;
    public SpriteText STDragonScore;
    public SpriteText STDragonDis;
    public SpriteText STDragonDes;

    /// <summary>
    /// Description strings indexed by the dragon index passed to ShowDragon, so that index must
    /// stay within these four entries.
    /// </summary>
    private string[] StrChinese_DragonDes = new string[]
    {
        "    本性凶残，曾是与忍者部落为邻的宿敌，后为忍者首领所驯服，成为忍者们的忠实伙伴。",
        "    栖息于妙语翠林的绿色飞龙，拥有尖锐的利爪。喜欢捕食成年熊猫，导致了熊猫几近灭绝。",
        "    它妈妈觉得它是世界上最可爱的龙宝宝。",
        "    万鸟之王，来往世间布泽光明。传说找齐遗落世间的100根羽毛可以将之召唤出来。"
    };

    public SpriteText STCuteDragonSkill;
    /// <summary>
    /// Skill strings indexed like the descriptions. The first two are empty, so those dragons show
    /// a blank skill line.
    /// </summary>
    private string[] StrChinese_DragonSkill = new string[]
    {
        string.Empty,
        string.Empty,
        "特殊能力：[飞行时吸取忍币]",
        "特殊能力：[飞行时召唤神圣之火]"
    };

    /// <summary>
    /// Runtime copy of the dragon texture currently on a model. It is destroyed before a new one is
    /// made and when the screen closes.
    /// </summary>
    private Texture2D thePic;
    /// <summary>
    /// Texture asset loaded from Resources as the source for thePic. It is unloaded right after
    /// copying and again on close.
    /// </summary>
    private UnityEngine.Object picDragon;

    public SpriteText STDragonSelectState;
    
    public SpriteText STDragonSkill;
    public SpriteText STDragonFeed;
    /// <summary>
    /// Feed-ability text per dragon index. All four entries are identical.
    /// </summary>
    private string[] StrDraonFeed = new string[]
    {
        "能力：[喂食后可获得大量忍币，还有机会获得额外奖励！]",
        "能力：[喂食后可获得大量忍币，还有机会获得额外奖励！]",
        "能力：[喂食后可获得大量忍币，还有机会获得额外奖励！]",
        "能力：[喂食后可获得大量忍币，还有机会获得额外奖励！]"
    };
    
    public Transform TrDragonSelected;

    public Transform TrAllFeedStates;
    /// <summary>
    /// (no comment)
    /// </summary>
    public Transform[] TrFeedDragonState;  // 0:NotFeed; 1:Finding; 2:Got Reward; 3:No enough Chance
    public SpriteText STTimeLeft;
    public SpriteText STFeedNumLeft;
    public GameObject ObjReward;  // "RFeedDragonDialog"
    public Transform TrFeedNewLogo;

    /// <summary>
    /// Dragon in use when ShowSelf ran, as a byte of the DragonName value. ClickDragonBackToShop
    /// compares it with the current one to decide whether the server must be told of a change.
    /// </summary>
    private byte preDragon;

    /// <summary>
    /// DragonList entry for the dragon on the panel, indexed by its one-based DragonName.
    /// ShowDragon sets it, and the feed logic reads it. When it is null the feed panel is hidden.
    /// </summary>
    private CSGlobalData.DragonProperty CurrentDraon;

    /// <summary>
    /// True only while ShowFeedOutlook shows state 1. Update then polls the countdown every 30
    /// frames.
    /// </summary>
    private bool isFindingTreasure = false;

    /// <summary>
    /// Rewards from the latest feed-reward reply, keyed by type. ClickFeedDragon clears it, and
    /// only the first amount per type is kept.
    /// </summary>
    private Dictionary<DailyRewardType, int> DicReward = new Dictionary<DailyRewardType, int>();

	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        // All input, coasting, snapping and countdown work runs only in tower view while the panel
        // is showing.
        if (PublicHolder.Instance.GlobalData.theGameState == GameState.TowerView && isShowingSelf)
        {
            if (isFindingTreasure)
            {
                if (CurrentDraon != null)
                {
                    // Polls every 30th frame, about twice a second at 60 fps. An empty time string
                    // means the search time is up, so ShowFeedState re-reads the dragon's state
                    // and picks the matching panel.
                    if (Time.frameCount % 30 == 0)
                    {
                        string strTimeLeft = CurrentDraon.GetTimeLeft();
                        if (string.IsNullOrEmpty(strTimeLeft))
                        {
                            ShowFeedState();
                        }
                        else
                        {
                            STTimeLeft.Text = strTimeLeft;
                        }
                    }
                }
                else
                {
                    // No dragon is shown, so polling stops instead of reading a null entry every
                    // frame.
                    isFindingTreasure = false;
                }
            }
            
            // A press only starts a drag when the ray hits a collider tagged scrollArea. It
            // cancels coasting and snapping so the pointer takes over at once.
            if (Input.GetMouseButtonDown(0))
            {
                //Check if it click the scroll area
                ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
                {
                    if (hit.collider.tag == "scrollArea")
                    {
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
            // While the button is held, coasting is cancelled every frame, even when the drag
            // started outside the area. CheckListPos runs before the move, so scales lag one frame
            // behind the position.
            if (Input.GetMouseButton(0))
            {
                isSpeedUp = false;
                isSpeedDown = false;
                if (isTouchArea)
                {
                    CheckListPos();
                    // The 0.4 gain turns a 50-pixel mouse move into a 20-unit container move. The
                    // result is then clamped to the bounds.
                    float distance = (Input.mousePosition.x - curMousePos) * 0.4f;
                    curMousePos = Input.mousePosition.x;
                    TrItemsContainer.transform.localPosition += new Vector3(distance, 0.0f, 0.0f);
                    if (TrItemsContainer.localPosition.x > IRightValue)
                        TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
                    if (TrItemsContainer.localPosition.x < ILeftValue)
                        TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
                }
            }
            // On release the drag becomes coasting. The speed comes only from the last frame's
            // movement.
            if (Input.GetMouseButtonUp(0))
            {
                iPrePos = iListPos;

                if (isTouchArea)
                {
                    // Example: the mouse moved −12 pixels in a 0.02 s frame, so speed is −600. If
                    // total travel exceeded 30 pixels, isSpeedUp is set and flStopDis becomes 300.
                    speed = (Input.mousePosition.x - curMousePos) / Time.deltaTime;
                    isSpeedUp = false;
                    isSpeedDown = false;
                    // A short travel from the press point counts as a tap, so both coasting flags
                    // stay false. flStopDis is still set and CheckDragonPos is still scheduled, so
                    // the carousel snaps to a slot.
                    if (Mathf.Abs(Input.mousePosition.x - preMousePos) > 30)
                    {
                        if (speed >= 0)
                        {
                            isSpeedDown = true;
                        }
                        else
                        {
                            isSpeedUp = true;
                        }
                    }
                    flStopDis = Mathf.Abs(speed) * 0.5f;
                    if (flStopDis > 600)
                        flStopDis = 600;
                    isTouchArea = false;
                    // CheckDragonPos keeps calling itself every 0.1 s until coasting and snapping
                    // have stopped. Only then does it choose the dragon to show.
                    Invoke("CheckDragonPos", 0.1f);
                }
            }
            // Coasting left: flStopDis eases toward zero, and above 80 the container moves left by
            // flStopDis × deltaTime. At 80 or below, the slot scan picks a snap target.
            if (isSpeedUp)
            {
                CheckListPos();
                flStopDis = iTween.FloatUpdate(flStopDis, 0.0f, 3);
                if (flStopDis > 80)
                {
                    TrItemsContainer.localPosition -= new Vector3(flStopDis * Time.deltaTime, 0.0f, 0.0f);
                }
                else
                {
                    // Scans downward from the last index for the first item CheckListPos enlarged,
                    // meaning scale above 1, and makes it the snap target.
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
            // Coasting right mirrors the block above. The container moves toward positive x, and
            // the scan for an enlarged item runs from the first index upward.
            if (isSpeedDown)
            {
                CheckListPos();
                flStopDis = iTween.FloatUpdate(flStopDis, 0.0f, 3);
                if (flStopDis > 80)
                {
                    TrItemsContainer.localPosition += new Vector3(flStopDis * Time.deltaTime, 0.0f, 0.0f);
                }
                else
                {
                    // Picks the lowest-index enlarged item as the snap target.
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
            // Snapping compares the target item's world x with TrShowPos, using a ±5 dead band.
            if (isTreasureMove)
            {
                //i is the treasure order in list
                if (ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x > 5f)
                {
                    // The step uses the full distance magnitude, which is always positive, so the
                    // sign test above sets the direction. Example: distance 100, factor 4,
                    // deltaTime 0.02 gives an 8-unit step, and the step shrinks as the item nears
                    // the point.
                    TrItemsContainer.localPosition -= new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude * Time.deltaTime * factor, 0.0f, 0.0f);
                }
                else if (ListSelectItems[iListPos].transform.position.x - TrShowPos.position.x < -5f)
                {
                    TrItemsContainer.localPosition += new Vector3((ListSelectItems[iListPos].transform.position - TrShowPos.position).magnitude * Time.deltaTime * factor, 0.0f, 0.0f);
                }
                else
                {
                    isTreasureMove = false;
                }
                // Rescales items and clamps the container after each snap step.
                CheckListPos();
            }
        }
    }

    /// <summary>
    /// Rescales every carousel item by its world distance from TrShowPos, but only while the
    /// container is within its bounds. It then clamps the container and cancels coasting toward the
    /// bound it hit.
    /// </summary>
    void CheckListPos()
    {
        if (TrItemsContainer.localPosition.x <= IRightValue)
        {
            if (TrItemsContainer.localPosition.x >= ILeftValue)
            {
                // Items use world x, so the container's own position and parent transforms both
                // count toward the distance.
                for (int i = 0; i < ListSelectItems.Count; i++)
                {
                    // Items farther than intShowDis return to unit scale, no tilt and y of 0. This
                    // undoes any enlargement from earlier frames.
                    if (Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
                    {
                        ListSelectItems[i].transform.localScale = Vector3.one;
                        ListSelectItems[i].transform.localEulerAngles = Vector3.zero;
                        ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, 0, ListSelectItems[i].transform.localPosition.z);
                    }
                    else
                    {
                        //enlarge picture!
                        ListSelectItems[i].transform.localScale = Vector3.one * (1 + ((float)intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / (float)intShowDis * flEnlargeFactor);
                        // Example: with intShowDis 100 and an item 25 units away, the ratio is
                        // 0.75. Scale becomes 1 + 0.75 × flEnlargeFactor (1.3 for 0.4), tilt 22.5°
                        // about z, and lift 0.75 × intYoffset. At the centre the ratio reaches 1.
                        ListSelectItems[i].transform.localEulerAngles = new Vector3(0, 0, ((float)intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / (float)intShowDis * 30f);
                        ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, ((float)intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / (float)intShowDis * intYoffset, ListSelectItems[i].transform.localPosition.z);
                    }
                }
            }
        }
        // Past the right bound: clamp, and stop right-moving coasting so it does not push against
        // the bound every frame.
        if (TrItemsContainer.localPosition.x > IRightValue)
        {
            isSpeedDown = false;
            TrItemsContainer.localPosition = new Vector3(IRightValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
        }
        // Past the left bound: clamp, and stop left-moving coasting.
        if (TrItemsContainer.localPosition.x < ILeftValue)
        {
            isSpeedUp = false;
            TrItemsContainer.localPosition = new Vector3(ILeftValue, TrItemsContainer.localPosition.y, TrItemsContainer.localPosition.z);
        }
    }

    /// <summary>
    /// Waits until coasting and snapping have stopped by re-invoking itself every 0.1 s. It then
    /// chooses a slot, starts the snap toward it and shows that slot's dragon.
    /// </summary>
    void CheckDragonPos()
    {
        if (isTreasureMove || isSpeedUp || isSpeedDown)
        {
            Invoke("CheckDragonPos", 0.1F);
            return;
        }
        bool hasFind = false;

        //locate the treasure in the middle
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            // Threshold is 1 + flEnlargeFactor / 2, which holds only within half of intShowDis.
            // Example: flEnlargeFactor 0.4 needs a scale of at least 1.2, and the first slot that
            // meets it wins.
            if (ListSelectItems[i].transform.localScale.x >= 1 + flEnlargeFactor * 0.5f)
            {
                hasFind = true;
                iListPos = i;
                isTreasureMove = true;
                break;
            }
        }
        if (!hasFind)
        {
            // With no item near the centre, the end nearer the container's position is used.
            // Example: bounds −280 and 0 give a midpoint of −140, so a container at −50 snaps to
            // slot 0 and one at −200 to the last slot.
            if (TrItemsContainer.localPosition.x > (ILeftValue + IRightValue) * 0.5f)
                iListPos = 0;
            else
                iListPos = ListSelectItems.Count - 1;
            isTreasureMove = true;
        }
        
        // Passes the slot's dragon index with isRequireChange false. ShowDragon then does nothing
        // if the handler is already on that dragon.
        ShowDragon(ListIntItems[iListPos], false);
    }

    /// <summary>
    /// Points the handler at dragon iDragon + 1. The matching item is shown, and its index appended
    /// to ListIntItems, only when HavePiece is above zero. Otherwise the item is hidden by zero
    /// scale.
    /// </summary>
    void CheckDragonUnlockState(int iDragon)
    {
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(iDragon + 1));
        if (PublicHolder.Instance.GlobalData.dragonHandler.HavePiece > 0)
        {
            ObjItems[iDragon].transform.localScale = Vector3.one;
            ListIntItems.Add(iDragon);
        }
        else
        {
            ObjItems[iDragon].transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Maps a dragon index to its carousel slot by linear search. If the index is absent it returns
    /// 0, the first slot.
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
    /// Opens the screen by resetting the carousel to dragon indices 0–3 in ascending order. It
    /// snaps to the dragon in use, lays out the slots, attaches the panel to the camera and
    /// refreshes the lock and new badges.
    /// </summary>
    public void ShowSelf()
    {
        isShowingSelf = true;
        ListSelectItems.Clear();
        ListIntItems.Clear();
        ListIntItems = new List<int>()
        {
            0,
            1,
            2,
            3
        };
        ListIntItems.Sort();
        for (int i = 0; i < ListIntItems.Count; i++)
        {
            // Keeps ListSelectItems parallel to ListIntItems, so slot i holds the object for
            // dragon ListIntItems[i].
            ListSelectItems.Add(ObjItems[ListIntItems[i]]);
        }
        
        // Allows 70 units of travel per item. With four items, ILeftValue = IRightValue − 280.
        ILeftValue = IRightValue - 70 * (ListIntItems.Count);
        
        // DragonName values are one-based and carousel indices zero-based. A DragonName of 3 gives
        // dragon index 2, which FindTreasurePos turns into slot 2.
        iListPos = FindTreasurePos((int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1);

        // Saved so ClickDragonBackToShop can tell whether the selection changed during this visit.
        preDragon = (byte)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;

        // The slot index stands in as a dragon index here. That only works because ListIntItems is
        // exactly 0–3 in order, so slot and dragon index are equal.
        ShowDragon(iListPos, true);

        // Starts a snap toward the in-use dragon's slot. Update then also runs CheckListPos every
        // frame until the snap ends.
        isTreasureMove = true;

        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            // Lays slot i at local x = i × IitemSpace inside the container.
            ListSelectItems[i].transform.localPosition = new Vector3(0 + i * IitemSpace, 0, 0);
        }

        // This first-frame scaling uses the plain ratio, so the scale can reach 2, with no tilt
        // and no flEnlargeFactor. CheckListPos in Update overwrites it during the snap.
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            if (Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x) > intShowDis)
            {
                ListSelectItems[i].transform.localScale = Vector3.one;
                ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, 0, ListSelectItems[i].transform.localPosition.z);
            }
            else
            {
                //enlarge picture!
                ListSelectItems[i].transform.localScale = Vector3.one * (1 + ((float)intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / (float)intShowDis);
                ListSelectItems[i].transform.localPosition = new Vector3(ListSelectItems[i].transform.localPosition.x, ((float)intShowDis - Mathf.Abs(ListSelectItems[i].transform.position.x - TrShowPos.position.x)) / (float)intShowDis * intYoffset, ListSelectItems[i].transform.localPosition.z);
            }
        }

        // Attaching the panel to the main camera keeps it fixed in view while the camera moves.
        this.transform.parent = Camera.mainCamera.transform;
        this.transform.localPosition = vPosOnCamera;

        CheckDragonLockState();

        // The new-dragon badge shows while the stored DragonNewState is "1". ShowDragon clears
        // that flag when a piece-locked dragon is displayed.
        if (CSDataTool.Instance.GetString("DragonNewState", "0", true) == "1")
        {
            TrDragonNewLogo.localScale = Vector3.one;
        }

        // The feed badge stays until a first successful feed sets isClickFeedDragon to "1" in
        // PlayerPrefs.
        if (PlayerPrefs.GetString("isClickFeedDragon", "0") == "0")
        {
            TrFeedNewLogo.localScale = Vector3.one;
        }
        else
        {
            TrFeedNewLogo.localScale = Vector3.zero;
        }
        
        // ShowDragon and CheckDragonLockState pointed the handler at various dragons, so it is
        // reset. A later ShowDragon therefore never skips because of a stale name.
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Nothing);
    }

    /// <summary>
    /// Item click handlers each map a fixed dragon index to its slot and start a snap toward it.
    /// </summary>
    void ClickDragon1()
    {
        TreasureToShowPos(FindTreasurePos(0));
    }

    void ClickDragon2()
    {
        TreasureToShowPos(FindTreasurePos(1));
    }

    void ClickDragon3()
    {
        TreasureToShowPos(FindTreasurePos(2));
    }

    void ClickDragon4()
    {
        TreasureToShowPos(FindTreasurePos(3));
    }

    /// <summary>
    /// Only sets the snap target. Update does the movement and clears the flag once the item is
    /// within 5 units of TrShowPos.
    /// </summary>
    void TreasureToShowPos(int pos)
    {
        isTreasureMove = true;
        iListPos = pos;
    }
    /// <summary>
    /// Selects the centred dragon, re-invoking itself every 0.1 s until motion stops. If no item
    /// reaches the centre threshold, iListPos keeps its previous value. The handler must be on the
    /// chosen dragon before ChangeDragon reads it.
    /// </summary>
    void ClickChooseDragon()
    {
        if (isTreasureMove || isSpeedUp || isSpeedDown)
        {
            Invoke("ClickChooseDragon", 0.1F);
            return;
        }
        //locate the treasure in the middle
        for (int i = 0; i < ListSelectItems.Count; i++)
        {
            if (ListSelectItems[i].transform.localScale.x >= 1 + flEnlargeFactor * 0.5f)
            {
                iListPos = i;
                break;
            }
        }
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(ListIntItems[iListPos] + 1));
        ChangeDragon();
    }

    /// <summary>
    /// Runs when the fade started in OnUnlockDragon completes, and deactivates the overlay that was
    /// faded to transparent.
    /// </summary>
    private void BlackATo0()
    {
        CSNinja.singleNinja.theBlack.SetActive(false);
    }

    /// <summary>
    /// Acts on whatever dragon the handler points at. A locked dragon goes through the unlock
    /// checks and a server request. An unlocked one is selected locally, and the server hears of it
    /// when the screen closes.
    /// </summary>
    public void ChangeDragon()
    {
        // Unlock
        if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
        {
            // Dragons unlocked by the other condition cannot be unlocked here. A notice is shown
            // and nothing changes.
            if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByOther)
            {
                CSReceiveRewardDialog.Instance.ShowReceivedWord("连续登录7天就能解锁青龙哦！", 2f);
                return;
            }
            int _unlockResult = PublicHolder.Instance.GlobalData.dragonHandler.CheckUnlockCondition();
            switch (_unlockResult)  // 0 :能解锁;  -1 :其他情况;  -2 :金币不足;  -3 :钻石不足;  -4 :碎片数量不足
            {
                // Unlock is allowed, so the server is needed. The −=/+= pair keeps at most one
                // subscription even after repeated clicks. OnChangeDragon sends the request once
                // the connection is confirmed.
                case 0:
                    if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
                    {
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeDragon;

                        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                        PublicHolder.Instance.GlobalData.EnableServer(false);
                    }
                    else
                    {
                        OnChangeDragon(true);
                    }
                    return;
                case -1:
                    break;
                case -2:
                    // Not enough coins: opens the coin purchase prompt.
                    CSBtnManager.singleBtnManager.ShowBuyCoin(COINPURCHASE.UnlockDragon);
                    return;
                case -3:
                    // Not enough jade: opens the jade purchase prompt.
                    CSBtnManager.singleBtnManager.ShowBuyCoin(JADEPURCHASE.UnlockDragon);
                    return;
                case -4:
                    // Builds an owned/needed label, for example "37/100", for the
                    // not-enough-pieces dialog.
                    string strForPic = PublicHolder.Instance.GlobalData.dragonHandler.HavePiece.ToString()
                        + "/"
                        + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
                    CSBtnManager.singleBtnManager.ShowNotEnoughLv(strForPic, true, 0, false);
                    return;
                default:
                    return;
            }
        }

        // The dragon is already unlocked. The zero-based index stored in CSNinja.iDragonIndex is
        // what OnChangeSelectDragon later sends to the server.
        TrDragonSelected.gameObject.SetActive(true);
        TrDragonSelected.animation.Play();

        CSNinja.singleNinja.iDragonIndex = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
        PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);
        // Refreshes the panel even though the handler already points here, since isRequireChange
        // is true.
        ShowDragon(CSNinja.singleNinja.iDragonIndex, true);
        
        PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;
        
        // UpdateDragonView reads the handler, so it must run before CheckDragonLockState resets
        // the handler to Nothing.
        UpdateDragonView();
        CheckDragonLockState();
    }

    /// <summary>
    /// Called once the connection check resolves. It unsubscribes first, then sends the unlock
    /// request with the zero-based dragon index and waits for OnUnlockDragon.
    /// </summary>
    private void OnChangeDragon(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeDragon;

        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;
            PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event += OnUnlockDragon;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.UnlockDragon(PublicHolder.Instance.GlobalData.myId, (byte)((int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1), true);
        }
    }

    /// <summary>
    /// Reads the unlock reply. Column 0 is the result and column 1 the dragon number, and later
    /// columns carry that dragon's state and currency or piece values. A result of −1, or one that
    /// fails to parse, returns at once with no view refresh.
    /// </summary>
    private void OnUnlockDragon(bool isSuccess, DataFormat.Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_UnlockDragon_Event -= OnUnlockDragon;

        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            int _selectResult = 0;
            if (!int.TryParse(tab.Value[0][0], out _selectResult))
            {
                _selectResult = -1;
            }
            //0 is success;
            if (_selectResult == -1)
            {
                return;
            }

            byte _dragonNum = 0;
            if (!byte.TryParse(tab.Value[0][1], out _dragonNum))
            {
                _dragonNum = 0;
            }
            // Dragon numbers are zero-based while DragonList is indexed by one-based DragonName,
            // so number 1 updates DragonList[2]. Number 0 updates no stored data.
            switch (_dragonNum)
            {
                case 0:  // black dragon
                    break;
                case 1:  // green dragon
                    PublicHolder.Instance.GlobalData.DragonList[2].Reset(tab.Value[0][2]);
                    break;
                case 2:  // cute dragon
                    PublicHolder.Instance.GlobalData.DragonList[3].Reset(tab.Value[0][2]);
                    // Passes column 4 before column 3 to Bank.Reset.
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
                    break;
                case 3:  // phenix
                    PublicHolder.Instance.GlobalData.DragonList[4].Reset(tab.Value[0][2]);

                    uint _havePiece = 0;
                    // A piece count that fails to parse becomes 0.
                    if (!uint.TryParse(tab.Value[0][3], out _havePiece))
                    {
                        _havePiece = 0;
                    }
                    PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = _havePiece;
                    break;
                default:
                    break;
            }

            // Only result 0 selects the dragon. Other results still apply the stored data above
            // and the refresh at the end.
            if (_selectResult == 0)  // 解锁成功
            {
                if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
                {
                    CSBtnManager.singleBtnManager.InitPurchaseHint(true);
                }
                else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
                {
                    CSBtnManager.singleBtnManager.InitPurchaseHint(false);
                }

                TrDragonSelected.gameObject.SetActive(true);
                TrDragonSelected.animation.Play();

                CSNinja.singleNinja.iDragonIndex = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
                PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(PublicHolder.Instance.GlobalData.dragonHandler.Name);

                // Fades the overlay's alpha to 0 over 0.2 s with iTween, which then calls
                // BlackATo0 on this object.
                iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash("a", 0, "time", 0.2f, "oncomplete", "BlackATo0", "oncompletetarget", this.gameObject));

                Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
                PS_DragonState.DoAnim(0);
                TrDragonBuyBtn.localScale = Vector3.zero;
                Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
                TrDragonSelect.localScale = Vector3.one;
                STDragonSelectState.Text = "已选择";
                TrDragonLockByMoney.localScale = Vector3.zero;

                PublicHolder.Instance.GlobalData.DragonInuse = PublicHolder.Instance.GlobalData.dragonHandler.Name;

                ShowFeedState();
            }
        }
        UpdateDragonView();
        CheckDragonLockState();
    }

    /// <summary>
    /// Activates only Transporter[pos] and deactivates every other dragon model, so one dragon is
    /// visible at a time.
    /// </summary>
    private void ActiveDragon(int pos)
    {
        for (int i = 0; i < CSNinja.singleNinja.Transporter.Length; i++)
        {
            if (i == pos)
            {
                CSNinja.singleNinja.Transporter[i].gameObject.SetActive(true);
            }
            else
            {
                CSNinja.singleNinja.Transporter[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills the detail panel for dragon index pos, which must fit the four-entry string arrays and
    /// the Transporter arrays. It returns early when the handler is already on pos + 1 and no
    /// change is required.
    /// </summary>
    public void ShowDragon(int pos, bool isRequireChange)
    {
        if ((int)PublicHolder.Instance.GlobalData.dragonHandler.Name == pos + 1 && !isRequireChange)
        {
            return;
        }
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(pos + 1));

        // DragonList is indexed by the one-based name, so dragon index 0 reads entry 1.
        CurrentDraon = PublicHolder.Instance.GlobalData.DragonList[(int)PublicHolder.Instance.GlobalData.dragonHandler.Name];

        PSDragonName.DoAnim(pos);
        
        //Active the Dragon
        CSNinja.singleNinja.TrDragon = CSNinja.singleNinja.Transporter[pos];
        // Makes this dragon the model and animator that CSNinja uses from now on.
        CSNinja.singleNinja.DragonAnim = CSNinja.singleNinja.AnimTransporter[pos];
        ActiveDragon(pos);
        PutTextureOnDragon(pos);
        // Moves the model under this panel at 0.3 scale, then applies the pose set for this index.
        CSNinja.singleNinja.TrDragon.parent = this.transform;
        CSNinja.singleNinja.TrDragon.localScale = Vector3.one * 0.3f;
        ResetDragonPosAndRot(pos);
        // Starts the fly loop only when no clip is playing, so a running clip such as the feed
        // clip is not cut off.
        if (CSNinja.singleNinja.DragonAnim.animation.isPlaying == false)
        {
            CSNinja.singleNinja.DragonAnim.animation.Play("fly");
        }
        CSNinja.singleNinja.DragonAnim.updateColors = true;

        STDragonDes.Text = StrChinese_DragonDes[pos];

        STDragonSkill.Text = StrChinese_DragonSkill[pos];

        STDragonFeed.Text = StrDraonFeed[pos];

        ShowFeedState();

        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(pos + 1));
        // Locked: all three unlock panels are hidden, then one is shown according to TypeOfUnlock
        // along with its cost or piece count.
        if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
        {
            TrDragonSelected.gameObject.SetActive(false);
            PSDragonName.transform.localScale = Vector3.one;
            PS_DragonState.DoAnim(1);  //状态        LOCK
            TrDragonBuyBtn.localScale = Vector3.one;

            Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
            TrDragonSelect.localScale = Vector3.zero;

            TrDragonLockByMoney.localScale = Vector3.zero;
            TrDragonLockByPiece.localScale = Vector3.zero;
            TrDragonLockBy7Days.localScale = Vector3.zero;

            // Coin and jade unlocks share one panel. Money logo frame 0 means coins and frame 1
            // means jade.
            if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByCoin)
            {
                TrDragonLockByMoney.localScale = Vector3.one;
                PS_DragonMoneyLogo.DoAnim(0);
                ST_DragonCost.Text = PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
            }
            else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByJade)
            {
                TrDragonLockByMoney.localScale = Vector3.one;
                PS_DragonMoneyLogo.DoAnim(1);
                ST_DragonCost.Text = PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();
            }
            else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByPiece)
            {
                // Unlocking by pieces shows owned/needed. It also clears the stored new flag, this
                // panel's badge and menu badge 2, so viewing a piece-locked dragon counts as seen.
                PS_DragonState.DoAnim(0);
                TrDragonLockByPiece.localScale = Vector3.one;
                STDragonCurPiece.Text = PublicHolder.Instance.GlobalData.dragonHandler.HavePiece.ToString()
                    + "/"
                    + PublicHolder.Instance.GlobalData.dragonHandler.UnlockCost.ToString();

                if (CSDataTool.Instance.GetString("DragonNewState", "0", true) == "1")
                {
                    CSDataTool.Instance.SetString("DragonNewState", "0", true);
                }
                TrDragonNewLogo.localScale = Vector3.zero;
                CSBtnManager.singleBtnManager.TrMenuNewLogo[2].localScale = Vector3.zero;
            }
            else if (PublicHolder.Instance.GlobalData.dragonHandler.TypeOfUnlock == UnlockType.ByOther)
            {
                // Unlocking by the other condition cannot be bought, so the buy button is hidden.
                TrDragonLockBy7Days.localScale = Vector3.one;
                PS_DragonState.DoAnim(0);
                TrDragonBuyBtn.localScale = Vector3.zero;
            }
        }
        else
        {
            TrDragonLockByMoney.localScale = Vector3.zero;
            TrDragonLockByPiece.localScale = Vector3.zero;
            TrDragonLockBy7Days.localScale = Vector3.zero;
            // Unlocked and in use: no buy button, the selected effect is on and state frame 0 is
            // shown. Unlocked but not in use: the button is shown for choosing, with frame 1.
            if (PublicHolder.Instance.GlobalData.dragonHandler.Name == PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)
            {
                TrDragonBuyBtn.localScale = Vector3.zero;
                TrDragonSelected.gameObject.SetActive(true);
                PS_DragonState.DoAnim(0);
                Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
                TrDragonSelect.localScale = Vector3.one;
                STDragonSelectState.Text = "已选择";
                TrDragonLockByMoney.localScale = Vector3.zero;
            }
            else
            {
                TrDragonBuyBtn.localScale = Vector3.one;
                TrDragonSelected.gameObject.SetActive(false);
                PS_DragonState.DoAnim(1);  // LOCK
                Tr_DragonState.localPosition = new Vector3(0, Tr_DragonState.localPosition.y, Tr_DragonState.localPosition.z);
                TrDragonSelect.localScale = Vector3.one;
                STDragonSelectState.Text = "选择";
                TrDragonLockByMoney.localScale = Vector3.zero;
            }
        }

        // Distance and score come from the handler, which now points at this dragon.
        UpdateDragonView();
    }

    /// <summary>
    /// Chooses the feed panel state. Null or locked hides it. No feeds left and not fed gives 3,
    /// not fed gives 0, and fed gives 1 until TimeToGetReward and 2 after it. Example: fed with the
    /// reward five minutes ahead gives state 1, and Update then polls the countdown.
    /// </summary>
    void ShowFeedState()
    {
        if (CurrentDraon == null || CurrentDraon.IsLocked)
        {
            isFindingTreasure = false;
            TrAllFeedStates.gameObject.SetActive(false);
        }
        else
        {
            TrAllFeedStates.gameObject.SetActive(true);
            if (CurrentDraon.FeedNum <= 0 && !CurrentDraon.HasFeed)
            {
                ShowFeedOutlook(3);
            }
            else
            {
                STFeedNumLeft.Text = CurrentDraon.FeedNum.ToString();
                if (!CurrentDraon.HasFeed)
                {
                    ShowFeedOutlook(0);
                }
                else
                {
                    if (DateTime.Now <= CurrentDraon.TimeToGetReward)
                    {
                        ShowFeedOutlook(1);
                    }
                    else
                    {
                        ShowFeedOutlook(2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows only the child matching _state, and sets isFindingTreasure so Update polls the
    /// countdown only in state 1.
    /// </summary>
    void ShowFeedOutlook(int _state)  // 0:NotFeed; 1:Finding; 2:Got Reward; 3:No enough Chance
    {
        isFindingTreasure = _state == 1;
        for (int i = 0; i < TrFeedDragonState.Length; i++)
        {
            TrFeedDragonState[i].gameObject.SetActive(i == _state);
        }
    }

    //This function is for check whether dragon is locked
    public void CheckDragonLockState()
    {
        // A ninja with no dragon falls back to the black dragon before the badges are
        // drawn.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Nothing)
        {
            // (no comment)
            PublicHolder.Instance.GlobalData.ninjaInUse.ChangeDragon(DragonName.BlackDragon);
        }
        // Loops over dragons 1–4, points the handler at each in turn and sets its lock or use
        // badge. The handler ends on Nothing, so callers that read it afterward must point it at a
        // dragon again.
        for (int i = 0; i < 4; i++)
        {
            PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon((DragonName)(i + 1));
            if (PublicHolder.Instance.GlobalData.dragonHandler.IsLocked)
            {
                PSDragonLockLogo[i].transform.localScale = Vector3.one;
                PSDragonUseState[i].transform.localScale = Vector3.zero;
            }
            else
            {
                PSDragonLockLogo[i].transform.localScale = Vector3.zero;
                PSDragonUseState[i].transform.localScale = Vector3.one;

                if (PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == (DragonName)(i + 1))
                {
                    PSDragonUseState[i].DoAnim(1);  // IN USE
                }
                else
                {
                    PSDragonUseState[i].DoAnim(0);  // UNLOCK
                }
            }
        }
        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.Nothing);
    }

    /// <summary>
    /// Swaps the texture on the current dragon's model. The previous copy is destroyed and its
    /// source unloaded, then "dragon" plus the index is loaded, copied, assigned and unloaded. The
    /// index comes from the handler, not from the argument, so HandleDragon must run first.
    /// </summary>
    void PutTextureOnDragon(int _idx)
    {
        if (thePic != null)
        {
            GameObject.Destroy(thePic);
        }
        if (picDragon != null)
        {
            Resources.UnloadAsset(picDragon);
        }
        int select = (int)PublicHolder.Instance.GlobalData.dragonHandler.Name - 1;
        picDragon = Resources.Load("dragon" + select.ToString(), typeof(Texture2D));
        thePic = (Texture2D) GameObject.Instantiate(picDragon);
        CSNinja.singleNinja.Transporter[select].renderer.material.mainTexture = thePic;
        Resources.UnloadAsset(picDragon);
    }

    /// <summary>
    /// Fills the distance and score labels from the handler's current dragon, adding "m" and "%"
    /// suffixes.
    /// </summary>
    public void UpdateDragonView()
    {
        STDragonDis.Text = PublicHolder.Instance.GlobalData.dragonHandler.FlyDistance.ToString() + "m";
        STDragonScore.Text = PublicHolder.Instance.GlobalData.dragonHandler.DragonScoreAdd.ToString() + "%";
    }

    /// <summary>
    /// Sets the model's local pose under this panel by dragon index. Indices with no case keep
    /// whatever pose they had.
    /// </summary>
    void ResetDragonPosAndRot(int pos)
    {
        switch (pos)
        {
            case 0:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-118f, 22f, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(-3f, 180f, 350f);
                break;
            case 1:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-118f, 20f, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(3f, 180f, 340f);
                break;
            case 2:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-108f, 15f, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0f, 180f, -35f);
                break;
            case 3:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-98f, 25f, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0f, 0f, 10f);
                break;
            case 4:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-108f, 12f, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0f, 180f, -20f);
                break;
            case 5:
                CSNinja.singleNinja.TrDragon.localPosition = new Vector3(-130, 20, -20f);
                CSNinja.singleNinja.TrDragon.localEulerAngles = new Vector3(0, 180, 0);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Passes the coin click to CSBtnManager.
    /// </summary>
    void ClickShowCoins()
    {
        CSBtnManager.singleBtnManager.ClickShowCoins();
    }

    /// <summary>
    /// Passes the jade click to CSBtnManager.
    /// </summary>
    void ClickShowJade()
    {
        CSBtnManager.singleBtnManager.ClickShowJade();
    }

    /// <summary>
    /// Leaves the screen. If the dragon in use differs from preDragon, the change goes through a
    /// connection check and SelectDragon first. Otherwise the screen closes at once.
    /// </summary>
    void ClickDragonBackToShop()
    {
        if (preDragon != (byte)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName)  // 若要更换
        {
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnChangeSelectDragon;

                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnChangeSelectDragon(true);
            }
        }
        else  // 没更换
        {
            OnClickDragonBackToShop(true);
        }
    }
    /// <summary>
    /// Called once the connection check resolves. It sends SelectDragon with CSNinja.iDragonIndex,
    /// the zero-based index set by ChangeDragon or OnUnlockDragon.
    /// </summary>
    private void OnChangeSelectDragon(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
            PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event += OnSelectDragon;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.SelectDragon(PublicHolder.Instance.GlobalData.myId, (byte)CSNinja.singleNinja.iDragonIndex, true);
        }
    }

    /// <summary>
    /// Reads the select reply. Results 0 and −2 both apply the in-use dragon from column 1 and each
    /// dragon's state. Only 0 then closes the screen. −2 stays and refreshes the badges and stats,
    /// and any other code, including a failed parse (treated as 1), shows an error notice.
    /// </summary>
    private void OnSelectDragon(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            int _selectResult = 0;
            if (!int.TryParse(tab.Value[0][0], out _selectResult))
            {
                _selectResult = 1;
            }

            bool shouldContinue = _selectResult == 0 || _selectResult == -2;
            if (shouldContinue)
            {
                byte _dragonInUse = 0;
                if (!byte.TryParse(tab.Value[0][1], out _dragonInUse))
                {
                    _dragonInUse = 0;
                }
                PublicHolder.Instance.GlobalData.DragonInuse = (DragonName)(_dragonInUse + 1);

                // Dragon i reads column 2 + i. For a DragonKind of 5, i runs from 1 to 4 and reads
                // columns 3 to 6.
                for (int i = 1; i < PublicHolder.Instance.GlobalData.DragonKind; i++)
                {
                    PublicHolder.Instance.GlobalData.DragonList[i].Reset(tab.Value[0][2 + i]);
                }
            }

            switch (_selectResult)
            {
                case 0:
                    OnClickDragonBackToShop(true);
                    break;
                case -2:
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("数据异常，更换失败！", 2f);
                    CheckDragonLockState();
                    UpdateDragonView();
                    break;
                default:
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("发生未知错误，Error Code:" + _selectResult.ToString(), 2f);
                    break;
            }
        }
    }

    /// <summary>
    /// Closes the screen: restores the menu and updates this player's entries in the competition
    /// and friend lists. It then releases the dragon textures and destroys this object.
    /// </summary>
    private void OnClickDragonBackToShop(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;

        if (isSuccess)
        {
            CSBtnManager.singleBtnManager.ChangeAllMenuItemsState(true);
            // The models were placed under this panel by ShowDragon. Moving them to the camera's
            // parent keeps the Destroy below from destroying them too.
            for (int i = 0; i < CSNinja.singleNinja.Transporter.Length; i++)
            {
                CSNinja.singleNinja.Transporter[i].gameObject.SetActive(false);
                CSNinja.singleNinja.Transporter[i].parent = Camera.mainCamera.transform.parent;
            }

            // Updates this player's own entry, matched by myId, so ranking lists show the new
            // dragon without a reload.
            CSGlobalData.CompetitionProperty competitionMyData = PublicHolder.Instance.GlobalData.AllCompetitions.ListAllCompetition.Find(obj => { if (obj == null) return false;
                return obj.id == PublicHolder.Instance.GlobalData.myId; });
            if (competitionMyData != null)
            {
                competitionMyData.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
            }

            CSGlobalData.FriendProperty friendMyData = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find(obj => { if (obj == null) return false;
                return obj.id == PublicHolder.Instance.GlobalData.myId; });
            if (friendMyData != null)
            {
                friendMyData.dragon = PublicHolder.Instance.GlobalData.ninjaInUse.DragonName;
            }

            CSNinja.singleNinja.PlayAtMenuAnim();
            CSNinja.singleNinja.UpdateMenu1View();  // 必须保证SingleNinja的状态最新！

            // Releases the dragon textures before this object is destroyed.
            if (thePic != null)
            {
                GameObject.Destroy(thePic);
            }
            if (picDragon != null)
            {
                Resources.UnloadAsset(picDragon);
            }
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A dragon that has not been fed starts feeding, which needs at least 3 energy and a server
    /// round trip. A fed dragon collects its reward once the time has come, or shows a wait notice.
    /// Nothing happens with no feeds left and no pending feed.
    /// </summary>
    void ClickFeedDragon()
    {
        if (CurrentDraon != null
            && (CurrentDraon.FeedNum > 0 || CurrentDraon.HasFeed))
        {
            DicReward.Clear();

            if (!CurrentDraon.HasFeed)
            {
                // The energy check uses the local value. The server's reply to the feed later
                // resets the energy.
                if (PublicHolder.Instance.GlobalData.Energy.Energy < 3)
                {
                    CSBtnManager.singleBtnManager.ShowBuyEnergy();
                }
                else if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
                {
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;
                    PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickFeedDragon;

                    CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                    PublicHolder.Instance.GlobalData.EnableServer(false);
                }
                else
                {
                    OnClickFeedDragon(true);
                }
            }
            else
            {
                // The reward is collectable from TimeToGetReward onward. Before that, a wait
                // notice with the dragon's nickname is shown.
                if (DateTime.Now >= CurrentDraon.TimeToGetReward)
                {
                    if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
                    {
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;
                        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnGetFeedReward;

                        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                        PublicHolder.Instance.GlobalData.EnableServer(false);
                    }
                    else
                    {
                        OnGetFeedReward(true);
                    }
                }
                else
                {
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(CurrentDraon.NickName + "正在寻找宝物，请耐心等待！", 2f);
                }
            }
        }
    }

    /// <summary>
    /// Called once the connection check resolves. It sends GetDragonFeedReward for the shown
    /// dragon's zero-based index.
    /// </summary>
    private void OnGetFeedReward(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnGetFeedReward;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;
            PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event += OnGetDraonFeedReward;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.GetDragonFeedReward(PublicHolder.Instance.GlobalData.myId, (byte)((int)CurrentDraon.Name - 1), true);
        }
    }

    /// <summary>
    /// Keeps only the first amount per type. Example: a column-7 coin bonus of 50 followed by a
    /// type-5 coin reward of 30 leaves Coin at 50 in the dialog.
    /// </summary>
    private void AddRewardToDic(DailyRewardType _type, int _num)
    {
        if (!DicReward.ContainsKey(_type))
        {
            DicReward.Add(_type, _num);
        }
    }

    /// <summary>
    /// Reads the feed-reward reply. Result 0 applies feed state from columns 2, 3 and 10 and bank
    /// totals from 8 and 9. It also collects rewards: column 7 is a coin bonus, column 4 the reward
    /// type, 5 its amount and 6 the value passed to that item's store. A failed parse becomes −2
    /// and changes nothing.
    /// </summary>
    private void OnGetDraonFeedReward(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_GetDragonFeedReward_Event -= OnGetDraonFeedReward;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        string _strToReceive = string.Empty;

        if (isSuccess && tab != null)
        {
            int _result = -2;
            if (!int.TryParse(tab.Value[0][0], out _result))
            {
                _result = -2;
            }
            byte _dragonIdx = 0;
            switch (_result)
            {
                case 0:  // success
                    if (!byte.TryParse(tab.Value[0][1], out _dragonIdx))
                    {
                        _dragonIdx = 0;
                    }
                    // A byte is never negative. The upper check keeps dragon index + 1 inside
                    // DragonList's range.
                    if (_dragonIdx >= 0 && _dragonIdx < PublicHolder.Instance.GlobalData.DragonKind)
                    {
                        PublicHolder.Instance.GlobalData.DragonList[_dragonIdx + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][10]);

                        byte _rewardType = 0;
                        if (!byte.TryParse(tab.Value[0][4], out _rewardType))
                        {
                            _rewardType = 0;
                        }
                        int _rewardNum = 0;
                        if (!int.TryParse(tab.Value[0][5], out _rewardNum))
                        {
                            _rewardNum = 0;
                        }
                        int _rewardCoin = 0;
                        if (!int.TryParse(tab.Value[0][7], out _rewardCoin))
                        {
                            _rewardCoin = 0;
                        }
                        if (_rewardCoin > 0)
                        {
                            AddRewardToDic(DailyRewardType.Coin, _rewardCoin);
                        }
                        // Bank totals are reset after the coin bonus is recorded. This is
                        // independent of the typed reward below.
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][8], tab.Value[0][9], false);
                        if (_rewardNum > 0)
                        {
                            // Reward types 0–7 map to a dialog type and a store reset, each fed
                            // from column 6. An unknown type adds nothing.
                            switch (_rewardType)
                            {
                                case 0:
                                    AddRewardToDic(DailyRewardType.OpenRush, _rewardNum);
                                    CSNinja.singleNinja.ResetOpenItem(ItemName.OpenRush, tab.Value[0][6]);
                                    break;
                                case 1:
                                    AddRewardToDic(DailyRewardType.Paper, _rewardNum);
                                    CSNinja.singleNinja.ResetOpenItem(ItemName.Scroll, tab.Value[0][6]);
                                    break;
                                case 2:
                                    AddRewardToDic(DailyRewardType.Wind, _rewardNum);
                                    CSNinja.singleNinja.ResetOpenItem(ItemName.Boost, tab.Value[0][6]);
                                    break;
                                case 3:
                                    AddRewardToDic(DailyRewardType.Fire, _rewardNum);
                                    CSNinja.singleNinja.ResetOpenItem(ItemName.Fire, tab.Value[0][6]);
                                    break;
                                case 4:
                                    AddRewardToDic(DailyRewardType.Thunder, _rewardNum);
                                    CSNinja.singleNinja.ResetOpenItem(ItemName.Thunder, tab.Value[0][6]);
                                    break;
                                case 5:
                                    AddRewardToDic(DailyRewardType.Coin, _rewardNum);
                                    PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][6], false);
                                    break;
                                case 6:
                                    AddRewardToDic(DailyRewardType.Hammer, _rewardNum);
                                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][6]);
                                    break;
                                case 7:
                                    AddRewardToDic(DailyRewardType.Jade, _rewardNum);
                                    PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][6], false);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    break;
                case -1:  // not proper data or time
                    // Result −1 resyncs the feed state only when the reply has at least 11 fields,
                    // which is enough to read column 10.
                    if (tab.FieldCount >= 11)
                    {
                        if (!byte.TryParse(tab.Value[0][1], out _dragonIdx))
                        {
                            _dragonIdx = 0;
                        }
                        if (_dragonIdx >= 0 && _dragonIdx < PublicHolder.Instance.GlobalData.DragonKind)
                        {
                            PublicHolder.Instance.GlobalData.DragonList[_dragonIdx + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][10]);
                        }
                    }
                    // If column 1 was never parsed, _dragonIdx stays 0, so the nickname comes from
                    // DragonList[1].
                    _strToReceive = PublicHolder.Instance.GlobalData.DragonList[_dragonIdx + 1].NickName + "正在寻找宝物，请耐心等待！";
                    break;
                default:
                    break;
            }

            // Refreshes the feed panel for every reply that reaches this point, including failed
            // ones.
            ShowFeedState();
            
            if (DicReward.Count > 0)
            {
                // Random.Range with int bounds returns 0 to 7, and the default case covers 7, so
                // eight location texts are equally likely.
                int _rndForContent = UnityEngine.Random.Range(0, 8);
                string contentForReward = string.Empty;
                switch (_rndForContent)
                {
                    case 0:
                        contentForReward = "你的XX在山后头的鸡窝里找到了：";
                        break;
                    case 1:
                        contentForReward = "你的XX在神隐之林深处找到了：";
                        break;
                    case 2:
                        contentForReward = "你的XX在霸王龙的巢穴里找到了：";
                        break;
                    case 3:
                        contentForReward = "你的XX在竹林中熊猫家里找到了：";
                        break;
                    case 4:
                        contentForReward = "你的XX在湖边的山洞里找到了：";
                        break;
                    case 5:
                        contentForReward = "你的XX在玉狐族的神社里找到了：";
                        break;
                    case 6:
                        contentForReward = "你的XX在金城的塔顶找到了：";
                        break;
                    default:
                        contentForReward = "你的XX在忍者学校的密室里找到了：";
                        break;
                }
                // Puts the shown dragon's nickname into the chosen location text.
                contentForReward = contentForReward.Replace("XX", CurrentDraon.NickName);

                // Creates a new reward dialog from the prefab, filled with this reply's collected
                // rewards.
                GameObject theDialog = (GameObject)GameObject.Instantiate(ObjReward);
                theDialog.GetComponent<CSRewardDialog>().ShowReward(DicReward, string.Empty, string.Empty);
                theDialog.GetComponent<CSRewardDialog>().ShowTitleAndContent("寻宝完成！", contentForReward);
            }
        }

        if (!string.IsNullOrEmpty(_strToReceive))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(_strToReceive, 2f);
        }
    }

    /// <summary>
    /// Called once the connection check resolves. It sends FeedDragon for the shown dragon's
    /// zero-based index and waits for OnFeedDragon.
    /// </summary>
    private void OnClickFeedDragon(bool isSuccess)
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFeedDragon;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;
            PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event += OnFeedDragon;

            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.FeedDragon(PublicHolder.Instance.GlobalData.myId, (byte)((int)CurrentDraon.Name - 1), true);
        }
    }

    /// <summary>
    /// Reads the feed reply. Result 0 plays the level-up clip, counts the activity, clears the feed
    /// badge the first time and plays the dragon's sound. Results 0, −2 and −3 resync feed state
    /// and energy from columns 1–6. A failed parse becomes −1 and only shows a notice.
    /// </summary>
    private void OnFeedDragon(bool isSuccess, DataFormat.Table tab)
    {
        PublicHolder.Instance.NetworkCallback.Callback_FeedDragon_Event -= OnFeedDragon;

        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        string _strToReceive = string.Empty;

        if (isSuccess && tab != null)
        {
            int _feedResult = 0;
            if (!int.TryParse(tab.Value[0][0], out _feedResult))
            {
                _feedResult = -1;
            }
            switch (_feedResult)
            {
                case 0:
                    CSNinja.singleNinja.DragonAnim.animation.Play("lvlup");
                    _strToReceive = "已成功喂食！";
                    PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.FeedDragon, 1);

                    // The first successful feed records isClickFeedDragon in PlayerPrefs, so
                    // ShowSelf stops showing the feed badge.
                    if (PlayerPrefs.GetString("isClickFeedDragon", "0") == "0")
                    {
                        PlayerPrefs.SetString("isClickFeedDragon", "1");
                        TrFeedNewLogo.localScale = Vector3.zero;
                    }

                    if (CurrentDraon != null)
                    {
                        switch (CurrentDraon.Name)
                        {
                            case DragonName.BlackDragon:
                                CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
                                break;
                            case DragonName.GreenDragon:
                                CSAudioControl.singleAudio.PlayAu_GreenDragonSound();
                                break;
                            case DragonName.CuteDragon:
                                CSAudioControl.singleAudio.PlayAu_CuteDragonSound();
                                break;
                            case DragonName.Phenix:
                                CSAudioControl.singleAudio.PlayAu_PhenixSound();
                                break;
                            default:
                                break;
                        }
                    }

                    break;
                case -2:
                    _strToReceive = "喂食失败！";
                    break;
                case -1:
                    _strToReceive = "当前宠物龙未解锁！";
                    break;
                case -3:
                    _strToReceive = "喂食次数已达上限!";
                    break;
            }

            if (_feedResult == 0 || _feedResult == -2 || _feedResult == -3)
            {
                byte _dragonIdx = 0;
                if (!byte.TryParse(tab.Value[0][1], out _dragonIdx))
                {
                    _dragonIdx = 0;
                }
                if (_dragonIdx >= 0 && _dragonIdx < PublicHolder.Instance.GlobalData.DragonKind)
                {
                    PublicHolder.Instance.GlobalData.DragonList[_dragonIdx + 1].ResetFeedState(tab.Value[0][2], tab.Value[0][3], tab.Value[0][6]);
                    PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][4], tab.Value[0][5]);

                    ShowFeedState();
                }
            }
        }

        if (!string.IsNullOrEmpty(_strToReceive))
        {
            CSReceiveRewardDialog.Instance.ShowReceivedWord(_strToReceive, 2f);
        }
    }

    /// <summary>
    /// Refreshes the menu's feed-reward count, and drops the select-flow handlers in case the
    /// screen closes while that request is still pending.
    /// </summary>
    void OnDestroy()
    {
        CSBtnManager.singleBtnManager.ShowDragonFeedRewardNum();

        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnChangeSelectDragon;
        PublicHolder.Instance.NetworkCallback.Callback_SelectDragon_Event -= OnSelectDragon;
    }
}
