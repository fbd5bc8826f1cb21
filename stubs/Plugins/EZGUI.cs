// Stand-in for EZGUI 1.x (Above and Beyond Software): sprites, SpriteText, UIButton input and UIScrollList as the scripts use them.
using System.Collections.Generic;
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { TAP = 3 }

	public INPUT_EVENT evt;
	public RaycastHit hitInfo;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class SpriteRoot : MonoBehaviour
{
	public void Unclip() { }
}

public class PackedSprite : SpriteRoot
{
	// The art is not drawn.
	public void DoAnim(int index) { }
}

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color FontColor { get; set; } = Color.white;
	public float FontSize { get; set; }

	public string Text
	{
		get { return text; }
		set { text = value; }
	}
}

public class UIButton : SpriteRoot
{
	EZInputDelegate inputDelegate;

	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }

	// What a finger tap does: the input delegate gets a TAP with the hit on this button's collider.
	public void Tap()
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		Collider c = GetComponent<Collider>();
		if (c != null) c.Raycast(new Ray(c.bounds.center, Vector3.forward), out ptr.hitInfo, float.PositiveInfinity);
		if (inputDelegate != null) inputDelegate(ref ptr);
	}
}

public class UIListItemContainer : MonoBehaviour
{
}

// Items are the UIListItemContainer children of the list's transform, laid out downward itemSpacing apart.
public class UIScrollList : MonoBehaviour
{
	public float itemSpacing;
	public float scrollPosition;
	List<UIListItemContainer> items;

	List<UIListItemContainer> Items
	{
		get
		{
			if (items == null)
			{
				items = new List<UIListItemContainer>();
				foreach (Transform c in transform)
					if (c.GetComponent<UIListItemContainer>() != null) items.Add(c.GetComponent<UIListItemContainer>());
			}
			return items;
		}
	}

	public int Count { get { return Items.Count; } }

	public void InsertItem(UIListItemContainer item, int position)
	{
		item.transform.parent = transform;
		item.gameObject.SetActive(true);
		Items.Insert(Mathf.Clamp(position, 0, Items.Count), item);
		PositionItems();
	}

	// Without destroy the item is taken out of the list and deactivated.
	public void RemoveItem(int index, bool destroy)
	{
		UIListItemContainer item = Items[index];
		Items.RemoveAt(index);
		if (destroy) Destroy(item.gameObject);
		else
		{
			item.transform.parent = null;
			item.gameObject.SetActive(false);
		}
		PositionItems();
	}

	// pos 0 shows the first item, 1 the last.
	public void ScrollListTo(float pos)
	{
		scrollPosition = Mathf.Clamp01(pos);
		PositionItems();
	}

	public void ForceUpdate() { PositionItems(); }

	void PositionItems()
	{
		float top = scrollPosition * Mathf.Max(0, Items.Count - 1) * itemSpacing;
		for (int i = 0; i < Items.Count; i++)
		{
			Vector3 p = Items[i].transform.localPosition;
			Items[i].transform.localPosition = new Vector3(p.x, top - i * itemSpacing, p.z);
		}
	}
}
