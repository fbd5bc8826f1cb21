/*
 * Shows a seven-day login reward panel pinned to the main camera and claims the current day's
 * reward from the server. Start fills the seven slots from DailyRewardSingleton, with
 * ReceivedDailyRewardTag as the zero-based index of today's slot. A claim runs
 * ClickGet7DaysReward, then OnClickGet7DaysReward once the connection is known, then
 * OnTakeLoginReward with the server reply. Each handler detaches itself from its PublicHolder
 * event before acting, and OnDestroy clears those subscriptions, resets the button lock and opens
 * a loading popup.
 */
using UnityEngine;
using Mogo.GameData;
using Mogo.Util;
using GameData;

public class CS7DaysReward : MonoBehaviour
{
    public Vector3 vPosOnCamera;
    public Transform[] TrRewardUints;
    public SpriteText[] STDayNums;
    public Transform[] TrSelectedHints;
    public GameObject[] ObjRewards;
    public string[] StrChinese;
    public Transform TrRewardBoard;
    public SpriteText STRewardNum;
    public SpriteText STDaysOfReward;

    void Start()
    {
        // Parenting to the camera makes vPosOnCamera a camera-local offset, so the panel moves
        // with the view.
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        ShowDailyReward();
    }

    void ShowDailyReward()
    {
        // The tag is zero-based, so a tag of 2 shows "(3/7)".
        STDaysOfReward.Text = "(" + (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag + 1).ToString() + "/7)";
        for (int i = 0; i < 7; i++)
        {
            CSGlobalData.DailyRewardUnit unit = PublicHolder.Instance.GlobalData.DailyRewardSingleton.TheDailyRewardUnits[i];
            // The RewardType enum value indexes ObjRewards, so the prefab array must be ordered to
            // match the enum.
            GameObject rewardSprite = (GameObject)Instantiate(ObjRewards[(int)unit.RewardType]);
            rewardSprite.transform.parent = TrRewardUints[i];
            rewardSprite.transform.localPosition = new Vector3(0, 3, -1);

            if (PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag == i)
            {
                TrRewardUints[i].GetComponent<PackedSprite>().DoAnim(1);
            }

            // Slots before the tag count as already claimed: with tag 2, days 0 and 1 get
            // StrChinese[0] and their selected hint, while day 2 is the animated current slot.
            if (i < PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag && PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag != -1)
            {
                STDayNums[i].Text = StrChinese[0];
                TrSelectedHints[i].renderer.enabled = true;
            }
            else
            {
                if (i == 6 && PublicHolder.Instance.GlobalData.DailyRewardSingleton.IsFirst7Day)
                {
                    STDayNums[i].Text = StrChinese[1];
                }
                else
                {
                    STDayNums[i].Text = "x" + unit.RewardNum;
                }
            }
        }
    }

    void ClickGet7DaysReward()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork)
        {
            return;
        }
        // Locks buttons for up to 5 seconds; OnTakeLoginReward and OnDestroy clear isBtnNotWork
        // sooner.
        CSBtnManager.singleBtnManager.DisableBtn(5f);
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
        {
            // Removing before adding keeps a single subscription if the button is pressed again
            // while a reconnect is pending.
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGet7DaysReward;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickGet7DaysReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        }
        else
        {
            OnClickGet7DaysReward(true);
        }
    }

    void OnClickGet7DaysReward(bool isConnected)
    {
        // Runs either directly or from NetStatusChangedEvent; when not connected it only hides the
        // wait circle and stops, leaving the panel open.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGet7DaysReward;
        if (isConnected)
        {
            PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= OnTakeLoginReward;
            PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event += OnTakeLoginReward;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.TakeLoginReward(PublicHolder.Instance.GlobalData.myId, true);
        }
    }

    void OnTakeLoginReward(bool isSuccess, DataFormat.Table tab)
    {
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= OnTakeLoginReward;
        if (isSuccess)
        {
            // A reply whose first cell is "0" counts as a granted reward; any other reply, a null
            // table or a failed call closes the panel.
            if (tab != null && tab.Value[0][0] == "0")
            {

                // ReceivedDailyRewardTag still indexes the day being claimed, since nothing here
                // advances it.
                CSGlobalData.DailyRewardUnit theDailyRewardUnit = PublicHolder.Instance.GlobalData.DailyRewardSingleton.TheDailyRewardUnits[(int)PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag];

                switch (theDailyRewardUnit.RewardType)
                {
                    case DailyRewardType.Coin:
                        PublicHolder.Instance.GlobalData.Bank.AddCoin(theDailyRewardUnit.RewardNum, "0");
                        break;
                    case DailyRewardType.Jade:
                        PublicHolder.Instance.GlobalData.Bank.AddJade(theDailyRewardUnit.RewardNum, "9");
                        break;
                    case DailyRewardType.Dragon:
                        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(DragonName.GreenDragon);
                        PublicHolder.Instance.GlobalData.dragonHandler.UnlockDragon(false);
                        break;
                    default:
                        break;
                }

                (TrSelectedHints[(int)PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag].renderer).enabled = true;
                STDayNums[(int)PublicHolder.Instance.GlobalData.DailyRewardSingleton.ReceivedDailyRewardTag].Text = StrChinese[0];

                // Marks the claimed slot like the earlier days, then shows the result board with
                // its own copy of the reward prefab and amount until ClickConfirmGetReward closes
                // the panel.
                TrRewardBoard.gameObject.SetActive(true);
                GameObject gobj = (GameObject)Instantiate(ObjRewards[(int)theDailyRewardUnit.RewardType]);
                gobj.transform.parent = TrRewardBoard;
                gobj.transform.localPosition = new Vector3(0, 3, -1);
                STRewardNum.Text = "x" + theDailyRewardUnit.RewardNum;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void ClickConfirmGetReward()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Both events live on PublicHolder, so unsubscribing here stops replies from reaching this
        // panel after it is destroyed.
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickGet7DaysReward;
        PublicHolder.Instance.NetworkCallback.Callback_TakeLoginReward_Event -= OnTakeLoginReward;
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        if (PublicHolder.Instance.GlobalData.IsNewSystemLoading)
        {
            CSNinja.singleNinja.NewLoadingPopUp();
        }
        else
        {
            CSNinja.singleNinja.ShowLoadingPopUp();
        }
    }
}
