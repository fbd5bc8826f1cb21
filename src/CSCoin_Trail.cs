/*
 * Flies a coin trail toward its target along a curve. Once within 10 units, it grants
 * CoinSupplySkill(CoinValue) once and returns to the CSEnemyInit.qCoinTrail pool. CSCoin sets
 * target and CoinValue and then calls ResetCoinTrail, which parents the trail under the target and
 * picks a random starting offset.
 */
using UnityEngine;

/// <summary>
/// 金币轨迹类
/// </summary>
public class CSCoin_Trail : MonoBehaviour {

    //Nmber：0：位置，1：速度，2：x位置 ，3：y位置
	public Transform target;
	public int CoinValue;
	public int speed;
	public float x;
	public float y;
    //NotCN：1：是第一次、2：距离
	private bool isFirst;
    private float Dis;
	
	// Update is called once per frame
	void Update ()
    {
        //NotCN：如果全局数据不存在立即中止
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }

		if (target != null)
		{
            Dis = (transform.position - target.position).magnitude;
            if ((transform.position - target.position).magnitude > 10f)
            {
                // The x offset decays toward zero at 0.5 per adjusted second. A negative y
                // recovers at 3, and a positive y decays at 0.5.
                if (x > 0.1f)
                {
                    x -= CSNinja.adjustDeltaTime * 0.5f;
                }
                else if (x < -0.1f)
                {
                    
                    x += CSNinja.adjustDeltaTime *0.5f;
                }
                else
                {
                    x = 0;
                }
                if (y > 0.1f)
                {
                    y -= CSNinja.adjustDeltaTime *0.5f;
                }

                else if (y < -0.1f)
                {
                    y += CSNinja.adjustDeltaTime*3;
                }
                else
                {
                    y = 0;
                }

                // Beyond 200 units the speed scales with distance; for example, at 400 units it
                // moves twice as fast.
                transform.position += ((target.position - transform.position).normalized + new Vector3(x, y, 0)) * CSNinja.adjustDeltaTime * speed * ( Dis > 200 ? Dis/200 : 1);
            }
			else if (!isFirst)
			{
				// The isFirst flag makes sure the skill is granted only once per trip.
				isFirst = true;
			    CSNinja.singleNinja.CoinSupplySkill(CoinValue);
                InsertToPool();
			}

            if (PublicHolder.Instance.GlobalData.theGameState == GameState.Result)
            {
                InsertToPool();
            }
		}

	}

    public void ResetCoinTrail()
    {
        transform.parent = target;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        // The starting offset lies in x between -1 and 1 and in y between -2 and 0.8, so most
        // trails bend downward at first.
        x = Random.Range(-1f, 1f);
        y = Random.Range(-2f, 0.8f);
        isFirst = false;
    }

    private void InsertToPool()
    {
        // The pool keeps up to 15 trails and skips a duplicate enqueue; extra trails are
        // destroyed.
        if (CSEnemyInit.qCoinTrail.Count < 15)
        {
            if (!CSEnemyInit.qCoinTrail.Contains(gameObject))
            {
                CSEnemyInit.qCoinTrail.Enqueue(gameObject);
            }
            gameObject.SetActive(false);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
