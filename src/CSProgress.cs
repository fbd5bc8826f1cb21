using UnityEngine;

/// <summary>
/// Progress bar: TrBar is scaled in x from 0 (empty) to 1 (full).
/// </summary>
public class CSProgress : MonoBehaviour
{
	public Transform TrBar;
	public SpriteText STNum;	// "current/total", used when isShowNum

	public void ShowProgress(float current, float total, bool isAnim, float flAnimTime = 0f, bool isShowNum = false)
	{
		float percent = total > 0 ? Mathf.Clamp(current / total, 0f, 1f) : 0f;
		Vector3 scale = new Vector3(percent, TrBar.localScale.y, TrBar.localScale.z);
		if (isAnim)
			iTween.ScaleTo(TrBar.gameObject, iTween.Hash("scale", scale, "time", flAnimTime, "islocal", true));
		else
			TrBar.localScale = scale;
		if (isShowNum)
			STNum.Text = current + "/" + total;
	}
}
