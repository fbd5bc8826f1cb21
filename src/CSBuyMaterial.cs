/*
 * Offers to buy, with jade, the hammers missing for a sword upgrade. ShowBuyMaterial fills the
 * shortfall labels and stores the sword index. The jade button selects that sword, checks the
 * balance at 20 jades per missing hammer, confirms the connection and then asks the server to fill
 * the hammers. The server result resets bank and hammer counts, then either tries the upgrade at
 * once or opens a purchase tab.
 */
using UnityEngine;
using DataFormat;
using ClientProvider;

public class CSBuyMaterial : MonoBehaviour {
	public Vector3 vPosOnCamera;
	public SpriteText STHammerRequire;
	public SpriteText STHammerNeed;
	public SpriteText STHammerCurrent;
	public SpriteText STJadeRequire;
    private int iSwordIdx;

    void Start()
    {
        transform.parent = Camera.mainCamera.transform;
        transform.localPosition = vPosOnCamera;
    }
	
	/// <summary>
	/// The labels show held and needed hammers and the missing count. For example, 12 needed with 5
	/// held shows x7. They also show the jade shortfall from the sword handler. _idx is stored for
	/// ClickJadeToMaterial.
	/// </summary>
	public void ShowBuyMaterial(string matKind, int _idx)
    {
        int iSwordLv = PublicHolder.Instance.GlobalData.swordHandler.Level;
        CSGlobalData.SwordUpgradeCost costSwordUpgrade = PublicHolder.Instance.GlobalData.swordHandler.GetSwordUpgradeCost();
        
        int iNeedMaterial = costSwordUpgrade.HammerCost;
        int iCurrentMaterial = (int)(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer));
        STHammerNeed.Text = "/" + iNeedMaterial.ToString();
        STHammerCurrent.Text = iCurrentMaterial.ToString();
        STHammerRequire.Text = "x" + (iNeedMaterial - iCurrentMaterial).ToString();
        STJadeRequire.Text = "x" + PublicHolder.Instance.GlobalData.swordHandler.GetLackJadeForSwordUpgrade().ToString();

        iSwordIdx = _idx;
	}
	private void ClickJadeToMaterial()
    {
        // HandleSword selects the stored sword first so that the cost lookup that follows refers
        // to it.
        PublicHolder.Instance.GlobalData.swordHandler.HandleSword((SwordName)iSwordIdx);
        CSGlobalData.SwordUpgradeCost costSwordUpgrade = PublicHolder.Instance.GlobalData.swordHandler.GetSwordUpgradeCost();
        
        uint iLeftWant = ((uint)costSwordUpgrade.HammerCost) - PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(TreasureName.Hammer);
        // The price is 20 jades per missing hammer, so 7 missing hammers need 140 jades. A smaller
        // balance opens the jade purchase tab instead.
        uint iTotalCost = iLeftWant * 20;
        if (PublicHolder.Instance.GlobalData.Bank.Jades >= iTotalCost)
        {
            if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
            {
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickJadeToMaterial;
                PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += this.OnClickJadeToMaterial;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                PublicHolder.Instance.GlobalData.EnableServer(false);
            }
            else
            {
                OnClickJadeToMaterial(true);
            }
        }
        else
        {
            CSBtnManager.singleBtnManager.ShowPurchaseView(0);
        }
	}

    /// <summary>
    /// This is the connection-check continuation. It unsubscribes itself and, on success,
    /// subscribes a one-shot result handler and sends the sword index as a byte.
    /// </summary>
    private void OnClickJadeToMaterial(bool isSuccess)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickJadeToMaterial;
        if (isSuccess)
        {
            PublicHolder.Instance.NetworkCallback.Callback_FillHammer4SwordLevelUp_Event -= this.OnFillHammer4SwordLevelUp;
            PublicHolder.Instance.NetworkCallback.Callback_FillHammer4SwordLevelUp_Event += this.OnFillHammer4SwordLevelUp;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.client.FillHammer4SwordLevelUp(PublicHolder.Instance.GlobalData.myId, (byte)iSwordIdx, true);
        }
    }

    /// <summary>
    /// In the result row, column 0 is the status, columns 2 and 1 reset the bank and column 3 is
    /// the hammer count. An unparsable status maps to ERROR_UNKOWN, which reaches the default case
    /// and does nothing.
    /// </summary>
    private void OnFillHammer4SwordLevelUp(bool isSuccess, Table tab)
    {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_FillHammer4SwordLevelUp_Event -= this.OnFillHammer4SwordLevelUp;
        if (isSuccess && tab != null && tab.Value.Count > 0)
        {
            int iStatus = 0;
            if (!int.TryParse(tab.Value[0][0], out iStatus))
            {
                iStatus = (int)PackageHashCode.Value.ERROR_UNKOWN;
            }
            switch (iStatus)
            {
                case (int)PackageHashCode.Value.SUCCESS:
                // Success and not-enough-jade share one branch: both reset bank and hammers,
                // refresh the weapon view and call AutoUpgrade. The sound plays only on success.
                case (int)PackageHashCode.Value.ERROR_JADE_NOT_ENOUGH:
                    if (iStatus == (int)PackageHashCode.Value.SUCCESS)
                    {
                        CSAudioControl.singleAudio.PlayAu_UseCoinJade();
                    }
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][3]);
                    if (CSBtnManager.singleBtnManager.theObjWeapon != null)
                    {
                        CSBtnManager.singleBtnManager.theObjWeapon.GetComponent<CSWeaponControl>().UpdateWepLvView();
                    }
                    AutoUpgrade();
                    break;
                // Too few items resets the balances like the branch above but opens the jade
                // purchase tab instead of upgrading, and this dialog stays open.
                case (int)PackageHashCode.Value.ERROR_ITEM_NUM_NOT_ENOUGH:
                    // update hammer
                    PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][2], tab.Value[0][1], true);
                    PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer, tab.Value[0][3]);
                    CSBtnManager.singleBtnManager.ShowPurchaseView(0);
                    if (CSBtnManager.singleBtnManager.theObjWeapon != null)
                    {
                        CSBtnManager.singleBtnManager.theObjWeapon.GetComponent<CSWeaponControl>().UpdateWepLvView();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Upgrades the weapon when coins cover the current coin cost, converted to ulong for the
    /// comparison, and otherwise opens the coin purchase tab. Either way the dialog destroys itself
    /// afterwards.
    /// </summary>
    private void AutoUpgrade()
    {
        CSGlobalData.SwordUpgradeCost costSwordUpgrade = PublicHolder.Instance.GlobalData.swordHandler.GetSwordUpgradeCost();
        if (PublicHolder.Instance.GlobalData.Bank.Coins >= (ulong)(long)costSwordUpgrade.CoinCost)
        {
            //upgrade
            if (CSBtnManager.singleBtnManager.theObjWeapon != null)
            {
                CSBtnManager.singleBtnManager.theObjWeapon.GetComponent<CSWeaponControl>().UpgradeWeapon();
            }
        }
        else{
            //buy coin
            CSBtnManager.singleBtnManager.ShowPurchaseView(1);
        }
        Destroy(gameObject);
    }
	
	void  ClickCloseBuyMaterial()
	{
		Destroy(gameObject);
	}

    /// <summary>
    /// Drops both handlers so responses that arrive after closing do not reach a destroyed dialog.
    /// </summary>
    void OnDestroy()
    {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= this.OnClickJadeToMaterial;
        PublicHolder.Instance.NetworkCallback.Callback_FillHammer4SwordLevelUp_Event -= this.OnFillHammer4SwordLevelUp;
    }
}
