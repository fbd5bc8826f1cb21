using UnityEngine;

/// <summary>
/// Shows a rank title: its frame on PSTitle and its name on STTitleName. A newly reached title
/// stamps in, with ObjNewTitleEffect put under the given parent behind it.
/// </summary>
public class CSTitleControl : MonoBehaviour
{
	public PackedSprite PSTitle;
	public SpriteText STTitleName;
	public GameObject ObjNewTitleEffect;

	public void ShowTitle(TitleName _title, bool isNew = false, Transform TrEffectParent = null)
	{
		PSTitle.DoAnim((int)_title);
		STTitleName.Text = PublicHolder.Instance.GlobalData.Title.GetTitleNameByTitle(_title);
		if (!isNew)
			return;
		GameObject effect = (GameObject)Instantiate(ObjNewTitleEffect);
		effect.transform.parent = TrEffectParent;
		effect.transform.localPosition = transform.localPosition + new Vector3(0, 0, 1);
		transform.localScale = Vector3.one * 2;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
	}
}
