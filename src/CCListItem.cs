using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of a CCScrollList. The list binds a data item (SetContent) and asks the row to redraw
/// it (RefeshItemContent). mUiObjs are the row's sprites clipped by the list.
/// </summary>
public class CCListItem : MonoBehaviour
{
	protected internal object mDataHold;
	protected internal CCScrollList mParentList;
	protected List<SpriteRoot> mUiObjs = new List<SpriteRoot>();

	public virtual void SetContent(object content, int dataIdx)
	{
		mDataHold = content;
	}

	public virtual void RefeshItemContent()
	{
	}

	public virtual void StartPopupping(float scaleupTime)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", mParentList.PopupScale, "time", scaleupTime));
	}

	public virtual void StartPopuppingBack(float scalebackTime)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", scalebackTime));
	}

	protected void AddSpriteObject(SpriteRoot s)
	{
		mUiObjs.Add(s);
	}

	protected void RemoveSpriteObject(SpriteRoot s)
	{
		mUiObjs.Remove(s);
	}
}
