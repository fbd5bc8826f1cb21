/*
 * Shows one activity entry in a scrolling list and lets the player claim its reward. UpdateView
 * reads the ActivityUnit held in mDataHold and spawns a reward icon prefab chosen by GiftLooking.
 * It then shows the progress bar, the claim button, or neither. A tap first checks the connection
 * with HeartBeat; if that fails it calls EnableServer(false) and waits for NetStatusChangedEvent,
 * then sends TakeSystemActivityReward and waits for its reply event. The reply handler parses one
 * result row, updates the bank, item and treasure counts, collects positive gains into DicReward
 * for a reward dialog, and removes the activity from ActSystem.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSActivityUnit : CCListItem
{
    public GameObject[] Rewards;
    /// <summary>
    /// Reward icon instance currently parented under this item; UpdateView compares its name with
    /// GiftLooking to decide whether to rebuild it.
    /// </summary>
    GameObject theReward = null;
    public SpriteText STTitle;
    public SpriteText STContent;
    public SpriteText STProgress;
    public Transform TrProgress;
    public Transform TrActivityProgress;
    public UIButton BtnReward;
    /// <summary>
    /// Prefix placed before the percentage text in STProgress.
    /// </summary>
    public string sProgress;
    public GameObject ObjReward;
    public SpriteText STRewardState;

    /// <summary>
    /// Gains from the latest claim reply, keyed by reward type; replaced with a new dictionary at
    /// the start of each reply, so a dialog only lists what that claim granted.
    /// </summary>
    Dictionary<DailyRewardType, int> DicReward = new Dictionary<DailyRewardType, int>();
	
    /// <summary>
    /// List refresh hook; all drawing happens in UpdateView.
    /// </summary>
    public override void RefeshItemContent(){
        UpdateView();
    }
	
    public void UpdateView(){
        // Data that is null or not an ActivityUnit leaves the view untouched.
        CSGlobalData.ActivityUnit _data = this.mDataHold as CSGlobalData.ActivityUnit;

        if(_data == null){
            return;
        }

        // Cleared on every refresh so a reused list item does not keep an older status text.
        STRewardState.Text = string.Empty;
		
        if(theReward != null){
            // The icon is kept only while its object name contains "S" + GiftLooking's text + "_";
            // otherwise it is replaced. GenReward also unregisters the old sprite before spawning
            // the new one.
            if(!theReward.name.Contains("S" + _data.GiftLooking.ToString() + "_")){
                MonoBehaviour.Destroy(theReward);
                GenReward();
            }
        }else{
            GenReward();
        }
		
        // Rebound on every refresh so the button always calls this item's handler.
        BtnReward.SetInputDelegate(ClickReadActivityBtn);
		

        STTitle.Text = _data.ActivityTitle;
        STContent.Text = _data.ActivityContent;

        // Three display states: without a gift code both the bar and the button are hidden;
        // RewardStatus 3 shows only the claim button; any other status shows only the progress
        // bar.
        if(_data.HasGiftCode){
            if(_data.RewardStatus == 3){
                TrProgress.localScale = Vector3.zero;
                BtnReward.transform.localScale = Vector3.one;
            }else{
                TrProgress.localScale = Vector3.one;
                BtnReward.transform.localScale = Vector3.zero;

                // Percentage is CurrentAmount*100/TotalAmount formatted with no decimals; for
                // example, 3 of 4 gives "75%" after the sProgress prefix.
                STProgress.Text = sProgress + (_data.CurrentAmount * 100 /_data.TotalAmount).ToString("n0") + "%" ;
                // The bar is driven with the raw amounts rather than the computed percentage.
                TrActivityProgress.GetComponent<CSProgress>().ShowProgress(_data.CurrentAmount, _data.TotalAmount, false, 0f, false);
            }
        }else{
            TrProgress.localScale = Vector3.zero;
            BtnReward.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Unregisters the old icon's sprite before destroying it, then builds a fresh icon from the
    /// Rewards prefabs.
    /// </summary>
    void GenReward(){
        if(theReward != null){
            this.RemoveSpriteObject(theReward.GetComponent<PackedSprite>());
            MonoBehaviour.Destroy(theReward);
        }
        // Clamping maps out-of-range GiftLooking values to the nearest prefab. For example, 5 with
        // three prefabs picks index 2, and a negative value picks index 0. Rewards must hold at
        // least one prefab.
        theReward = (GameObject)Instantiate( Rewards[ Mathf.Clamp( (int)this.Activity.GiftLooking, 0, this.Rewards.Length-1 ) ] );
        theReward.transform.parent = this.transform;
        // Fixed local offset that places the icon inside the item.
        theReward.transform.localPosition = new Vector3(-85,3,-1);
		
        // Pairs with the RemoveSpriteObject call above, so the item only ever tracks the current
        // icon.
        this.AddSpriteObject(theReward.GetComponent<PackedSprite>());
    }

    /// <summary>
    /// Same cast as in UpdateView; yields null when the held data is not an ActivityUnit.
    /// </summary>
    public CSGlobalData.ActivityUnit Activity{
        get{
            return this.mDataHold as CSGlobalData.ActivityUnit;
        }
    }

    /* get activity reward */
    void ClickReadActivityBtn(ref POINTER_INFO ptr){
        // Only taps act; other pointer events fall through.
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP){
            return;
        }
        if(Activity == null){
            return;
        }

        // Without a live connection, the handler is removed and re-added so it is subscribed at
        // most once. After EnableServer(false), OnClickReadActivityBtn runs when the network
        // status next changes; with a live connection it runs right away.
        if(!PublicHolder.Instance.GlobalData.client.HeartBeat()){
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickReadActivityBtn;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickReadActivityBtn;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }else{
            OnClickReadActivityBtn(true);
        }
    }

    /// <summary>
    /// Unsubscribes first so the reconnect result is handled once per tap; on failure the wait
    /// circle is hidden and nothing is sent.
    /// </summary>
    void OnClickReadActivityBtn(bool isSuccess){
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickReadActivityBtn;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        if(isSuccess){
            // The same remove-then-add pattern keeps a single subscription for the reply.
            PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= this.OnTakeSystemActivityReward;
            PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event += this.OnTakeSystemActivityReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            // The request carries the player's id and this activity's id.
            PublicHolder.Instance.GlobalData.client.TakeSystemActivityReward(
                PublicHolder.Instance.GlobalData.myId,
                Activity.ActivityId, 
                true);

        }
    }

    /// <summary>
    /// 接收活动奖励.
    /// </summary>
    void OnTakeSystemActivityReward(bool isSuccess, DataFormat.Table tab){
        // Unsubscribes on arrival so replies for other activities do not reach this item.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_TakeSystemActivityReward_Event -= this.OnTakeSystemActivityReward;

        string sReceiveErr = string.Empty;
        DicReward = new Dictionary<DailyRewardType, int>();

        string sTitleDialog = string.Empty;
        string sContentDialog = string.Empty;

        // Only a successful, non-empty table is processed; row 0 holds every field by column.
        if(isSuccess && tab != null && tab.Value != null && tab.Value.Count > 0){
            int _errCode = 0;
           // Column 0 is the result code; unparsable text becomes -1, which yields the error
           // message. Codes other than -1 and 0 grant nothing and show nothing, but still fall
           // through to removing the activity below.
           if(!int.TryParse(tab.Value[0][0], out _errCode)){
                _errCode = -1;
            }
            switch (_errCode) {
                case -1: //parse failed
                    sReceiveErr = "活动奖励不存在!";
                    break;
                case 0: // get success
                    {
                        // Columns pair a gain with a new total: 1 jade gain, 3 coin gain (bank
                        // reset from columns 4 and 2), 5/6 boost, 7/8 fire, 9/10 thunder, 11/12
                        // scroll, 13/14 rush, 15/16 hammer. Then 17 is the feather gain, 18 a fame
                        // total, 19/20 the dialog title and content, and 21 the fame gain.
                        // Unparsable gains count as 0.
                        uint _addJade = 0;
                        if(!uint.TryParse(tab.Value[0][1], out _addJade)){
                            _addJade = 0;
                        }
                        // Bank.Reset receives column 4 first, then column 2.
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][2], true);
                        uint _addCoin = 0;
                        if(!uint.TryParse(tab.Value[0][3], out _addCoin)){
                            _addCoin = 0;
                        }
                        byte _addGift = 0;
                        if(!byte.TryParse(tab.Value[0][5], out _addGift)){
                            _addGift = 0;
                        }
                        CSNinja.singleNinja.ResetOpenItem(ItemName.Boost, tab.Value[0][6]);
                        byte _addFire = 0;
                        if(!byte.TryParse(tab.Value[0][7], out _addFire)){
                            _addFire = 0;
                        }
                        CSNinja.singleNinja.ResetOpenItem(ItemName.Fire, tab.Value[0][8]);
                        int _addLightning = 0;
                        if(!int.TryParse(tab.Value[0][9], out _addLightning)){
                            _addLightning = 0;
                        }
                        CSNinja.singleNinja.ResetOpenItem(ItemName.Thunder, tab.Value[0][10]);
                        int _addBomb = 0;
                        if(!int.TryParse(tab.Value[0][11], out _addBomb)){
                            _addBomb = 0;
                        }
                        CSNinja.singleNinja.ResetOpenItem(ItemName.Scroll, tab.Value[0][12]);
                        byte _addRush = 0;
                        if(!byte.TryParse(tab.Value[0][13], out _addRush)){
                            _addRush = 0;
                        }
                        CSNinja.singleNinja.ResetOpenItem(ItemName.OpenRush, tab.Value[0][14]);
                        byte _addHammer = 0;
                        if(!byte.TryParse(tab.Value[0][15], out _addHammer)){
                            _addHammer = 0;
                        }
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][16]);
                        ushort _addFeather = 0;
                        if(!ushort.TryParse(tab.Value[0][17], out _addFeather)){
                            _addFeather = 0;
                        }
                        uint _curfame = 0;
                        if(!uint.TryParse(tab.Value[0][18], out _curfame)){
                            _curfame = 0;
                        }
                        // Column 18 is written as HavePiece of DragonList entry 4, so that list
                        // needs at least five entries.
                        PublicHolder.Instance.GlobalData.DragonList[4].HavePiece = _curfame;
                        uint _addFame = 0;
                        if(!uint.TryParse(tab.Value[0][21], out _addFame)){
                            _addFame = 0;
                        }
                        sTitleDialog = tab.Value[0][19];
                        sContentDialog = tab.Value[0][20];

                        // Only positive gains are listed; the bomb gain is shown as Paper and the
                        // gift gain as Wind.
                        if(_addJade > 0){
                            AddRewardToDic(DailyRewardType.Jade, (int)_addJade);
                        }
                        if(_addCoin > 0){
                            AddRewardToDic(DailyRewardType.Coin, (int)_addCoin);
                        }
                        if(_addBomb > 0){
                            AddRewardToDic(DailyRewardType.Paper, _addBomb);
                        }

                        if(_addGift > 0){
                            AddRewardToDic(DailyRewardType.Wind, _addGift);
                        }
                        if(_addFire > 0){
                            AddRewardToDic(DailyRewardType.Fire, _addFire);
                        }
                        if(_addLightning > 0){
                            AddRewardToDic(DailyRewardType.Thunder, _addLightning);
                        }
                        if(_addRush > 0){
                            AddRewardToDic(DailyRewardType.OpenRush, _addRush);
                        }
                        if(_addHammer > 0){
                            AddRewardToDic(DailyRewardType.Hammer, _addHammer);
                        }
                        if(_addFeather > 0){
                            AddRewardToDic(DailyRewardType.Feather, _addFeather);
                        }
                        if(_addFame > 0){
                            AddRewardToDic(DailyRewardType.Fame, (int)_addFame);
                        }
                        break;
                    }
                default:
                    break;
            }

            // Runs for every parsed code, including -1, so the entry leaves the activity list even
            // when no reward was granted; the daily mission panel is refreshed if it exists.
            PublicHolder.Instance.GlobalData.ActSystem.RemoveActivityUnit(this.Activity.Idx);

            if(CSBtnManager.singleBtnManager.theDailyMission != null)
            {
                CSBtnManager.singleBtnManager.theDailyMission.GetComponent<CSDailyMission>().UpdateActivity();
            }
        }else{
            // A failed or empty reply only logs; DicReward stays empty, so no dialog appears.
            print(" get activity reward fail;..");
        }
        // DicReward is renewed for each reply, so only what this claim granted is shown.
        if(DicReward.Count > 0){
            // A fresh dialog is spawned from the ObjReward prefab for each claim that granted
            // something.
            GameObject tTemp = (GameObject)Instantiate(ObjReward);
            CSRewardDialog tScriptReward = tTemp.GetComponent<CSRewardDialog>();
            tScriptReward.ShowReward(DicReward, sTitleDialog, sContentDialog);
        }
        // The error text stays on screen for 2 seconds.
        if(!string.IsNullOrEmpty(sReceiveErr)){
            CSReceiveRewardDialog.Instance.ShowReceivedWord(sReceiveErr, 2f);
        }
    }

    /// <summary>
    /// Keeps the first value for a type; each type is added at most once per reply anyway.
    /// </summary>
    void AddRewardToDic(DailyRewardType _type, int _num){
        if(!DicReward.ContainsKey(_type)){
            DicReward.Add(_type, _num);
        }
    }
}
