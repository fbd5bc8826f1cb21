/*
 * Drives a helper object beside the ninja that can attract coins, collect coins and clear enemies,
 * as chosen by its inspector flags. Each frame it scans the shared GlobalData.AllCoins list.
 * Magnet mode hands a nearby coin to CSCoin's homing logic and removes it from the list. Collide
 * mode makes a nearby coin pay out at once. Through OnTriggerStay it also removes enemies it
 * overlaps. In both coin modes each loop handles at most one coin per frame because it breaks
 * after the first match.
 */
using UnityEngine;

public class CSClearScreen : MonoBehaviour {

	public Transform TrNinja;
    public bool isAttractCoin; //是否要磁铁
    public bool isCollideCoin; //是否要碰撞金币

    public float distance;
    public bool isDestroy;//是否要屏幕清理

	void Start ()
    {
        // A screen-clear object lives for exactly one second.
        if (isDestroy)
        {
            Destroy(gameObject,1f);
        }
    }
	
    /// <summary>
    /// 屏幕清理 
    /// 首先，清理对象被放到 z=200
    /// 磁铁范围内吸引所有的金币
    /// 然后是金币吸引碰撞
    /// </summary>
	void Update () 
    {
        if (isDestroy)
        {
            // Z is forced to 200 every frame while the object lives.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 200);
        }

        if(isAttractCoin)
        {
            // Removing the coin at i and then breaking keeps the loop from skipping or re-indexing
            // entries after the removal.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
            {
                //磁铁范围内吸引所有的金币
                if (( transform.position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < distance &&
                    PublicHolder.Instance.GlobalData.AllCoins[i] != null&&
                    PublicHolder.Instance.GlobalData.AllCoins[i].activeSelf) 
                {
                    // CSCoin.Update picks these up and moves the coin toward TrNinja at 500 units
                    // per adjusted second until it is within 30 units, then collects it.
                    PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = TrNinja;//让这些充满能量的金币有了可以追踪的的目标
                    PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;  //有了可以追逐的目标
                    // Reparenting under the camera's parent detaches the coin from the coin group
                    // that moves it.
                    PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = Camera.mainCamera.transform.parent;  
                    // Dropping the coin from AllCoins keeps later frames and other magnets from
                    // choosing it again.
                    PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
                    break;
                }
            }
        }

        if (isCollideCoin)
        {
            for (int i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
            {
                //金币和忍者碰撞
                if ((transform.position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < distance &&
                    PublicHolder.Instance.GlobalData.AllCoins[i] != null &&
                    PublicHolder.Instance.GlobalData.AllCoins[i].activeSelf) 
                {
                    // SendMessage reaches CSCoin's private CoinChangeTrail, which pays out the
                    // coin and, through its DestroySelf, removes it from AllCoins.
                    PublicHolder.Instance.GlobalData.AllCoins[i].transform.SendMessage("CoinChangeTrail");
                    break;
                }
            }
        }
	}

	/// <summary>
	/// Runs every physics step while an enemy overlaps, so a target that is not yet removable is
	/// checked again later.
	/// </summary>
	void OnTriggerStay(Collider collider)
    {
		//是tag的一部分 包含 enemy   而且不包含 ninja 自身，
		//越过固定目标的敌人直接清除；否则只有 enemy_Aim 且已更换父节点时才清除
        if (collider.tag.Contains("enemy") && !collider.tag.Contains("ninja") && TrNinja != null)
        {
            // An enemy left of the enemy controller's fixed target is turned into energy for the
            // ninja and then removed.
            if (collider.transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
            {
                //越过时转化为能量并消除
                TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(collider.transform.position, 3, false, false);
                // DestroySelf is only sent to an enemy that is still active.
                if (collider.gameObject.activeSelf) 
                    collider.gameObject.SendMessage("DestroySelf"); 
            }
            else 
            {
				// Enemies at or right of the fixed target are removed only when tagged enemy_Aim
				// and their isChangeParent flag is set; all others are left alone.
				if (collider.tag.Contains("enemy_Aim"))
				{
					CSEnemy_flyBamAim csFyBamAim = collider.GetComponent<CSEnemy_flyBamAim>();
					if (csFyBamAim.isChangeParent) 
						collider.gameObject.SendMessage("DestroySelf"); 
				}
            }
        }
    }
}
