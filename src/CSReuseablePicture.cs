/*
 * Shows a texture loaded from Resources as sPrefix plus an index on this renderer. It keeps one
 * loaded asset and one private copy at a time and releases both on destroy.
 */
using UnityEngine;

public class CSReuseablePicture : MonoBehaviour
{
	public string sPrefix;
	
	public int iDefaultIndex = -1;
	
	Texture2D thePic; 
	
	Object ReuseablePic;
	
	public SwordName theSwordName = SwordName.None;

	/// <summary>
	/// If both iDefaultIndex and theSwordName are set, theSwordName wins because it loads last.
	/// </summary>
	void OnEnable()
	{
		if(iDefaultIndex >= 0)
		{
			DoAnim(iDefaultIndex);
		}

		if(theSwordName != SwordName.None)
		{
			DoAnim((int)theSwordName);
		}
	}
	
	public void DoAnim(int _idx)
	{
		if(ReuseablePic != null)
		{
			Resources.UnloadAsset(ReuseablePic);
		}
		
		ReuseablePic = Resources.Load(sPrefix + _idx.ToString(), typeof(Texture2D));
		
		// A missing resource returns early and leaves the current copy on screen.
		if(ReuseablePic == null)
		{
			return;
		}
		
		if(!renderer.enabled)
		{
			renderer.enabled = true;
		}
		
		if(thePic != null)
		{
			Destroy(thePic);
		}
		
		// The material gets a fresh copy of the asset; the previous copy was destroyed just
		// before.
		thePic = (Texture2D)Instantiate(ReuseablePic);
		
		renderer.material.mainTexture = thePic;
	}
	
	void OnDestroy()
	{
		if(thePic != null)
		{
			Destroy(thePic);
		}
		
		if(ReuseablePic != null)
		{
			Resources.UnloadAsset(ReuseablePic);
		}
	}
}
