using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// A guest's bind to the channel in game: the setting panel's buttons (bind as a guest, change the
		/// account otherwise), the web login window, the two bind windows (CSGuestToYixin) and the force-quit hints.
		/// </summary>
		static partial void BuildLogin(CSNinja ninja, CSBtnManager menu, Transform ui)
		{
			CSSetting setting = Prefab("ObjSetting", typeof(CSSetting)).GetComponent<CSSetting>();
			Button("BtnYixinLogin", setting.TrGuestLogin, "ClickYixinLogin");
			Button("BtnChangeYixinID", setting.TrYixinLogin, "ClickChangeYixinID");
			Button("BtnWebLogin", Prefab("ObjQuickLooking", typeof(CSQuickLoadingYixin)).GetComponent<CSQuickLoadingYixin>().ObjWebLoginPart.transform, "ClickWebLogin");
			ninja.ObjTransferGuestToYixin = Prefab("ObjTransferGuestToYixin", typeof(CSGuestToYixin));
			Button("BtnSure", ninja.ObjTransferGuestToYixin.transform, "ClickTransferSure");
			Button("BtnCancel", ninja.ObjTransferGuestToYixin.transform, "ClickTransferCancel");
			ninja.ObjChangeToYixin = Prefab("ObjChangeToYixin", typeof(CSGuestToYixin));
			Button("BtnChange", ninja.ObjChangeToYixin.transform, "ClickGuestToYixin");
			Button("BtnCancel", ninja.ObjChangeToYixin.transform, "ClickTransferCancel");
		}
	}
}
