using UnityEngine;

/// <summary>
/// A tutorial hint trigger placed in a level (tag "tutorialHint"). The ninja reads StrTutorialHint
/// (finger, pause, time or focus, word), hides the TrTutorialHint marker and sets
/// isTutorialHintTrigger when it passes.
/// </summary>
public class CSEndObject : MonoBehaviour
{
	public string[] StrTutorialHint;
	public Transform TrTutorialHint;
	public bool isTutorialHintTrigger;
}
