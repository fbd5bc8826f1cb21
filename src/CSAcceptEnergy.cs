/*
 * A prompt pinned to the camera: reject records the refusal to receive energy locally and on the
 * server, refreshes the friends list and closes, while cancel only closes.
 */
using UnityEngine;

public class CSAcceptEnergy : MonoBehaviour
{
    public Vector3 vPosOnCamera;
	void Start ()
    {
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
	}
	
	void ClickRejectEnergy()
    {
        PublicHolder.Instance.GlobalData.isRejectReceiveEnergy = true;
        PublicHolder.Instance.GlobalData.client.SetRejectEnergyStatus(PublicHolder.Instance.GlobalData.myId, 1, false);
        CSNinja.singleNinja.SLFriendsList.MakeDirty();
        ClickCancel();
    }

    void ClickCancel()
    {
        Destroy(gameObject);
    }
}
