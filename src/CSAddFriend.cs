/*
 * Panel attached to the main camera for adding a friend by a typed ID, showing invite-count reward
 * boards, and switching to an invite list of social-network friends. The player types an ID on a
 * number-pad keyboard; ClickAddFriend converts it with Decrypt, checks it, then sends
 * AddFriendWithID after a HeartBeat check or a reconnect wait. Network callbacks only set
 * isAddFriend or isAddFriendFail and iFailIndex, and Update turns these flags into messages on the
 * next frame. OnEnable computes iCurrentFriend and builds the reward boards, and OnDestroy drops
 * any pending network subscriptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSAddFriend : MonoBehaviour {
    /// <summary>
    /// Local position the panel takes once parented to the camera.
    /// </summary>
    public Vector3 vPosOnCamera;

    /// <summary>
    /// True while the on-screen keyboard is open; Update polls it each frame.
    /// </summary>
    bool isKeyBoard = false;
    TouchScreenKeyboard keyBoard;
    public SpriteText STFriendID;
    public SpriteText STMyID;

    /// <summary>
    /// Board prefabs by tier; the final element is always used as the last board in every layout.
    /// </summary>
    public GameObject[] AllReardBoard;
    public Transform TrLeft;
    public Transform TrRight;
    /// <summary>
    /// Tier from 0 to 7 chosen by GetBoardIdx.
    /// </summary>
    int iBoardIndex = 0;

    /// <summary>
    /// Needs at least three slots, filled by InitRewardBoard and read by ShowRewardProgress.
    /// </summary>
    public GameObject[] theRewardBoard;
    public GameObject theReward0;
    public GameObject theReward1;

    public Transform TrGuestInvite;
    public Transform TrChangeToYixinInvite;
    public Transform TrYixinInvite;
    public CCNumericSprite STInvitedNum;
    public CCScrollList SLYixinInvite;
    public SpriteText STNoFriendInvited;

    /// <summary>
    /// Friend count that drives the tier, the board progress and STInvitedNum.
    /// </summary>
    int iCurrentFriend = 0;

    /// <summary>
    /// Decrypted target id, shared between ClickAddFriend and the later OnClickAddFriend.
    /// </summary>
    uint id = 0;
    string friendID;
    /// <summary>
    /// Set by network callbacks and consumed by Update.
    /// </summary>
    bool isAddFriend = false;
    bool isAddFriendFail = false;
    /// <summary>
    /// -6 and -5 are set locally; other values are server result codes, and AddFriendFail maps them
    /// to messages.
    /// </summary>
    int iFailIndex = 0;

    List<CSSocialGuyInfo> ListYixin;

    // Use this for initialization
    void Start () {
        // Parenting to the camera keeps the panel fixed on screen.
        this.transform.parent = Camera.mainCamera.transform;
        this.transform.localPosition = this.vPosOnCamera;
    }
	
    // Update is called once per frame
    void Update () {

        // The failure flag is handled before the success flag, and each flag is cleared when
        // handled.
        if(isAddFriendFail){
            isAddFriendFail = false;
            AddFriendFail();
        }

        if(isAddFriend){
            OnAddFriend();
            isAddFriend = false;
        }
        if(isKeyBoard){
            if(keyBoard != null){
                // Caps input at 10 characters and writes the cut text back to the keyboard, so
                // further typing starts from the trimmed value.
                if(keyBoard.text.Length > 10){
                    keyBoard.text = keyBoard.text.Substring(0, 10);
                }
                STFriendID.Text = keyBoard.text;
            }
            // Once the keyboard is closed, finished or cancelled, the left panel slides back to y
            // 0, undoing the lift made in ClickEnterFriendID.
            if(keyBoard == null || keyBoard.done || keyBoard.wasCanceled){
                isKeyBoard = false;
                keyBoard = null;
                iTween.Stop(TrLeft.gameObject);
                iTween.MoveTo(TrLeft.gameObject, 
                              iTween.Hash("y", 0,
                                          "time", 0.5f, 
                                          "islocal",true));
            }
        }
    }

    void OnEnable(){
        // Takes the larger of iTotalFriendAdd and the friend list count minus one. For example, 4
        // and a list of 6 give max(4, 5) = 5.
        iCurrentFriend = Mathf.Max(PublicHolder.Instance.GlobalData.iTotalFriendAdd, PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count - 1);
        print(" i current have friend count is " + iCurrentFriend.ToString());
        iBoardIndex = GetBoardIdx();
        InitRewardBoard(iBoardIndex);

        // For mySnType 0 any keyboard state is cleared.
        if(PublicHolder.Instance.GlobalData.mySnType == 0){ //1-MOBAGE 2-易信
            keyBoard = null;
            isKeyBoard = false;
        }
        // The switch-to-invite button is shown only for mySnType 1 or 2.
        if(PublicHolder.Instance.GlobalData.mySnType == 1 ||
           PublicHolder.Instance.GlobalData.mySnType == 2 ){ //1-MOBAGE 2-易信
            TrChangeToYixinInvite.localScale = Vector3.one;
        }else{
            TrChangeToYixinInvite.localScale = Vector3.zero;
        }

        // Shows Encrypt(myId); ClickAddFriend applies Decrypt to whatever number is typed.
        STMyID.Text = PublicHolder.Instance.GlobalData.Encrypt(PublicHolder.Instance.GlobalData.myId).ToString();
        STFriendID.Text = string.Empty;

        STInvitedNum.Text = iCurrentFriend.ToString();
    }

    /// <summary>
    /// Thresholds: below 3 gives 0, 3–4 gives 1, 5–9 gives 2, then one tier per 5 friends up to
    /// 25–29 giving 6, and 30 or more gives 7. For example, 12 friends give tier 3.
    /// </summary>
    int GetBoardIdx(){
        int _idx = 0;
        if(iCurrentFriend < 3){
            _idx = 0;
        }else if(iCurrentFriend < 5){
            _idx = 1;
        }else if(iCurrentFriend < 10){
            _idx = 2;
        }else if(iCurrentFriend < 15){
            _idx = 3;
        }else if(iCurrentFriend < 20){
            _idx = 4;
        }else if(iCurrentFriend < 25){
            _idx = 5;
        }else if(iCurrentFriend < 30){
            _idx = 6;
        }else{
            _idx = 7;
        }
        return _idx;
    }

    /// <summary>
    /// 初始化奖励界面
    /// </summary>
    void InitRewardBoard(int _idx){
        // Tiers 0–4 show three boards, tier 5 two and tier 6 one. Tier 7 shows none, hides the
        // right column and shifts the left panel.
        int _num = 0;
        if(_idx <= 4){
            _num = 3;
        }else if(_idx == 5){
            _num = 2;
        }else if(_idx == 6){
            _num = 1;
        }else{
            TrRight.localScale = Vector3.zero;
            TrLeft.localPosition = new Vector3(-20, 0, 0);
            return;
        }
        for(int i=0; i<_num; i++){
            print("obj idx is " + i.ToString());
            GameObject _newObj = null;
            // Every board but the last comes from AllReardBoard[_idx+i], and the last is the final
            // prefab. Tier 2 uses prefabs 2 and 3, then the last; tier 5 uses prefab 5, then the
            // last.
            if(i != _num - 1){
                _newObj = (GameObject)Instantiate(AllReardBoard[_idx+i], this.transform.position, Quaternion.identity);
            }else{
                _newObj = (GameObject)Instantiate(AllReardBoard[AllReardBoard.Length-1], this.transform.position, Quaternion.identity);
            }
            theRewardBoard[i] = _newObj;
            theRewardBoard[i].transform.parent = TrRight;
            // Boards stack 30 units apart from y 15: 15, -15, -45.
            theRewardBoard[i].transform.localPosition = new Vector3(10, (15 - i*30), 0);
        }
        ShowRewardProgress();
    }

    void ShowRewardProgress(){
        // Each board shows iCurrentFriend against a fixed goal of 30; empty slots are skipped.
        for(int i=0; i<3; i++){
            if(theRewardBoard[i] != null){
                theRewardBoard[i].GetComponent<CSProgress>().ShowProgress(iCurrentFriend, 30, false, 0, false);
            }
        }
    }

    /// <summary>
    /// 点击输入好友ID
    /// </summary>
    void ClickEnterFriendID(){
        // Ignored while the keyboard is already open; the left panel slides up 50 to make room for
        // it.
        if(!isKeyBoard){
            iTween.Stop(TrLeft.gameObject);
            iTween.MoveTo(TrLeft.gameObject, 
                          iTween.Hash("y", 50,
                                      "time", 0.5f, 
                                      "islocal",true));

            keyBoard = TouchScreenKeyboard.Open(string.Empty, 
                                                     TouchScreenKeyboardType.NumberPad);

            isKeyBoard = true;
            STFriendID.Text = string.Empty;
        }
    }
    void ShowKeyBoard(){
    }

    /// <summary>
    /// add friend 
    /// </summary>
    void ClickAddFriend(){
        // Reads the text that Update copied from the keyboard.
        friendID = STFriendID.text;
        // Empty or non-numeric input, or input that overflows uint, fails with -6.
        if(!uint.TryParse(friendID, out id))
        {
            print("not valid id");
            isAddFriendFail = true;
            iFailIndex = -6;
            return;
        }
        print("in add friend");
        // The typed number is in the form shown by Encrypt, so Decrypt recovers the raw id;
        // matching myId fails with -5.
        id = PublicHolder.Instance.GlobalData.Decrypt(id);
        if( id == PublicHolder.Instance.GlobalData.myId ){
            iFailIndex = -5;
            isAddFriendFail = true;
            return;
        }

        //send to server
        if(!PublicHolder.Instance.GlobalData.client.HeartBeat()){
            // Same reconnect pattern as elsewhere: a single subscription, a wait circle, then
            // OnClickAddFriend runs on the next network status change.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAddFriend;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAddFriend;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }else{
            OnClickAddFriend(true);
        }
    }

    /// <summary>
    /// Unsubscribes so it runs once; the request is sent only when the connection came up.
    /// </summary>
    void OnClickAddFriend(bool isSuccess){
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickAddFriend;
        if(isSuccess){
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= this.OnAddFriendWithID;
            PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event += this.OnAddFriendWithID;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.AddFriendWithID(PublicHolder.Instance.GlobalData.myId, id, true);
        }
    }

    /// <summary>
    /// Only sets flags; the message is shown from Update on the following frame.
    /// </summary>
    void OnAddFriendWithID(bool isSuccess, DataFormat.Table tab){
        if(tab != null && tab.Value != null && tab.Value.Count > 0){
            print(" add friend success" + tab.Value[0][0]);
        }
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= this.OnAddFriendWithID;
        if(isSuccess && tab != null){
            int _addFriendtype = 0;
            if(!int.TryParse(tab.Value[0][0], out _addFriendtype)){
                print("Add friend error " + tab.Value[0][0]);
            }else{
                // Codes 0 and -2 are both treated as an invitation sent; any other parsed code is
                // stored for AddFriendFail.
                if(_addFriendtype == 0 || _addFriendtype == -2){
                    isAddFriend = true;
                }else{
                    isAddFriendFail = true;
                    iFailIndex = _addFriendtype;
                }
            }
        }
    }

    void AddFriendFail(){
        print(" add friend fail index is " + this.iFailIndex.ToString());
        string _tempShow = string.Empty;
        // -6 and -5 come from local checks; -1, -3 and -7 come from the server; any other code
        // gets the generic message. Each message shows for 3 seconds, then the input is cleared.
        switch(iFailIndex){
        case -6:
            _tempShow = "ID非法";
            break;
        case -1:
            _tempShow = "已经是好友关系";
            break;
        case -3:
            _tempShow = "对方己向你发送了请求，请到主界面查看消息";
            break;
        case -5:
            _tempShow = "不能添加自己为好友";
            break;
        case -7:
            _tempShow = "对方也是易信用户，请前往易信客户端添加其为好友！";
            break;
        default:
            _tempShow = "添加好友错误";
            break;
        }
        CSReceiveRewardDialog.Instance.ShowReceivedWord(_tempShow, 3);

        STFriendID.Text = string.Empty;
    }

    /// <summary>
    /// The confirmation quotes the ID as the player typed it, not the decrypted id.
    /// </summary>
    public void OnAddFriend(){
        //feedback
        CSReceiveRewardDialog.Instance.ShowReceivedWord("已向ID为 " + friendID + "  的玩家发出邀请，等待对方确认", 3);

        STFriendID.Text = string.Empty;

    }
    
    /// <summary>
    /// Acts only on the Channel_Yixin channel type; a player whose mySnType is not 1 or 2 is sent
    /// to OnGuestToYixinLogin instead.
    /// </summary>
    void ClickChangeToYixinInvite(){
        if(PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin){
            if(PublicHolder.Instance.GlobalData.mySnType == 1 ||
               PublicHolder.Instance.GlobalData.mySnType == 2 ){ //1-MOBAGE  //2-YIXIN
                // The guest panel slides up, and the invite panel slides in 0.2 seconds later.
                iTween.MoveTo(TrGuestInvite.gameObject,
                              iTween.Hash(
                    "y", 300, 
                    "time", 0.5f,
                    "islocal", true));
                iTween.MoveTo(TrYixinInvite.gameObject,
                              iTween.Hash(
                    "y", 0, 
                    "time", 0.5,
                    "delay", 0.2,
                    "islocal", true));
                TrYixinInvite.gameObject.SetActive(true);
                // Copies NotInGameFriends, then removes anyone already in the friend list with the
                // same SnType and a trimmed SnID equal to the trimmed ID.
                ListYixin = new List<CSSocialGuyInfo>(PublishChannelHandler.Singleton.NotInGameFriends.Values);
                ListYixin.RemoveAll((obj) => {
                    CSGlobalData.FriendProperty _tempFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Find((innerObj) => {
                        if(innerObj != null){
                            return innerObj.SnType == PublicHolder.Instance.GlobalData.mySnType
                                && innerObj.SnID.Trim().Equals(obj.ID.Trim());
                        }else{
                            return false;
                        }
                    });
                    if(_tempFriend != null){
                        return true;
                    }
                    return false;
                });
                ListYixin.Sort(new SocialGuyCompareByInviteState());
                // With nothing left, the list is hidden and STNoFriendInvited is shown instead.
                if(ListYixin != null && ListYixin.Count > 0){
                    SLYixinInvite.gameObject.SetActive(true);
                    STNoFriendInvited.renderer.enabled = false;
                    SLYixinInvite.SetDataSource<CSSocialGuyInfo>(ListYixin);
                    SLYixinInvite.MakeDirty();
                }else{
                    SLYixinInvite.gameObject.SetActive(false);
                    STNoFriendInvited.renderer.enabled = true;
                }
            }else{
                CSNinja.singleNinja.OnGuestToYixinLogin();
            }
        }
    }

    /// <summary>
    /// Reverses the slide; the invite panel is deactivated only after its move completes, through
    /// the oncomplete call to DeactiveYixinInvite.
    /// </summary>
    void ClickBackToNormalInvite(){
        iTween.MoveTo(TrYixinInvite.gameObject,
                      iTween.Hash(
            "y", -300, 
            "time", 0.5f,
            "islocal", true, "oncomplete","DeactiveYixinInvite",
            "oncompletetarget",this.gameObject));
        iTween.MoveTo(TrGuestInvite.gameObject,
                      iTween.Hash(
            "y", 0, 
            "time", 0.5,
            "delay", 0.2,
            "islocal", true));
    }

    void DeactiveYixinInvite(){
        TrYixinInvite.gameObject.SetActive(false);
    }
	
    /// <summary>
    /// Destroying the panel triggers OnDestroy, which drops the network subscriptions.
    /// </summary>
    void ClickCloseAddFriend(){
        if(keyBoard != null){
            keyBoard = null;
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Orders by IsInvited's own CompareTo, then by Name; if either side is null the two count as
    /// equal.
    /// </summary>
    public class SocialGuyCompareByInviteState : IComparer<CSSocialGuyInfo>
    {
        public int Compare(CSSocialGuyInfo _left, CSSocialGuyInfo _right){
            if(_left == null || _right == null){
                return 0;
            }
            if(_left.IsInvited.CompareTo(_right.IsInvited) == 0){
                return _left.Name.CompareTo(_right.Name);
            }else{
                return _left.IsInvited.CompareTo(_right.IsInvited);
            }
        }
    }

    /// <summary>
    /// Removes both handlers so a late reply or status change is not delivered to a destroyed
    /// panel.
    /// </summary>
    void OnDestroy(){
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickAddFriend;
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= this.OnAddFriendWithID;
    }

}
