using UnityEngine;

/// <summary>
/// Tutorial overlay (CSNinja.ObjTutorial). A hint dims the run behind theBlack and stops time:
/// word hints for their pause time, finger hints until the player does the shown action
/// (CSNinja calls ContinueTutorial). Words come from StrWords by word tag.
/// </summary>
public class CSTutorialHint : MonoBehaviour
{
	public GameObject theBlack;
	public SpriteText STWords;
	public string[] StrWords;
	public GameObject[] ObjFingers;		// finger 1 right tap, 2 left tap, 3 skill
	public PackedSprite PSFocus;		// frame = focus type
	public GameObject ObjPassCondition;
	public CCNumericSprite STCurrentCoin;
	public GameObject ObjResult;		// carries CSFirstPassTutorial
	public GameObject ObjResultFail;	// retry or back, no pass

	private float mResumeAt;

	void Update()
	{
		if (mResumeAt > 0 && Time.realtimeSinceStartup >= mResumeAt && !CSBtnManager.singleBtnManager.isGamePause)
			ContinueTutorial();
	}

	private void ShowWords(int wordTag)
	{
		theBlack.SetActive(true);
		STWords.gameObject.SetActive(true);
		STWords.Text = StrWords[Mathf.Clamp(wordTag, 0, StrWords.Length - 1)];
		Time.timeScale = 0;
	}

	private void ShowFocus(float type, float x, float y, float radiusX, float radiusY, float scale)
	{
		PSFocus.gameObject.SetActive(true);
		PSFocus.transform.position = new Vector3(x, y, PSFocus.transform.position.z);
		PSFocus.transform.localScale = new Vector3(radiusX, radiusY, 1) * scale;
		PSFocus.DoAnim((int)type);
	}

	public void ShowTutorialWords(int pauseTag, int pauseTime, int wordTag)
	{
		ShowWords(wordTag);
		if (pauseTag == 0)
			Time.timeScale = 1;
		mResumeAt = Time.realtimeSinceStartup + pauseTime;
	}

	public void ShowTutorialWordsWithFocus(float type, float x, float y, float radiusX, float radiusY, float scale, int pauseTime, int wordTag)
	{
		ShowFocus(type, x, y, radiusX, radiusY, scale);
		ShowTutorialWords(4, pauseTime, wordTag);
	}

	public void ShowTutorialAnimation(int finger, int wordTag)
	{
		ShowWords(wordTag);
		CSNinja.isTutorialNotControl = false;
		ObjFingers[finger - 1].SetActive(true);
	}

	public void ShowTutorialAnimationWithFocus(float type, float x, float y, float radiusX, float radiusY, float scale, int finger, int wordTag)
	{
		ShowFocus(type, x, y, radiusX, radiusY, scale);
		ShowTutorialAnimation(finger, wordTag);
	}

	/// <summary>
	/// The closing task: coins collected from here on are shown against it.
	/// </summary>
	public void ShowPassCondition(int pauseTime, int pauseTag, int wordTag)
	{
		ObjPassCondition.SetActive(true);
		UpdateCurruntCoin();
		ShowTutorialWords(pauseTag, pauseTime, wordTag);
	}

	public void UpdateCurruntCoin()
	{
		STCurrentCoin.Text = ((int)CSNinja.singleNinja.CoinNum).ToString();
	}

	public void ContinueTutorial()
	{
		mResumeAt = 0;
		theBlack.SetActive(false);
		STWords.gameObject.SetActive(false);
		PSFocus.gameObject.SetActive(false);
		foreach (GameObject finger in ObjFingers)
			finger.SetActive(false);
		Time.timeScale = 1;
	}

	/// <summary>
	/// Ends the lesson: a death shows the fail board, a pass the result board that reports it.
	/// </summary>
	public void ShowResult(bool isDead)
	{
		ContinueTutorial();
		ObjPassCondition.SetActive(false);
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameOver;
		ObjResultFail.SetActive(isDead);
		ObjResult.SetActive(!isDead);
	}

	public void ClickRetryTutorial()
	{
		ObjResult.SetActive(false);
		ObjResultFail.SetActive(false);
		CSNinja.singleNinja.GameOverInitial();
		CSBtnManager.singleBtnManager.GamePlay();
	}

	/// <summary>
	/// Back to the menu (after the first lesson or a title exam); a lesson taken from the school goes back to the school.
	/// </summary>
	public void BackToTutorialScene()
	{
		bool isSchoolLesson = !CSNinja.singleNinja.isFirstPlayGame && !PublicHolder.Instance.GlobalData.isTitleExam;
		ObjResult.SetActive(false);
		ObjResultFail.SetActive(false);
		PublicHolder.Instance.GlobalData.theGameState = GameState.GameMenu;
		CSBtnManager.singleBtnManager.EndSceneMenuShow();
		// The menu drops the old school at the end of this frame; the new one opens a moment later.
		if (isSchoolLesson)
			CSBtnManager.singleBtnManager.Invoke("ClickTutorial", 0.1f);
	}
}
