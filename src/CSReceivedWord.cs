/*
 * Floating text message that sizes its background to the text, fades in, holds for a given time,
 * then fades out and destroys itself.
 */
using UnityEngine;

public class CSReceivedWord : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	
	public SpriteText STShowWord;
	
	public PackedSprite PSBg;
	
	bool isCheckScale;
	
	float checkTime;

	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.mainCamera.transform;
		
		transform.localPosition = vPosOnCamera;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isCheckScale)
		{
			// Uses real time, matching ignoretimescale on the tweens. 0.1 s after showing, a scale
			// still at zero is set to one, as EnlargeObjReceive does.
			if (Time.realtimeSinceStartup - checkTime > 0.1f)
			{
				if (transform.localScale == Vector3.zero)
				{
					transform.localScale = Vector3.one;
				}
				isCheckScale = false;
			}
		}
	}
	
	public void ShowReceivedWord(string _show, float _showTime = 2.0f)
	{
		_show = _show.Trim();
		
		int len = _show.Length;
		
		// Background width is 0.08 per character with a minimum of 0.8, so 5 characters give 0.8
		// and 15 give 1.2.
		PSBg.transform.localScale = new Vector3((0.08f * len) <= 0.8f ? 0.8f : (0.08f * len), 1.0f, 1.0f);
		
		STShowWord.Text = _show;
		
		isCheckScale = true;
		checkTime = Time.realtimeSinceStartup;
		
		// Three tweens run: a 0.05 s fade to 0 that then sets scale to one, a 0.2 s fade in after
		// 0.1 s, and a 0.5 s fade out after _showTime that destroys the object.
		iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0.05f, "ignoretimescale", true, "oncomplete", "EnlargeObjReceive", "oncompletetarget", this.gameObject));
		iTween.ColorTo(gameObject, iTween.Hash("a", 1, "time", 0.2f, "ignoretimescale", true, "delay", 0.1f));
		iTween.ColorTo(gameObject, iTween.Hash("a", 0, "time", 0.5f, "ignoretimescale", true, "delay", _showTime, "oncomplete", "DisableReceivedWord", "oncompletetarget", this.gameObject));
	}
	
	void EnlargeObjReceive()
	{
		transform.localScale = Vector3.one;
	}
	
	void DisableReceivedWord()
	{
		Object.Destroy(gameObject);
	}
}
