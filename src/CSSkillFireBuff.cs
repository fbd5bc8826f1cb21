/*
 * Runs a ring of orbiting fires around its holder for a limited skill time. Start spawns
 * InitFireCount fires, and ResortAngles spreads them evenly on a circle of Radius. While time
 * remains, Update spins the ring, credits skill time to the ninja and lets each live fire look for
 * a target. A fire marked dead is replaced through NotifyFireEmmitted and GenNewFire once its
 * CDTime has passed. When the time runs out, each fire becomes a dismiss effect, and those effects
 * are cleared after DismissTime. mSubFireballAndTarget pairs enemies with fireballs, and
 * OnSubFireballEnd and CheckTargeted prune it together with mEnemeyInAttack.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSSkillFireBuff : MonoBehaviour {
	
	/// <summary>
	/// Prefab instantiated for every orbiting fire, both at Start and when a spent fire is
	/// replaced. It must carry a CSSkillFire component, or the next assignment throws inside the
	/// surrounding try.
	/// </summary>
	public GameObject StartFirePrefab;
	/// <summary>
	/// Spawned once per remaining fire when the skill time runs out. It is placed at the fire's
	/// position, parented to this object and kept in mDisMissFireOnMe until DismissTime has passed.
	/// </summary>
	public GameObject FireDismissPrefab;
	public GameObject FireBallPrefab;
    public GameObject AttackBlustPrefab;
	
	/// <summary>
	/// Adjusted seconds that the dismiss effects stay before they are destroyed. The buff object
	/// itself is destroyed DismissTime + 0.5 seconds after the skill ends.
	/// </summary>
	public int DismissTime = 3;
	/// <summary>
	/// Orbit distance in local units. ResortAngles places fires on a circle of this radius in the
	/// local XZ plane.
	/// </summary>
	public float Radius = 10;
	/// <summary>
	/// Rotation rate of the whole ring, multiplied by CSNinja.adjustDeltaTime each frame; child
	/// fires are carried along with it.
	/// </summary>
	public float RotateSpeed = 30;
	
	/// <summary>
	/// Backing store for SkillTime. The initializer writes the raw field, so the duration read
	/// through SkillTime is 10 minus GlobalData.myfloatSecretor.
	/// </summary>
	protected float mSkillTime = 10;
	/// <summary>
	/// Number of fires spawned in Start, and the upper bound on live fires above which ResortAngles
	/// leaves positions untouched.
	/// </summary>
	protected int mInitFireCount = 4;
	
	////////////////////////////////////////////
	protected float mTimeBegin;
	/// <summary>
	/// Adjusted seconds spent in the post-skill branch of Update. It is compared against
	/// DismissTime to decide when to clear the dismiss effects.
	/// </summary>
	protected float mTimeSinceDismiss;
	
	/// <summary>
	/// Live orbiting fires. Entries can be destroyed elsewhere, so every loop skips null (Unity's
	/// destroyed-object check) before using one.
	/// </summary>
	protected List<CSSkillFire> mAllFireOnMe = new List<CSSkillFire >();
	protected List<GameObject> mDisMissFireOnMe = new List<GameObject>();
	protected List<GameObject> mEnemeyInAttack = new List<GameObject>();
	/// <summary>
	/// Maps each targeted enemy to the fireball sent at it. OnSubFireballEnd drops an entry when
	/// its fireball ends, CheckTargeted drops it once the fireball is destroyed, and
	/// mEnemeyInAttack is pruned alongside.
	/// </summary>
	protected Dictionary<GameObject , CSSkillFireBall> mSubFireballAndTarget = new Dictionary<GameObject, CSSkillFireBall>();

	/// <summary>
	/// Set on the frame the elapsed time reaches SkillTime and stays true afterwards; it is exposed
	/// through SkillTimeOver.
	/// </summary>
	protected bool mSkillTimeOver;
	protected int mRequestGenNew;
	//////////////////////////////////////////
	
	public Transform TrNinja;
    /// <summary>
    /// Elapsed skill time. The field holds the value plus GlobalData.myfloatSecretor and the getter
    /// subtracts it again, so a read returns what was written as long as that offset has not
    /// changed in between.
    /// </summary>
    protected float TimeBegin
    {
        get { return mTimeBegin - PublicHolder.Instance.GlobalData.myfloatSecretor; }
        set { mTimeBegin = value + PublicHolder.Instance.GlobalData.myfloatSecretor; }
    }
    /// <summary>
    /// Guards the end-of-skill cleanup so that the delayed Destroy and the CircleChangeToColor
    /// reset run only once.
    /// </summary>
    private bool isDestroy = false;
	// Use this for initialization
	void Start () {
        isDestroy = false;	
		// Goes through the property so the offset is applied to the stored field.
		TimeBegin = 0;
		mAllFireOnMe.Clear();

		try 
		{
			// Each fire starts at (Radius, 0, 0); ResortAngles then spreads them around the
			// circle.
			for ( int i = 0; i < mInitFireCount; i++)
			{
				GameObject goFire = Instantiate(StartFirePrefab) as GameObject;
				CSSkillFire newFire = goFire.GetComponent<CSSkillFire>();
                newFire.ParentSkill = this;
				newFire.transform.parent = this.transform;
				newFire.transform.localPosition = new Vector3(Radius , 0, 0);
                // Falls back to the singleton ninja when no TrNinja was assigned.
                if (TrNinja == null)
                    newFire.TrNinja = CSNinja.singleNinja.transform;
                else
                    newFire.TrNinja = TrNinja;
                mAllFireOnMe.Add(newFire);
			}
			
			// An exception in the loop skips this call and is only printed, so any fires already
			// created stay stacked at (Radius, 0, 0).
			ResortAngles();	
		}
		catch ( System.Exception e ) 
		{
			print("exception : kill fire buff " + e.Message);
		}
	}
	
	// Update is called once per frame
	void Update () {
        float fAdjustTime = CSNinja.adjustDeltaTime;
		// Spins the ring by RotateSpeed scaled with the adjusted delta time, so all child fires
		// orbit together.
		transform.RotateAroundLocal(Vector3.up , RotateSpeed * fAdjustTime);
		
		// Active phase, which runs while elapsed time is below SkillTime. The else branch handles
		// the dismiss phase on every later frame.
		if ( TimeBegin < SkillTime )
		{   
			// Skill time is credited only when no background change is in progress. The key is
			// Fire if the ninja has isGetFire set, otherwise LieYanDao.
			if (!CSNinja.isChangingBG)
			{
				if (CSNinja.singleNinja.isGetFire)
					CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.Fire, fAdjustTime);
				else
					CSNinja.singleNinja.AddSkillTime(DictionarySkillTime.LieYanDao, fAdjustTime);
			}
            TimeBegin += fAdjustTime;
			// The frame that crosses the limit turns the fires into dismiss effects and destroys
			// them. The targeting and replacement work is skipped on that frame.
			if ( TimeBegin >= SkillTime )
			{
				mSkillTimeOver = true;
				
				try 
				{
					//put it on
					if ( mAllFireOnMe != null )
					{
						// One dismiss effect per surviving fire, placed at the fire's world
						// position before the fire is destroyed below.
						foreach (CSSkillFire fire in mAllFireOnMe)
						{
                            if (fire == null)
                                continue;
							GameObject go = Instantiate(FireDismissPrefab) as GameObject;
							go.transform.position =  fire.transform.position;
							go.transform.parent = transform;
							mDisMissFireOnMe.Add(go);
						}
					}
				}
				catch ( System.Exception e ) 
				{
					print( " exception  update skill fire buff " + e.Message);
				}
				
				
				if ( mAllFireOnMe != null )
				{
					foreach (CSSkillFire fire in mAllFireOnMe)
					{
                        if (fire == null)
                            continue;
						Destroy(fire.gameObject);
					}
					mAllFireOnMe.Clear();
				}

                if (!isDestroy)
                {
                    isDestroy = true;
                    // Destruction is scheduled half a second after DismissTime, the point at which
                    // the dismiss branch clears the effects. The LieYanDao circle colour on the
                    // ninja is switched off at the same time.
                    Destroy(this.gameObject, DismissTime + 0.5f);
                    (TrNinja != null ? TrNinja : CSNinja.singleNinja.transform).GetComponent<CSNinja>().CircleChangeToColor(SwordName.LieYanDao, false);
                }
			}
			else
			{
				// Expired fires are gathered here and handled after the loop, because mAllFireOnMe
				// cannot be changed while foreach is enumerating it.
				List<CSSkillFire> listDestroy = new List<CSSkillFire>();
				if ( mAllFireOnMe != null )
				{
					foreach( CSSkillFire fire in mAllFireOnMe )
					{
                        if (fire == null)
                            continue;
						if ( !fire.MarkAsDead )
						{
							// A replacement fire waits out its cooldown before it looks for a target.
							if ( !fire.IsInCD ) fire.FindTarget();
						}
						else
						{
							fire.TimeSinceMarkAsDead += fAdjustTime;
							if ( fire.TimeSinceMarkAsDead > fire.CDTime )
							{
								listDestroy.Add(fire);
							}	
						}
					}
				}
		
		
				if ( listDestroy != null )
				{
					foreach ( CSSkillFire fire in listDestroy )
					{
                        if (fire == null)
                            continue;
						// RemoveFire drops the entry and NotifyFireEmmitted adds a cooled-down
						// replacement at the same position. The old GameObject is destroyed last,
						// so GenNewFire can still read its position.
						RemoveFire(fire);
						NotifyFireEmmitted(fire);
						mAllFireOnMe.Remove(fire);
						Destroy(fire.gameObject);
					}	
				}
		
				// Prunes map entries whose fireball has been destroyed.
				CheckTargeted();
			}
		}
		
		else
		{
			
			mSkillTimeOver = true;
			
			mTimeSinceDismiss += fAdjustTime;
			// Once the count exceeds DismissTime, the effects are destroyed and the list is
			// cleared, so later frames find it empty.
			if ( mTimeSinceDismiss > DismissTime )
			{
				if ( mDisMissFireOnMe != null )
				{
					foreach( GameObject fire in mDisMissFireOnMe )
					{
                        if (fire == null)
                            continue;
						Destroy(fire.gameObject);
					}
					mDisMissFireOnMe.Clear();
				}
			}
		
		}
		
	}

	/// <summary>
	/// Scans the map for the enemy whose value is this fireball; if several keys share it, the last
	/// match wins. That enemy is then removed from mEnemeyInAttack and from the map. A destroyed or
	/// null fireball does nothing.
	/// </summary>
	public void OnSubFireballEnd(CSSkillFireBall fireBall)
	{
		if ( fireBall )
		{
			GameObject goEnemy = null;
			if ( mSubFireballAndTarget != null )
			{
                foreach (KeyValuePair<GameObject, CSSkillFireBall> kvp in mSubFireballAndTarget)
				{
					if ( kvp.Key && kvp.Value == fireBall)
					{
						goEnemy = kvp.Key;
					}
				}
			}
			
			if ( goEnemy && mEnemeyInAttack != null )
			{
				if ( mEnemeyInAttack.Contains(goEnemy))
				{
					mEnemeyInAttack.Remove(goEnemy);
				}
			}
			
			if ( goEnemy && mSubFireballAndTarget != null)
			{
				if ( mSubFireballAndTarget.ContainsKey(goEnemy))
				{
					mSubFireballAndTarget.Remove(goEnemy);
				}
			}
		}
	}
	
	public Dictionary<GameObject,CSSkillFireBall> SubFireballAndTarget
	{
		// Returns the live map itself, so entries added by callers are the ones CheckTargeted and
		// OnSubFireballEnd prune.
		get { return mSubFireballAndTarget; }
	}
	
	/// <summary>
	/// Collects live enemies whose fireball has been destroyed, using Unity's implicit bool, which
	/// is false for destroyed objects. A second pass removes them from both collections, because
	/// the dictionary cannot change while it is being enumerated. Entries whose enemy key is itself
	/// destroyed stay.
	/// </summary>
	public void CheckTargeted()
	{
		List<GameObject> listRemove = new List<GameObject>();
		if ( mSubFireballAndTarget != null )
		{
            foreach (KeyValuePair<GameObject, CSSkillFireBall> kvp in mSubFireballAndTarget)
			{
				if (kvp.Key && !kvp.Value)
				{
					listRemove.Add(kvp.Key);
				}
			}
		}
		
		foreach ( GameObject go in listRemove )
		{
			if ( go && mEnemeyInAttack != null )
			{
				if ( mEnemeyInAttack.Contains(go) )
				{
					mEnemeyInAttack.Remove(go);
				}
			}
			
			if ( go && mSubFireballAndTarget != null )
			{
				if ( mSubFireballAndTarget.ContainsKey(go) )
				{
					mSubFireballAndTarget.Remove(go);
				}
			}
		}
	}
	
	/// <summary>
	/// Same offset scheme as TimeBegin: setting 12 stores 12 plus myfloatSecretor, and reading
	/// gives 12 back.
	/// </summary>
	public float SkillTime
	{
		get { return mSkillTime - PublicHolder.Instance.GlobalData.myfloatSecretor; }
		set { mSkillTime = value + PublicHolder.Instance.GlobalData.myfloatSecretor; }
	}
	
	public bool SkillTimeOver
	{
		get { return mSkillTimeOver; }
		set { mSkillTimeOver = value; }
	}
	
	public int InitFireCount
	{
		get { return mInitFireCount; }
		set { mInitFireCount = value; }
	}
	
	public List<GameObject> EnemeyInAttack
	{
		get { return mEnemeyInAttack; }
		set { mEnemeyInAttack = value; }
	}
	
	/// <summary>
	/// Places the fires not marked dead (gathered in listRemove) evenly on the circle, but only
	/// when there are between 1 and InitFireCount of them. Example: 4 live fires give 90-degree
	/// steps, scaled to radians for Cos and Sin. With Radius 10 they land at (10,0,0), (0,0,10),
	/// (-10,0,0) and (0,0,-10).
	/// </summary>
	public void ResortAngles()
	{
		if ( mAllFireOnMe.Count == 0 )
			return;
		
		List<CSSkillFire> listRemove = new List<CSSkillFire>();
		foreach ( CSSkillFire fire in mAllFireOnMe )
		{
            if (fire == null)
                continue;
			if ( !fire.MarkAsDead )
			{
				listRemove.Add(fire);
			}
		}
		
		if ( listRemove.Count > InitFireCount )
			return;
		
		if ( listRemove.Count <= 0 )
			return;
		
		float fAngle = 360.0f / listRemove.Count;
		for ( int i = 0; i < listRemove.Count; i++)
		{
			float angle = fAngle * i * 0.017453293f;
			CSSkillFire tmpFire = listRemove[i];
			tmpFire.transform.localPosition = new Vector3(Radius * Mathf.Cos(angle),0,Radius * Mathf.Sin(angle));
		}
		
	}
	
	public void RemoveFire( CSSkillFire fire )
	{
		
		if ( mAllFireOnMe != null && mAllFireOnMe.Contains(fire) )
		{
			mAllFireOnMe.Remove(fire);
		}
	}
	
	/// <summary>
	/// Adds a fire at local (10, 0, 0). ResortAngles then moves it onto the circle with the others
	/// if the live count is within InitFireCount.
	/// </summary>
	public void GenNewFire()
	{
		try 
		{
			GameObject go = Instantiate(StartFirePrefab) as GameObject;
			CSSkillFire newFire = go.GetComponent<CSSkillFire>();
            newFire.ParentSkill = this;
			newFire.transform.parent = transform;
            if (TrNinja == null)
                newFire.TrNinja = CSNinja.singleNinja.transform;
            else
                newFire.TrNinja = TrNinja;
            newFire.transform.localPosition = new Vector3(10, 0, 0);
			
			if ( mAllFireOnMe != null )
				mAllFireOnMe.Add(newFire);
			
			ResortAngles();	
		}
		catch ( System.Exception e ) 
		{
			print ( " exception : gen new fire " + e.Message );
		}
	}
	
	/// <summary>
	/// Replacement path: spawns a fire at the old fire's world position and puts it into cooldown
	/// with SetCD. It appends the fire without calling ResortAngles, so the new fire keeps that
	/// spot. A destroyed or null oldOne returns before anything is created.
	/// </summary>
	public void GenNewFire(CSSkillFire oldOne)
	{
		try 
		{
			if ( !oldOne)
				return;
			
			GameObject go = Instantiate(StartFirePrefab) as GameObject;
			CSSkillFire newFire = go.GetComponent<CSSkillFire>();
            newFire.ParentSkill = this;
            if (TrNinja == null)
                newFire.TrNinja = CSNinja.singleNinja.transform;
            else
                newFire.TrNinja = TrNinja;
            newFire.transform.parent = transform;
			newFire.transform.position = oldOne.transform.position;
			newFire.SetCD();
			
			if ( mAllFireOnMe != null )
				mAllFireOnMe.Add(newFire);
		}
		catch ( System.Exception e ) 
		{
			print ( " exception: gen new fire " + e.Message );
		}
	}
	
	/// <summary>
	/// Called from Update for each expired fire; any exception from GenNewFire is printed instead
	/// of propagating.
	/// </summary>
	public void NotifyFireEmmitted(CSSkillFire fire)
	{
		try
		{
			GenNewFire(fire);
		}
		catch ( System.Exception e ) 
		{
			print ( " exception notify fire emmitted : " + e.Message );
		}
	}
}
