/*
 * Fills one entry on the continue screen with a player's head, weapon and name. The data comes
 * from GlobalData.ListOfContinueNinja when isNetFriend is true, and otherwise from
 * AllFriends.ListAllFriend. Net entries show an invite button and other entries show a friend
 * mark. Clicking invite sends AddFriendWithID for the entry stored in iFriendIndex. The one-shot
 * callback OnAddFriendWithID hides the wait circle and shows a message for the returned code. The
 * entry destroys itself whenever it is disabled.
 */
using UnityEngine;
using DataFormat;

/// <summary>
/// 续关忍者展示基础数据
/// </summary>
public class CSContinueInfo : MonoBehaviour
{
    //NotCN：0：邀请按钮，1：加载头像，2：加载武器，3：名称
    public Transform TrBtnIniviteFriend;
    public PackedSprite PSHead;
    public CSReuseablePicture PSWeapon;
    public SpriteText STContinueName;

    public Transform TrFriendMark;//NotCN：朋友标签
    private int iFriendIndex;//NotCN：朋友下标

    //2015年5月12日 自定义新方法，忍者展示获取数据
    public void ShowFriendInfo(bool isNetFriend,int _idx)
    {
        // The button and the mark are toggled before the index checks, so an invalid index still
        // changes them.
        TrBtnIniviteFriend.gameObject.SetActive(isNetFriend);//NotCN:模板实例带好友按钮
        TrFriendMark.gameObject.SetActive(!isNetFriend);//NotCN:插件实例状态按钮

        if (isNetFriend)
        {
            // With an out-of-range index the method returns, leaving the head, weapon and name as
            // they were.
            if (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count)
                return;
            CSGlobalData.ContinueNinjaProperty mycontinueninja = PublicHolder.Instance.GlobalData.ListOfContinueNinja[_idx];
            if (mycontinueninja == null)
                return;
            // iFriendIndex is only set for net entries and is read later by ClickAddNetFriend and
            // OnAddFriendWithID.
            iFriendIndex = _idx;
            PSHead.DoAnim((int)mycontinueninja.Ninja);
            PSWeapon.DoAnim((int)mycontinueninja.Sword);

            // Names longer than 8 characters are cut; a 10-character name shows its first 8
            // followed by "...".
            if(mycontinueninja.Name.Length>8)//NotCN：名称长度大于8个字符
                STContinueName.Text = mycontinueninja.Name.Substring(0, 8) + "...";
            else STContinueName.Text = mycontinueninja.Name;
        }
        else//NotCN：img好友
        {
            if (_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count)
                return;

			CSGlobalData.FriendProperty myfriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[_idx];
            if (myfriend == null)
                return;
            PSHead.DoAnim((int)myfriend.ninja);
            PSWeapon.DoAnim((int)myfriend.sword);
             
            if(myfriend.nickname.Length>8)//NotCN：名称长度大于8个字符
                STContinueName.Text = myfriend.nickname.Substring(0,8) + "...";
            else STContinueName.Text = myfriend.nickname;
        }
    }

    //NotCN: 添加 网络好友，邀请
    //NotCN：邀请按钮缩小
    void ClickAddNetFriend()
    {
        // The button shrinks before the checks, so it disappears even when the index is invalid.
        iTween.ScaleTo(TrBtnIniviteFriend.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.spring));
        if (iFriendIndex < 0 || iFriendIndex>=PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count) return;
        CSGlobalData.ContinueNinjaProperty mycontinueninja = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iFriendIndex];
        if (mycontinueninja == null) return;

        // Removing before adding keeps exactly one handler registered after repeated clicks.
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event += OnAddFriendWithID;
        // The wait circle stays up until the callback sets isHideWaitCircle.
        CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
        
        PublicHolder.Instance.GlobalData.client.AddFriendWithID(PublicHolder.Instance.GlobalData.myId, mycontinueninja.Id, true);
        print(" my id is " + PublicHolder.Instance.GlobalData.myId.ToString() + " friend id is " + mycontinueninja.Id.ToString());

    }
    private void OnAddFriendWithID(bool isSuccess, DataFormat.Table tab)
    {
        if (tab != null)
            print(" add friend success" + tab.Value[0][0]);
        // The handler removes itself, so each request gets one callback.
        PublicHolder.Instance.NetworkCallback.Callback_AddFriendWithID_Event -= OnAddFriendWithID;
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        CSGlobalData.ContinueNinjaProperty mycontinueninja = PublicHolder.Instance.GlobalData.ListOfContinueNinja[iFriendIndex];

        if (isSuccess && tab != null)
        {
            int friendret = 0;
            // The first cell of the result table holds an integer result code; a value that does
            // not parse is logged and nothing is shown.
            if (!int.TryParse(tab.Value[0][0], out friendret))
            {
                print("Add friend error " + tab.Value[0][0]);
                return;
            }

            // Code 0 and code -2 both count as success.
            if (friendret == 0 || friendret == -2) //-2表示收信箱已经存在所添加的好友的数据，对这个对象无影响，视同成功
            {
                // 添加成功
                CSReceiveRewardDialog.Instance.ShowReceivedWord("己向玩家 " + mycontinueninja.Name+" 发送邀请，等待确认！", 2f);
            }
            else
            {
                string msg=string.Empty;
                // Codes -6, -1, -3 and -5 get specific messages, and any other code gets a generic
                // error.
                switch (friendret)
                {
                	case -6: msg = "ID非法";break;
                	case -1: msg = "已经是好友关系";break;
                	case -3: msg = "对方己向你发送了请求，请到主界面查看消息";break;
                	case -5: msg = "不能添加自己为好友";break;
                	default: msg = "添加好友错误";break;
                }

                CSReceiveRewardDialog.Instance.ShowReceivedWord(msg, 3f);
            }
        }
    }

    //2015年5月13日
    //NotCN：关闭画面时销毁对象
    void OnDisable()
    {
        // Disabling destroys the entry, so each showing of the continue screen creates fresh
        // entries.
        Destroy(gameObject);
    }
}
