using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list view: one row (ItemPrefab, a CCListItem) per item of its own copy of the data source,
/// laid out downward every ItemSpacing under this transform. Callers change the list through
/// it, not through the list they passed in.
/// </summary>
public class CCScrollList : MonoBehaviour
{
	public GameObject ItemPrefab;
	public float ItemSpacing = 50f;

	private List<object> mData = new List<object>();
	private List<CCListItem> mItems = new List<CCListItem>();
	private bool mIsDirty;
	private float mScroll;
	internal Vector3 PopupScale = Vector3.one;

	public IList DataSource
	{
		get { return mData; }
	}

	public void SetDataSource<T>(List<T> list)
	{
		mData.Clear();
		foreach (T item in list)
			mData.Add(item);
		ForceUpdate();
	}

	public void AddData(string data)
	{
		mData.Add(data);
		MakeDirty();
	}

	public void RemoveData(int idx)
	{
		mData.RemoveAt(idx);
		ForceUpdate();
	}

	public void MakeDirty()
	{
		mIsDirty = true;
	}

	void LateUpdate()
	{
		if (mIsDirty)
			ForceUpdate();
	}

	/// <summary>
	/// Makes one row per item now, binds the rows whose item changed and redraws all of them.
	/// </summary>
	public void ForceUpdate()
	{
		mIsDirty = false;
		while (mItems.Count < mData.Count)
		{
			GameObject go = (GameObject)Instantiate(ItemPrefab);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			CCListItem item = go.GetComponent<CCListItem>();
			item.mParentList = this;
			mItems.Add(item);
		}
		while (mItems.Count > mData.Count)
		{
			Destroy(mItems[mItems.Count - 1].gameObject);
			mItems.RemoveAt(mItems.Count - 1);
		}
		for (int i = 0; i < mItems.Count; i++)
		{
			if (mItems[i].mDataHold != mData[i])
				mItems[i].SetContent(mData[i], i);
			mItems[i].RefeshItemContent();
		}
		Layout();
	}

	private void Layout()
	{
		for (int i = 0; i < mItems.Count; i++)
			mItems[i].transform.localPosition = new Vector3(0, mScroll - i * ItemSpacing, 0);
	}

	/// <summary>
	/// Brings row idx to the top of the list.
	/// </summary>
	public void ScrollTo(int idx, bool animate)
	{
		mScroll = Mathf.Clamp(idx, 0, Mathf.Max(mItems.Count - 1, 0)) * ItemSpacing;
		Layout();
	}

	/// <summary>
	/// Pops the row at fromIdx up to scale, carries it row by row (speed rows a second) to toIdx,
	/// then scales it back.
	/// </summary>
	public void BeginPopupItemAnim(float scaleupTime, float scalebackTime, int speed, Vector3 scale, int fromIdx, int toIdx)
	{
		PopupScale = scale;
		ForceUpdate();
		StartCoroutine(PopupItem(scaleupTime, scalebackTime, speed, fromIdx, toIdx));
	}

	private IEnumerator PopupItem(float scaleupTime, float scalebackTime, int speed, int fromIdx, int toIdx)
	{
		ScrollTo(fromIdx, false);
		mItems[fromIdx].StartPopupping(scaleupTime);
		yield return new WaitForSeconds(scaleupTime);
		int step = fromIdx < toIdx ? 1 : -1;
		for (int i = fromIdx; i != toIdx; i += step)
		{
			object o = mData[i];
			mData[i] = mData[i + step];
			mData[i + step] = o;
			CCListItem item = mItems[i];
			mItems[i] = mItems[i + step];
			mItems[i + step] = item;
			ScrollTo(i + step, false);
			yield return new WaitForSeconds(1f / speed);
		}
		mItems[toIdx].StartPopuppingBack(scalebackTime);
	}
}
