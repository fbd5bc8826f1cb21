/*
 * Holds the label sprite of a server button and has no behaviour of its own.
 */
using UnityEngine;

public class CSServerBtn : MonoBehaviour {
	
	public SpriteText STServerBtnName;
}
