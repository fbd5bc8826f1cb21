/*
 * Drives a name-entry panel used both for first naming and, when isReNameNinja is set, for
 * renaming. The panel attaches to the main camera, slides up and opens the touch keyboard, and
 * Update mirrors the keyboard text into the label while capping it at ten weighted units, then
 * slides back when the keyboard closes. Confirming checks the connection with a heartbeat. If the
 * heartbeat fails, the nickname request waits for the next network-status event; otherwise it goes
 * out at once. OnSetNickname reads a state code from the reply table and updates the stored
 * nickname and bank, or shows an error. The trimmed name is kept in pendingNickName so the reply
 * handler stores exactly what was sent.
 */
using UnityEngine;
using System;

public class CSNameNinja : MonoBehaviour {

    public Vector3 vPosOnCamera;
    private string ninjaName = string.Empty;
    private TouchScreenKeyboard keyBoard;
    public SpriteText STUserName;
    private bool isKeyBoard = false;
    private int iPreMaxLength;
    public bool isReNameNinja = false;
    public CSSetting csSetting;
    public Transform TrCloseBtn;
    /// <summary>
    /// Trimmed name captured in ClickNameBoardOK; SetNickname sends it and a successful reply saves
    /// it as myNickName.
    /// </summary>
    private string pendingNickName = string.Empty;
	// Use this for initialization
	void Start () 
	{
        if (!isReNameNinja)
        {
            // A first-time name starts from the channel player's name, while a rename starts
            // empty.
            ninjaName = PublishChannelHandler.Singleton.PlayerInfo.Name;
        }
        else
        {
            ninjaName = string.Empty;
        }
        try
        {
            if (!string.IsNullOrEmpty(ninjaName.Trim()))
            {
                // Cuts the starting name to the longest prefix whose weighted length fits in ten;
                // any exception is only printed, and the untrimmed name is kept.
                ninjaName = ninjaName.Substring(0, StringTrueLength(ninjaName, true));
            }
        }
        catch (System.Exception exc)
        {
            print(" name ninja " + exc.Message);    
        }

		transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        STUserName.Text = ninjaName;
        
	}

    void Update()
    {
        // Runs only while the keyboard opened by ShowKeyBoard is active.
        if (isKeyBoard)
        {
            if (keyBoard != null)
            {
                ninjaName = keyBoard.text.Trim() ;
            }
            if (StringTrueLength(ninjaName, false) > 10)
            {
                print("ninja name is " + ninjaName + StringTrueLength(ninjaName, false));
                // Over-long input is cut to the fitting prefix and written back into the keyboard,
                // so the user cannot type past the limit.
                ninjaName = ninjaName.Substring(0, StringTrueLength(ninjaName, true));
                STUserName.Text = ninjaName;
                keyBoard.text = ninjaName;
            }
            else
            {
                STUserName.Text = ninjaName;
            }

            // Once the keyboard is done, dismissed or gone, polling stops and the panel springs
            // back to local y 0, undoing the raise made in ClickNameInputField.
            if (keyBoard == null || keyBoard.done || !keyBoard.active)
            {
                keyBoard = null;
                isKeyBoard = false;
                iTween.Stop(gameObject);
                iTween.MoveTo(
                    gameObject,
                    iTween.Hash(
                            "y", 0,
                        "time", 0.5f,
                        "islocal", true,
                        "easetype", iTween.EaseType.spring));
            }
        }
    }

    /// <summary>
    /// Weighted name length: characters outside the 0..127 range count 2 and ASCII characters count
    /// 1. Without isAdjustLength it returns the total weight. With isAdjustLength it returns how
    /// many leading characters fit within 10: for eight ASCII letters followed by two CJK
    /// characters, the weight reaches 10 at index 8 and 12 at index 9, so it returns 9. A name that
    /// fits whole returns its full length.
    /// </summary>
    private int StringTrueLength(string _name, bool isAdjustLength = false)
    {
        int iLength = 0;
        int iOrgLength = _name.Length;
        string strTest = string.Empty;
        for (int i = 0; i < iOrgLength; i++)
        {
            strTest = _name.Substring(i, 1);
            int iByte = Convert.ToChar(strTest);

            if (iByte < 0 || iByte > 127)
            {
                //中文
                iLength += 2;
            }
            else
            {
                iLength += 1;
            }
            if (iLength > 10 && isAdjustLength)
                return i;
        }
        if (isAdjustLength && iLength <= 10)
            return _name.Length;
        return iLength;
    }
    
    private void ClickNameInputField()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
            return;
        // Blocks other buttons while the panel rises, then opens the keyboard from the tween's
        // oncomplete callback.
        CSBtnManager.singleBtnManager.DisableBtn(1);

        if (!isKeyBoard)
        {
            iTween.Stop(gameObject);
            iTween.MoveTo(
                gameObject,
                iTween.Hash(
                    "y", 40,
                    "time", 0.3f,
                    "islocal", true,
                    "easetype", iTween.EaseType.spring,
                    "oncomplete", "ShowKeyBoard",
                    "oncompletetarget", gameObject));
        }
        
    }

    private void ShowKeyBoard()
    {
        // The keyboard is seeded with the current name, so editing continues from what the label
        // shows.
        keyBoard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NamePhonePad);
        keyBoard.text = ninjaName;
        isKeyBoard = true;
    }

    private void ClickNameBoardOK()
    {
        // Confirm is ignored while the keyboard is still open; an empty or whitespace-only name
        // shows an error message instead of being sent.
        if (string.IsNullOrEmpty(ninjaName) || ninjaName.Trim().Equals(string.Empty) || keyBoard!=null)
        {
            if (string.IsNullOrEmpty(ninjaName) || ninjaName.Trim().Equals(string.Empty))
            {
                CSReceiveRewardDialog.Instance.ShowReceivedWord("您的名字不能为空，请重新取名！", 2);
            }
            return;
        }
        // A rename to the current nickname is skipped without a request.
        if (CSBtnManager.singleBtnManager.isBtnNotWork || (isReNameNinja && ninjaName == PublicHolder.Instance.GlobalData.myNickName))
            return;
        CSBtnManager.singleBtnManager.DisableBtn(5);
        pendingNickName = ninjaName.Trim();
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing the handler before adding it keeps a repeated confirm from registering it
            // twice; the wait circle stays up until the status event arrives.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickNameBoardOK;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickNameBoardOK(true);
        }
    }

    // 登录服务器回应
    void OnClickNameBoardOK(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
        
        if (isSuccess)
        {
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;
            PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event += OnSetNickname;
            PublicHolder.Instance.GlobalData.client.SetNickname(PublicHolder.Instance.GlobalData.myId, pendingNickName);
        }
    }

    /// <summary>
    /// Reply to SetNickname. The first cell of the first row is the state code, and text that will
    /// not parse counts as -1. Success and -2 also pass cells 2 and 1 of that row to Bank.Reset.
    /// Any other code changes nothing beyond re-enabling buttons.
    /// </summary>
    void OnSetNickname(bool isSuccess, DataFormat.Table tab)
    {
        print("on set nick name back ");
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;

        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            int iState;
           
            if (!int.TryParse(tab.Value[0][0], out iState))
                 iState = -1;
            print(" on set nick name " + iState);
            switch (iState)
            {
                case 0://成功赋予昵称
                    PublicHolder.Instance.GlobalData.myNickName = pendingNickName;
                    PublicHolder.Instance.GlobalData.iSetNickNameCount++;
                    if (!isReNameNinja)
                    {
                        // A first naming closes the panel and continues to the loading popup.
                        Destroy(gameObject);
                        CSNinja.singleNinja.ShowLoadingPopUp();
                    }
                    else
                    {
                        CSReceiveRewardDialog.Instance.ShowReceivedWord("恭喜你，更改名字成功！", 2);
                         if (csSetting != null)
                        {
                            csSetting.ResetChangeNinjaCost();
                        }
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
                        Destroy(gameObject);
                    }
                    break;
                case -1:
                    // A rejected name clears both the stored text and the label, so the user must
                    // type it again.
                    ninjaName = string.Empty;
                    STUserName.Text = string.Empty;
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("对不起，您的名字不合法", 4);
                    break;

                case -2://改名勾玉不足
                    CSReceiveRewardDialog.Instance.ShowReceivedWord("对不起，你的勾玉不足！", 4);
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1]);
                    Destroy(gameObject);

                    break;

            }
        }
        else
        {
            print(" on set nick name fail : ");
        }
    }

    void ClickNameNinja()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Removes both network handlers so that a reply arriving after the panel is destroyed is not
    /// delivered to it.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickNameBoardOK;
        PublicHolder.Instance.NetworkCallback.Callback_SetNickname_Event -= OnSetNickname;
    }
}
