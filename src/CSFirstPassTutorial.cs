/*
 * Marks the selected tutorial passed and reports it when the player picks retry or finish. Both
 * buttons store the choice in isRetryTutorial and share one path: ensure the connection, send
 * PassTutorial, and apply the reply. OnHandleClickEvent then retries the tutorial or returns to
 * the tutorial scene. Handlers are removed before being added and again on destroy, so each is
 * attached at most once.
 */
using UnityEngine;

public class CSFirstPassTutorial : MonoBehaviour {

	private bool isRetryTutorial;

	void ClickRetryFirstTutorial () {
		isRetryTutorial = true;
		UploadTutorialPassState();
	}
	
	void ClickFinishFirstTutorial () {
		isRetryTutorial = false;
		UploadTutorialPassState();
	}		
	
	private void UploadTutorialPassState(){
		// A failed heartbeat triggers a reconnect, and the flow continues from the status event;
		// otherwise it continues at once.
		if(!PublicHolder.Instance.GlobalData.client.HeartBeat()){
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnUploadTutorialPassState;
			PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnUploadTutorialPassState;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.EnableServer(false);
		}else{
			OnUploadTutorialPassState(true);
		}
	}
	
	private void OnUploadTutorialPassState(bool isSuccess){
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnUploadTutorialPassState;
		if(isSuccess){
			PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= this.OnPassTutorial;
			PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event += this.OnPassTutorial;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId,0,true);		
		}else{
			// A failed reconnect still runs the reply handler with no table, so the tutorial is
			// marked passed locally and the chosen action runs.
			OnPassTutorial(false,null);
		}
	}
	
	void OnPassTutorial(bool isSuccess,DataFormat.Table tab){
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= this.OnPassTutorial;
			
		CSGlobalData.TutorialProperty theTP = CSNinja.singleNinja.SelectedTP;
		// Set before the reply is checked, so the state changes even if the server call fails.
		theTP.State = TutorialState.Passed;
		
		if(isSuccess && tab!=null && tab.Value.Count > 0){
			int cs =0;
			
			// A non-numeric status becomes -2. Both -1 and -2 change nothing; any other value,
			// including 0, resets the bank from columns 4 and 3 and title and fame from columns 1
			// and 2, leveling up when that returns true.
			if(!System.Int32.TryParse(tab.Value[0][0],out cs)){
				cs = -2;
			}

			switch (cs) {
			case -1:
				
				break;
			case -2:
				break;
			default:
				PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4],tab.Value[0][3],true);
				if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1],tab.Value[0][2])){
					CSNinja.singleNinja.InitLevelUp();
				}
				
				break;
			}			
		}
		
		
		OnHandleClickEvent();
	}
				
				
				
	public void OnHandleClickEvent(){
		if(isRetryTutorial){
			CSNinja.singleNinja.csTutorialHint.ClickRetryTutorial(); 
		}
		else{
			CSNinja.singleNinja.csTutorialHint.BackToTutorialScene();
		}
	}
	
	void OnDestroy () {		
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnUploadTutorialPassState;
		PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= this.OnPassTutorial;
	}
}
