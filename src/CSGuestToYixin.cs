using UnityEngine;

/// <summary>
/// The bind windows a guest gets after a channel login in game: ObjTransferGuestToYixin (the channel
/// account is new: the guest's progress moves to it) and ObjChangeToYixin (the channel account has a
/// player: it is used). Both go on by logging in again from "Loading" with the channel's saved login;
/// cancel stays the guest and drops that login.
/// </summary>
public class CSGuestToYixin : MonoBehaviour
{
    void ClickTransferSure() {
        CSGlobalData gd = PublicHolder.Instance.GlobalData;
        gd.client.SwitchAccount(gd.DeviceInfo, (byte)PublishChannelHandler.Singleton.Channel.ChannelCode, PublishChannelHandler.Singleton.PlayerInfo.ID, true);
        ClickGuestToYixin();
    }

    void ClickTransferCancel() {
        PublishChannelHandler.Singleton.ClearLocalSettings();
        Destroy(gameObject);
    }

    void ClickGuestToYixin() {
        CSNinja.singleNinja.DoYixinLogin();
        Destroy(gameObject);
    }
}
