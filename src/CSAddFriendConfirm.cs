/*
 * Camera-attached popup that shows the sender name of one system message; ShowAddFriendConfirm
 * indexes MsgSystem.ListOfSystem and falls back to index 0 when the index is out of range.
 */
using UnityEngine;

public class CSAddFriendConfirm : MonoBehaviour {
    public Vector3 vPosOnCamera;

    public SpriteText STAddFriend;

    // Use this for initialization
    void Start () {
        this.transform.parent = Camera.mainCamera.transform;
        this.transform.localPosition = this.vPosOnCamera;

    }


    public void ShowAddFriendConfirm(int _idx){
        if(_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem.Count){
            _idx = 0;
        }
        CSGlobalData.MsgUnit _data = PublicHolder.Instance.GlobalData.MsgSystem.ListOfSystem[_idx];
        string _name = _data.SenderName;
        STAddFriend.Text = _name;

    }

}
