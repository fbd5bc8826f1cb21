/*
 * Shows a panel on the main camera with the countdown to the next energy point and a full-energy
 * reminder toggle, and slides it to a second page where energy can be bought for jades. OnEnable
 * loads the stored reminder flag and resets the layout to the first page. The first press of
 * ClickFunTuanBtn slides to the buy page; a press on that page checks jades, reconnects if needed
 * and sends the fill request, whose reply arrives in OnFillEnergy4Running. isClickBtn blocks input
 * during slides and isOnBack tracks the page, both set by tween completion callbacks.
 */
using UnityEngine;

public class CSEnergyControl : MonoBehaviour {
	
	public Transform Btn_Back;
	public Transform BtnClose;
	public Transform TrContainer;
	public Transform[] TrBtnHit;
	public SpriteText STNextEnergyTime;
	public PackedSprite PSNotifyFullEnergy;
	/// <summary>
	/// Reminder choice as 0 (off) or 1 (on); copied from global data in OnEnable and written back
	/// only by ClickCloseBuyEnergy.
	/// </summary>
	int isNotifyMe = 0;
	/// <summary>
	/// True while the buy page is shown, which makes ClickFunTuanBtn buy instead of slide.
	/// </summary>
	bool isOnBack = false;
	/// <summary>
	/// Set when a slide starts and cleared by its oncomplete callback, so page buttons are ignored
	/// mid-slide.
	/// </summary>
	bool isClickBtn = false;
	// Use this for initialization
	void Start () {
		// OnDestroy turns this camera off again.
		Camera.mainCamera.transform.GetComponent<CSMainCamera>().TrFunTuanCamera.gameObject.SetActive (true);
		// Parenting to the main camera keeps the panel in view at a fixed local depth of 100.
		transform.parent = Camera.mainCamera.transform;
		transform.localPosition = new Vector3(0, 0, 100);
	}
	
	// Update is called once per frame
	void Update () {
		if(PublicHolder.Instance.GlobalData == null){
			return;
		}
		// The panel closes itself once the game state reaches gameplay.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			Destroy(gameObject);
		}
		// Refreshes only every 60th frame, e.g. frames 60, 120 and 180.
		if (Time.frameCount % 60 == 0) {
			UpdateView();
		}
	}
	void UpdateView () {
		if(STNextEnergyTime != null){
			string timeleft = PublicHolder.Instance.GlobalData.Energy.GetTimeLeft();
			// At or above max energy there is nothing to count down, so the panel removes itself.
			if(PublicHolder.Instance.GlobalData.Energy.Energy >= PublicHolder.Instance.GlobalData.Energy.MaxEnergy){				
				print("has full energy");
				Destroy(gameObject);
			}else{
				STNextEnergyTime.Text = PublicHolder.Instance.GlobalData.Energy.GetTimeLeft();
			}
		}
	}
	/// <summary>
	/// Flips between 0 and 1 and plays the matching animation, e.g. 0 becomes 1 and plays animation
	/// 1; nothing is saved until close.
	/// </summary>
	void ClickChangeNotify () {
		if (isNotifyMe == 0) {
			isNotifyMe = 1;
			PSNotifyFullEnergy.DoAnim(1);
		}else {
			isNotifyMe = 0;
			PSNotifyFullEnergy.DoAnim(0);
		}
	}
	void PlayNotifyAnim () {
		if (isNotifyMe == 0) {
			PSNotifyFullEnergy.DoAnim(0);
		}else {
			PSNotifyFullEnergy.DoAnim(1);
		}
	}
	void OnEnable() {
		isNotifyMe = PublicHolder.Instance.GlobalData.isFanTuanRemindOn;
		print(" isnotify me is " + PublicHolder.Instance.GlobalData.isFanTuanRemindOn);
		isOnBack = false;
		// Runs the animation shortly after enabling so it shows the flag just loaded.
		Invoke("PlayNotifyAnim", 0.1f);
		// Resets to the first page: close button shown, back button hidden, container at origin,
		// first hint shown.
		BtnClose.localScale = Vector3.one;
		Btn_Back.localScale = Vector3.zero;
		TrContainer.localPosition = Vector3.zero;
		ShowWord0();
	}
	void ClickFunTuanBtn () {
		if (isClickBtn == true) {
			return;
		}
		if (!isOnBack) {
			isClickBtn = true;
			// Slides the container to local x -180 in 0.5 s; ShowBuyEnergyView then sets isOnBack.
			// The close button shrinks while the back button grows after 0.3 s, and the hint
			// switches as the slide ends.
			iTween.MoveTo(TrContainer.gameObject, iTween.Hash("x", -180, "time", 0.5f, "islocal", true,"oncomplete", "ShowBuyEnergyView", "oncompletetarget", gameObject));
			iTween.ScaleTo(BtnClose.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.spring));
			iTween.ScaleTo(Btn_Back.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "delay", 0.3f, "easetype", iTween.EaseType.spring));
			Invoke ("ShowWord1", 0.5f);
		}else{
			// A purchase needs at least 20 jades; with fewer, the coin-buying view opens instead.
			if(PublicHolder.Instance.GlobalData.Bank.Jades >= 20){
				// On a failed heartbeat the handler is removed then added, so it is attached once,
				// and a reconnect is requested; OnClickFanTuanBtn then receives the outcome.
				if(!PublicHolder.Instance.GlobalData.client.HeartBeat()){
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickFanTuanBtn;
					PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickFanTuanBtn;
					CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
					PublicHolder.Instance.GlobalData.EnableServer(false);
				}else{			
					OnClickFanTuanBtn(true);
				}
			}else{
				CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			}
		}
	}
	/// <summary>
	/// Unsubscribes first so it runs once per reconnect; on failure no request is sent and the
	/// panel stays open.
	/// </summary>
	void OnClickFanTuanBtn (bool isSuccess) {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickFanTuanBtn;
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		if(isSuccess){
			PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= this.OnFillEnergy4Running;
			PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event += this.OnFillEnergy4Running;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.FillEnergy4Running(PublicHolder.Instance.GlobalData.myId,true);
		}
	}
	/// <summary>
	/// Reply row layout: column 0 is the status, columns 1 and 2 go to Energy.Reset, and columns 4
	/// and 3 go to Bank.Reset in that order.
	/// </summary>
	void OnFillEnergy4Running(bool isSuccess,DataFormat.Table tab){	
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= this.OnFillEnergy4Running;
		
		// -4 remains when the call failed, the table is empty or column 0 is not an integer, and
		// falls to the default branch.
		int cs = -4;
		if(isSuccess && tab!=null && tab.Value.Count > 0){
			if(!System.Int32.TryParse(tab.Value[0][0],out cs)){
				cs = -4;
			}
			for( int i=0; i<tab.FieldCount; i++){
				print (" tab value is " + i + "    " + tab.Value[0][i]);
			}
			
			PublicHolder.Instance.GlobalData.Energy.Reset(tab.Value[0][1],tab.Value[0][2]); 
			PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4],tab.Value[0][3],true);
		}
		// 0 runs the activity check and sound; -2 opens coin buying and returns with the panel
		// kept; every other code, including -1 and -4, shows the FanTuan view and closes the
		// panel.
		switch(cs){
		case 0:	
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.FillEnergy,1);
			CSAudioControl.singleAudio.PlayAu_UseCoinJade();
			break;
		case -1:
			break;
		case -2:
			CSBtnManager.singleBtnManager.ShowBuyCoin(0);
			return;//Only lack coin
		default:
			break;
		}
		CSBtnManager.singleBtnManager.ShowFanTuan();
		Destroy(gameObject);
	}
	/// <summary>
	/// Activates only the hint at _idx; an index outside the array hides them all.
	/// </summary>
	void ShowBtnHint (int _idx) {
		for (int i = 0; i < TrBtnHit.Length; i++) {
			 TrBtnHit[i].gameObject.SetActive (i == _idx);
		}
	}
	
	void ShowWord1 () {
		ShowBtnHint(1);
	}
	void ShowWord0 () {
		ShowBtnHint(0);
	}
	void ShowBuyEnergyView () {
		isOnBack = true;
		isClickBtn = false;
	}
	void ShowFirstView () {
		isClickBtn = false;
		isOnBack = false;
	}
	/// <summary>
	/// Sends the reminder flag to the server only if it changed, then closes; ignored during a
	/// slide.
	/// </summary>
	void ClickCloseBuyEnergy () {
		if (isClickBtn == true) {
			return;
		}
		
		if(isNotifyMe != PublicHolder.Instance.GlobalData.isFanTuanRemindOn){
			PublicHolder.Instance.GlobalData.isFanTuanRemindOn = isNotifyMe;
			PublicHolder.Instance.GlobalData.client.HintWhenEnergyFull(PublicHolder.Instance.GlobalData.myId,(byte)isNotifyMe,false);
		}
		Destroy (gameObject);
	}
	void ClickBackBtn () {
		if (isClickBtn == true) {
			return;
		}
		isClickBtn = true;
		// Reverses the forward slide to x 0; ShowFirstView clears both flags when it finishes.
		iTween.MoveTo(TrContainer.gameObject, iTween.Hash("x", 0, "time", 0.5f, "islocal", true, "oncomplete", "ShowFirstView", "oncompletetarget", gameObject));
		iTween.ScaleTo(BtnClose.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "delay", 0.3f, "easetype", iTween.EaseType.spring));
		iTween.ScaleTo(Btn_Back.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.spring));
		Invoke ("ShowWord0", 0.5f);
	}
	/// <summary>
	/// Removing both handlers keeps a late network reply from reaching a destroyed panel.
	/// </summary>
	void OnDestroy () {
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickFanTuanBtn;
		PublicHolder.Instance.NetworkCallback.Callback_FillEnergy4Running_Event -= this.OnFillEnergy4Running;
		Camera.mainCamera.transform.GetComponent<CSMainCamera>().TrFunTuanCamera.gameObject.SetActive(false);
	}
}
