/*
 * Keeps at most one floating reward message alive, reached through a static Instance that is set
 * in Start.
 */
using UnityEngine;

public class CSReceiveRewardDialog : MonoBehaviour
{
	public GameObject ObjReceivedWord;
	
	public static CSReceiveRewardDialog Instance;
	
	GameObject theReceivedWord;
	
	// Use this for initialization
	void Start ()
	{
		Instance = this;
	}
	
	/// <summary>
	/// The previous message is destroyed first; a null or empty text only clears it.
	/// </summary>
	public void ShowReceivedWord(string _show, float _showTime = 2.0f)
	{
		if(theReceivedWord != null)
		{
			Destroy(theReceivedWord);
		}
		
		if(!string.IsNullOrEmpty(_show))
		{
			theReceivedWord = (GameObject)Instantiate(ObjReceivedWord);
			theReceivedWord.GetComponent<CSReceivedWord>().ShowReceivedWord(_show, _showTime);
		}
	}
}
