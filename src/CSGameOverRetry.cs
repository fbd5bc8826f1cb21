/*
 * Shows a retry prompt fixed to the main camera, with its body springing from zero to full scale
 * regardless of time scale. Confirming replays the tween, then shows the final scoreboard and
 * destroys the prompt. Cancelling returns to the menu and destroys it at once.
 */
using UnityEngine;

public class CSGameOverRetry : MonoBehaviour
{
    public Vector3 vPosOnCamera;
    public Transform TrMainBody;


    // Use this for initialization
    void Start()
    {
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
        if (TrMainBody != null)
        {
            TrMainBody.localScale = Vector3.zero;

            iTween.ScaleTo(TrMainBody.gameObject, iTween.Hash("scale", Vector3.one, "ignoretimescale", true, "time", 0.5f, "easetype", iTween.EaseType.spring));
        }
    }

    void ClickReuploadData()
    {
        iTween.ScaleTo(TrMainBody.gameObject, iTween.Hash("scale", Vector3.one, "ignoretimescale", true, "time", 0.5f, "easetype", iTween.EaseType.spring,
                        "oncomplete", "ReuploadData", "oncompletetarget", gameObject));
    }

    void ReuploadData()
    {
        CSNinja.singleNinja.FinalScoreBoardShow();

        Destroy(gameObject);
    }

    void ClickCancelReuploadData()
    {
        CSBtnManager.singleBtnManager.ClickEndSceneToMenu();
        Destroy(gameObject);
    }
}
