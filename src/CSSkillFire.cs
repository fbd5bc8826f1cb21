/*
 * Represents one fire orb belonging to a CSSkillFireBuff. FindTarget picks the nearest eligible
 * enemy, launches a CSSkillFireBall at it and retires this orb, while Update counts down a
 * cooldown with CSNinja.adjustDeltaTime. Every orb and fireball shares the parent skill's
 * EnemeyInAttack list, so a target claimed by one is skipped by the others until its fireball
 * releases it. ParentSkill must be set before FindTarget runs.
 */
using UnityEngine;

public class CSSkillFire : MonoBehaviour {

    protected CSSkillFireBuff mParentSkill ;
    protected bool mMarkAsDead ;
    protected GameObject mDismissFireObj ;
    protected float mTimeSinceMarkAsDead ;
    public float CDTime = 1f ;
    protected float mTimeSinceCD ;
    public Transform TrNinja;    //外面会设置好
    public float TimeToDestroy = 1f ;

	// Use this for initialization
	void Start () 
    {
        // mTimeSinceCD starts at 0, so the orb is not in cooldown until SetCD is called; this
        // class never advances the dead timer set here.
        mTimeSinceMarkAsDead = CDTime ;
	}
	
	// Update is called once per frame
	void Update () 
    {
        float adjustedTimeSinceLast = CSNinja.adjustDeltaTime ;
        // Counts down with no lower bound; IsInCD stays true only while the value is above 0.
        mTimeSinceCD -= adjustedTimeSinceLast ;
	}


    public bool FindTarget()
    {
        // An eligible target is active, within 300 units and not already in EnemeyInAttack; the
        // closest one wins.
        float minDistance = float.MaxValue ;
        GameObject minDistanceObj = null ;

        //搜索小怪
        foreach( GameObject go in PublicHolder.Instance.GlobalData.AllSmallEnemys )
        {
            if( null == go )
            {
                continue ;
            }
            float fTemp = Vector3.Distance( transform.position , go.transform.position ) ;
            if( ( fTemp <= 300f )
                && ( fTemp < minDistance )
                && ( go.activeInHierarchy ) && ( false == mParentSkill.EnemeyInAttack.Contains( go ) ) )
            {
                minDistanceObj = go ;
                minDistance = fTemp ;
            }
        }

        //如果为寺鬼，藤手要搜索Boss
        if( NinjaName.Sigui == PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName )
        {

            // For Sigui the full enemy list is also searched, starting from the small-enemy
            // minimum, and the strict < keeps the earlier find on a tie. Example: a small enemy at
            // 200 and a boss at 150 picks the boss.
            foreach( GameObject go in PublicHolder.Instance.GlobalData.AllEnemys )
            {
                if( null == go )
                {
                    continue ;
                }
                float fTemp = Vector3.Distance( transform.position , go.transform.position ) ;
                if( ( fTemp <= 300f )
                    && ( fTemp < minDistance )
                    && ( go.activeInHierarchy ) && ( false == mParentSkill.EnemeyInAttack.Contains( go ) ) )
                {
                    minDistanceObj = go ;
                    minDistance = fTemp ;
                }
            }
        }

        //伤害target
        if( minDistanceObj )
        {
            // Claims the target before spawning, so other orbs skip it.
            mParentSkill.EnemeyInAttack.Add( minDistanceObj ) ;

            GameObject fireBallObj = Instantiate( mParentSkill.FireBallPrefab ) as GameObject ;
            CSAudioControl.singleAudio.PlayFireInit() ;

            CSSkillFireBall fireScript = fireBallObj.GetComponent<CSSkillFireBall>() ;

            // Falls back to the player's ninja when TrNinja was not set.
            if( null == TrNinja )
            {
                fireScript.TrNinja = CSNinja.singleNinja.transform;
            }
            else
            {
                fireScript.TrNinja = TrNinja;
            }

            fireScript.AttackTarget = minDistanceObj ;
            fireScript.ParentSkill = mParentSkill ;
            fireScript.transform.position = transform.position ;

            // Indexer assignment replaces any fireball stored earlier for this target.
            mParentSkill.SubFireballAndTarget[ minDistanceObj ] = fireScript ;

            // After firing, the orb deactivates and resets its dead timer to 0; when nothing
            // qualifies, the method returns false and leaves the orb untouched.
            gameObject.SetActive( false ) ;
            mMarkAsDead = true ;
            mTimeSinceMarkAsDead = 0 ;

            return true;
        }

        return false;
    }

    public void SetCD()
    {
        mTimeSinceCD = CDTime;
    }

    public float TimeSinceMarkAsDead
    {
        get { return mTimeSinceMarkAsDead; }
        set { mTimeSinceMarkAsDead = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [mark as dead].
    /// </summary>
    /// <value>
    /// <c>true</c> if [mark as dead]; otherwise, <c>false</c>.
    /// </value>
    public bool MarkAsDead
    {
        get { return mMarkAsDead; }
        set { mMarkAsDead = value; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is in cd.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is in cd; otherwise, <c>false</c>.
    /// </value>
    public bool IsInCD
    {
        get {
            return mTimeSinceCD > 0 ; }
    }

    public CSSkillFireBuff ParentSkill
    {
        get { return mParentSkill; }
        set { mParentSkill = value; }
    }

    public GameObject DismissFireObj
    {
        get { return mDismissFireObj; }
        set { mDismissFireObj = value; }
    }
}
