/*
 * Builds the login scene in code: a camera carrying CSLoading, whose inspector fields are pointed
 * at freshly made children, then handed to Fill. Button and Label make named children whose text
 * shows the message a button sends. Fill runs last and sets only the fields still empty, so
 * everything wired here by hand is kept. The quick-loading panel comes from Prefab, which caches
 * it per scene build and fills its script's fields.
 */
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The client's version (CSLoading.FirstVer.SecondVer.ThirdVer), compared with the published one.
		public const int FirstVer = 1, SecondVer = 0, ThirdVer = 0;

		// A button is shown as the message it sends, e.g. "[ClickGuestLogin]".
		static Transform Button(string name, Transform parent, string message, bool active = true)
		{
			Transform t = Tr(name, parent, active);
			Label("Text", t, "[" + message + "]");
			return t;
		}

		/// <summary>
		/// The login scene: its camera with CSLoading, the dialog panels in DialogType order, the login
		/// buttons (shown once the server has answered), the server list and the loading bar.
		/// </summary>
		static void BuildLoading()
		{
			GameObject cam = Go("LoadingCamera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			CSLoading l = cam.AddComponent<CSLoading>();
			Transform ui = cam.transform;
			// The version fields are copied from the constants above, so changing FirstVer,
			// SecondVer or ThirdVer is enough to change what the client reports.
			l.FirstVer = FirstVer;
			l.SecondVer = SecondVer;
			l.ThirdVer = ThirdVer;

			l.TrDialog = Tr("TrDialog", ui, false);
			// Sizes gives the DialogType count, so there is one hidden panel per index, named by
			// casting that index to DialogType; the lookups below index d with (int) of a
			// DialogType.
			l.TrTypeOfDialog = new Transform[Sizes["TrTypeOfDialog"]];
			for (int i = 0; i < l.TrTypeOfDialog.Length; i++) {
				string type = ((DialogType)i).ToString();
				l.TrTypeOfDialog[i] = Tr(type, l.TrDialog, false);
				Label("Title", l.TrTypeOfDialog[i], type);
			}
			Transform[] d = l.TrTypeOfDialog;
			// Only these six dialog types get a close button; the others get their own buttons
			// further down.
			foreach (DialogType t in new[] { DialogType.NotNetBeforeMaintenance, DialogType.SystemMaintenance, DialogType.NotNetAfterMaintenance, DialogType.YixinTimeNotCorrect, DialogType.FrozenAccount, DialogType.CoverYixinAccount })
				Button("BtnClose", d[(int)t], "ClickHideDialog");
			l.STSystemMaintenance = Label("STSystemMaintenance", d[(int)DialogType.SystemMaintenance], "");
			l.TrForceUpdate = Button("TrForceUpdate", d[(int)DialogType.NewVersion], "ClickGoToDownLoadYixin");
			// The NewVersion panel holds both choices: a lone force-update button, and a
			// later-update group with its own later and download buttons.
			l.TrLaterUpdate = Tr("TrLaterUpdate", d[(int)DialogType.NewVersion]);
			Button("BtnLater", l.TrLaterUpdate, "ClickLaterUpdateGame");
			Button("BtnDownload", l.TrLaterUpdate, "ClickGoToDownLoadYixin");
			Button("BtnSure", d[(int)DialogType.TransferGuestToYixin], "ClickTransferSure");
			Button("BtnCancel", d[(int)DialogType.TransferGuestToYixin], "ClickTransferCancel");
			l.TrFrozenAccount = Tr("TrFrozenAccount", d[(int)DialogType.FrozenAccount]);
			l.STFreezeReason = Label("STFreezeReason", l.TrFrozenAccount, "");
			l.STUnFreezeTime = Label("STUnFreezeTime", l.TrFrozenAccount, "");
			l.TrGameCenter = Button("TrGameCenter", d[(int)DialogType.FrozenAccount], "ClickCustomerService");
			Button("BtnCover", d[(int)DialogType.CoverYixinAccount], "ClickGuestToYixin");

			// Hidden until the server info says which ones to show.
			l.TrBtnGuest = Button("TrBtnGuest", ui, "ClickGuestLogin", false);
			l.TrBtnYixin = Button("TrBtnYixin", ui, "ClickYixinLogin", false);
			// These login buttons are hidden twice over, inactive and at scale zero.
			l.TrBtnGuest.localScale = l.TrBtnYixin.localScale = Vector3.zero;	// shown by the channel (ShowTwoLoginBtns)
			l.TrBtnOtherChannel = Button("TrBtnOtherChannel", ui, "ClickYixinLogin");
			l.TrBtnOtherChannel.localScale = Vector3.zero;
			l.TrNameSure = Hidden("TrNameSure", ui);
			l.TrNameCancel = Hidden("TrNameCancel", ui);
			Label("Text", l.TrNameCancel, "[ClickCancelName]");

			l.TrServerBtns = Tr("TrServerBtns", ui, false);
			// The server button is made through EngineHost.Prefab, outside the scene, so it is a
			// template rather than a visible child of ui.
			l.ServerBtn = EngineHost.Prefab("ServerBtn");
			l.ServerBtn.AddComponent<BoxCollider>();
			l.ServerBtn.AddComponent<UIButton>();
			l.ServerBtn.AddComponent<CSServerBtn>().STServerBtnName = Label("STServerBtnName", l.ServerBtn.transform, "");

			l.TrInitingGame = Hidden("TrInitingGame", ui);
			l.TrProgress = Tr("TrProgress", l.TrInitingGame);
			l.STTips = Label("STTips", l.TrInitingGame, "");
			l.STLoading = Label("STLoading", l.TrInitingGame, "");
			l.STLoadingState = Label("STLoadingState", l.TrInitingGame, "");
			l.TrDart = Tr("TrDart", l.TrInitingGame);
			l.TrStarAnimation = Tr("TrStarAnimation", ui, false);

			// The quick-loading panel: the messenger's web login offer, or the customer service part.
			l.ObjQuickLoading = Prefab("ObjQuickLoading", typeof(CSQuickLoadingYixin));
			// Prefab has already run Fill on this script, so its part fields hold placeholder
			// children that the buttons below can attach to.
			CSQuickLoadingYixin q = l.ObjQuickLoading.GetComponent<CSQuickLoadingYixin>();
			Button("BtnWebLogin", q.ObjWebLoginPart.transform, "ClickWebLogin");
			Label("Text", q.ObjCustomerServicePart.transform, "客服");
			Button("BtnClose", l.ObjQuickLoading.transform, "ClickCloseQuickLoading");
			// Fill skips every field set above because it is no longer null; only the remaining
			// ones get placeholders under ui.
			Fill(l, ui);
		}
	}
}
