/*
 * Moves a spawned fireball toward its AttackTarget each LateUpdate and resolves the hit once
 * through TouchTarget, which releases the target from the parent skill's EnemeyInAttack and calls
 * OnSubFireballEnd. CSSkillFire sets TrNinja, AttackTarget and ParentSkill right after
 * instantiating it.
 */
using UnityEngine;
using System.Collections.Generic ;
public class CSSkillFireBall : MonoBehaviour {

    protected CSSkillFireBuff mParentSkill ;
    public Transform TrNinja;    //外面会设置好
    protected GameObject mAttackTarget ;
    public float Speed = 20f;
    public float DelayDestoryTime = 1f ;

    protected bool mMarkAsDead ;

    public List<GameObject> FxToShutDown = new List<GameObject>() ;
    public List<GameObject> FxToDelay = new List<GameObject>() ;


	// Use this for initialization
	void Start () 
    {
        
	}
    	
    void LateUpdate()
	{
        // A destroyed Unity object tests false here, which sends control to the cleanup branch.
        if( mAttackTarget )
        {
            if( ( null != mAttackTarget ) && ( mAttackTarget.gameObject.activeInHierarchy ) )
            {
                // The hit radius is 8 units; farther away, the ball faces the target and advances
                // Speed units per adjusted second. An inactive target also counts as a hit.
                if( Vector3.Distance( transform.position , mAttackTarget.transform.position ) > 8f )
                {
                    transform.LookAt( mAttackTarget.transform ) ;
                    transform.Translate( Vector3.forward * CSNinja.adjustDeltaTime * Speed  ) ;
                }
                else
                {
                    TouchTarget() ;
                    return;
                }
            }
            else
            {
                TouchTarget() ;
                return;
            }
        }
        else
        {
            // With the target gone, this releases it from the parent list if it is still held and
            // destroys the ball after DelayDestoryTime; it repeats each frame until the
            // destruction happens.
            if( ( mParentSkill ) && ( mParentSkill.EnemeyInAttack.Contains( mAttackTarget ) ) )
            {
                mParentSkill.EnemeyInAttack.Remove( mAttackTarget ) ;
                mParentSkill.OnSubFireballEnd( this ) ;
            }
            Destroy( gameObject , DelayDestoryTime ) ;
        }
    }

    private void TouchTarget()
    {
        // mMarkAsDead makes the hit run only once, even though LateUpdate keeps calling this until
        // the delayed Destroy.
        if( mMarkAsDead || null == mAttackTarget )
        {
            return ;
        }
        foreach( GameObject go in FxToShutDown )
        {
            if( null == go )
            {
                continue ;
            }
            go.SetActive( false ) ;
        }
        foreach( GameObject go in FxToDelay )
        {
            if( null == go )
            {
                continue ;
            }
            // Zero emission stops new particles while existing ones finish during the destroy
            // delay.
            go.particleEmitter.maxEmission = 0 ;
            go.particleEmitter.minEmission = 0 ;
        }
        if( ( null != mAttackTarget ) && ( mParentSkill )
            && ( mParentSkill.EnemeyInAttack.Contains( mAttackTarget ) ) )
        {
            mParentSkill.EnemeyInAttack.Remove( mAttackTarget ) ;
            mParentSkill.OnSubFireballEnd( this ) ;
        }
        // Only an active target is turned into energy: the third argument is true for anything
        // outside AllSmallEnemys, isFromBoss is set when the ninja in use is Sigui, and the target
        // then receives RemoveFromList.
        if( ( null != mAttackTarget ) && mAttackTarget.gameObject.activeInHierarchy )
        {
            bool isFromBoss = false ;
            if( PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui )
            {
                isFromBoss = true ;
            }
            if( PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains( mAttackTarget ) )
            {
                TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy( transform.position , 3 , false , isFromBoss ) ;
            }
            else
            {
                TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy( transform.position , 3 , true , isFromBoss ) ;
            }
            mAttackTarget.SendMessage( "RemoveFromList" ) ;
        }
        CSAudioControl.singleAudio.PlayFireHit() ;
        // The blast and hit sound still play when the target had already gone inactive.
        GameObject blustObj = Instantiate( mParentSkill.AttackBlustPrefab ) as GameObject ;
        blustObj.transform.position = transform.position ;
        Destroy( gameObject , DelayDestoryTime ) ;
        mMarkAsDead = true ;
    }

    public CSSkillFireBuff ParentSkill
    {
        get { return mParentSkill; }
        set { mParentSkill = value; }
    }

    public GameObject AttackTarget
    {
        get { return mAttackTarget; }
        set { mAttackTarget = value; }
    }
}
