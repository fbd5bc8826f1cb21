/*
 * Runs a timed wheel effect around the ninja. While the ninja is not dying, each active child
 * within iMaxTLNum sends nearby coins to itself. Each active child also turns nearby small enemies
 * and bamboo-tagged enemies into energy and tells them to destroy themselves. HaveTLTime counts
 * down while skill time is credited. At zero the wheel shrinks, then DestroySelf clears the screen
 * and resets the circle colour. InitiateTianLun activates the wheel parents and spaces them
 * evenly.
 */
using UnityEngine;

public class CSTianLun : MonoBehaviour {

    public Transform TrNinja;
    /// <summary>
    /// Number of wheel children in use; the loops in Update index TrTLChild up to this value.
    /// </summary>
    public int iMaxTLNum;
    float mHaveTLTime;

    public float HaveTLTime
    {
        // Offset the opposite way to CSSkillFireBuff's timers, but the getter undoes the setter,
        // so reads return what was written.
        get { return mHaveTLTime + PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mHaveTLTime = value - PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
    public Transform[] TrTLParent;
    public Transform[] TrTLChild;

    bool isDestroy = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        if (!CSNinja.singleNinja.isDying)
        {
            // A coin within 60 units of any active child is sent to that child, reparented under
            // the camera's parent and removed from AllCoins. The break stops checking other
            // children for that coin.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
            {
                for (int j = 0; j < iMaxTLNum; j++)
                {
                    if (!TrTLChild[j].gameObject.active)
                        continue;
                    if (PublicHolder.Instance.GlobalData.AllCoins[i] != null)
                        if ((TrTLChild[j].position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < 60)
                        {
                            PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = TrTLChild[j];
                            PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;
                            PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = Camera.mainCamera.transform.parent;
                            PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
                            break;
                        }
                }
            }
            // Small enemies within 20 units are converted to energy and, if still active, told to
            // destroy themselves. They are not removed from AllSmallEnemys here.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.AllSmallEnemys.Count; i++)
            {
                for (int j = 0; j < iMaxTLNum; j++)
                {
                    if (!TrTLChild[j].gameObject.active)
                        continue;
                    if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null)
                        if ((TrTLChild[j].position - PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position).magnitude < 20)
                        {
                            TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position, 3, false, false);
                            if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf)
                                PublicHolder.Instance.GlobalData.AllSmallEnemys[i].gameObject.SendMessage("DestroySelf");
                            break;
                        }
                }
            }
            // Only enemies with a tag containing bamboo within 50 units are taken, and never one
            // that the ninja's transform is parented under.
            for (int i = 0; i < PublicHolder.Instance.GlobalData.AllEnemys.Count; i++)
            {
                for (int j = 0; j < iMaxTLNum; j++)
                {
                    if (!TrTLChild[j].gameObject.active)
                        continue;
                    if (PublicHolder.Instance.GlobalData.AllEnemys[i] != null)
                        if ((TrTLChild[j].position - PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position).magnitude < 50
                            && PublicHolder.Instance.GlobalData.AllEnemys[i].gameObject.tag.Contains("bamboo")
                            && !TrNinja.IsChildOf(PublicHolder.Instance.GlobalData.AllEnemys[i].transform))
                        {
                            TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position, 3, true, false);
                            if (PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf)
                                PublicHolder.Instance.GlobalData.AllEnemys[i].gameObject.SendMessage("DestroySelf");
                            break;
                        }
                }
            }
        }

        // The countdown and skill-time credit run even while the ninja is dying.
        HaveTLTime -= CSNinja.adjustDeltaTime;
        CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.FanZunJian, CSNinja.adjustDeltaTime);
        // isDestroy makes the shrink tween start only once; DestroySelf runs when the tween
        // completes.
        if (HaveTLTime <= 0 && !isDestroy)
        {
            isDestroy = true;
            iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 1, "oncomplete", "DestroySelf", "oncompletetarget", gameObject));
        }
	}

    /// <summary>
    /// Clears the screen and resets the FanZunJian circle colour only when TrNinja is set, then
    /// destroys the object.
    /// </summary>
    void DestroySelf()
    {
        if (TrNinja != null)
        {
            CSNinja.singleNinja.ClearScreen();
            TrNinja.GetComponent<CSNinja>().CircleChangeToColor(SwordName.FanZunJian, false);
            
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Activates the first iMaxTLNum parents and spaces them around Z using integer division.
    /// iMaxTLNum 3 gives 0, 120 and 240. With 7 the step is 51, leaving a 54-degree gap before the
    /// first parent. Remaining parents are deactivated. TrTLParent must have at least iMaxTLNum
    /// entries.
    /// </summary>
    public void InitiateTianLun()
    {
        isDestroy = false;
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 1, "easetype", iTween.EaseType.spring));
        for (int i = 0; i < iMaxTLNum; i++)
        {
            TrTLParent[i].gameObject.SetActiveRecursively(true);
            TrTLParent[i].localEulerAngles = new Vector3(0, 0, (360 / iMaxTLNum) * i);
        }
        for (int i = iMaxTLNum; i < TrTLParent.Length; i++)
        {
            TrTLParent[i].gameObject.SetActiveRecursively(false);
        }
    }
}
