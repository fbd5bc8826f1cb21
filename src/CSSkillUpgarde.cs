/*
 * Drives a skill gauge whose material float _Rate shows fill. UpgradeSkill adds coin value to
 * GlobalData.flCurSkill, clamps it at intBaseSkill, then marks the skill ready and tweens the
 * gauge to its full layout. StartEmptySoulBlock either starts a timed drain or empties the gauge
 * at once. While draining, Update lowers fCurTime and _Rate each frame. When the drain ends,
 * Update resets the shared GlobalData skill values and tweens back to the empty layout.
 */
using UnityEngine;

public class CSSkillUpgarde : MonoBehaviour
{

    /// <summary>
    /// Fill fraction last written to _Rate: current skill over intBaseSkill while charging, or
    /// remaining over total time while draining.
    /// </summary>
    private float flProgress;
    public Transform Skill_anim;
    public Transform TrSkillOut;
    public Transform TrNinja;

    /// <summary>
    /// Total drain time captured when draining starts; it is the divisor in Update.
    /// </summary>
    public float fFixTime;
    public float fCurTime;

    /// <summary>
    /// True while a timed drain started by StartEmptySoulBlock(true, t) is running.
    /// </summary>
    public bool isSkillReduce;

    public Transform TrSkillAll;
    public Transform TrRotate;
    // Use this for initialization
    void Start()
    {
        flProgress = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (isSkillReduce)
        {
            fCurTime -= CSNinja.adjustDeltaTime;
            if (fCurTime > 0)
            {
                // A non-positive total is replaced by 10 so the division is defined. Example:
                // fCurTime 4 and fFixTime 8 give a rate of 0.5.
                if (fFixTime <= 0)
                    fFixTime = 10;
                flProgress = fCurTime / fFixTime;
                renderer.material.SetFloat("_Rate", flProgress);
            }
            else
            {
                // When the drain runs out, collection resumes, the stored skill is zeroed and the
                // gauge returns to its empty layout.
                isSkillReduce = false;
                PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;
                PublicHolder.Instance.GlobalData.flCurSkill = 0;
                Skill_anim.animation.Play("Anim_SkillEmpty");
                AdjustSkillToEmptyState();
            }
        }
    }

    void AdjustSkillToFullState()
    {
        // Running tweens are stopped first so the new scale, move and turn do not compete with an
        // earlier transition. The full turn ends in SetEularToZero, which clears the accumulated
        // rotation.
        iTween.Stop(TrSkillAll.gameObject);
        iTween.Stop(TrRotate.gameObject);
        iTween.ScaleTo(TrSkillAll.gameObject, iTween.Hash("scale", Vector3.one * 1.3f, "time", 1, "islocal", true));
        iTween.MoveTo(TrSkillAll.gameObject, iTween.Hash("x", -16, "y", -84, "time", 1, "islocal", true));
        iTween.RotateAdd(TrRotate.gameObject, iTween.Hash("amount", new Vector3(0, 0, -360), "time", 1, "islocal", true, "oncomplete", "SetEularToZero", "oncompletetarget", gameObject));
    }

    void AdjustSkillToEmptyState()
    {
        iTween.Stop(TrSkillAll.gameObject);
        iTween.Stop(TrRotate.gameObject);
        iTween.ScaleTo(TrSkillAll.gameObject, iTween.Hash("scale", Vector3.one, "time", 1, "islocal", true));
        iTween.MoveTo(TrSkillAll.gameObject, iTween.Hash("x", -8, "y", -15, "time", 1, "islocal", true));
        iTween.RotateAdd(TrRotate.gameObject, iTween.Hash("amount", new Vector3(0, 0, 360), "time", 1, "islocal", true, "oncomplete", "SetEularToZero", "oncompletetarget", gameObject));
        // Only for the Baifa ninja does emptying also remove the bandage.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
        {
            CSNinja.singleNinja.BandageDisappear();
        }
    }

    void SetEularToZero()
    {
        TrRotate.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// When the skill is already ready, coins add nothing and only restart the full animation if it
    /// is not playing. Otherwise the value is added and clamped. With intBaseSkill 100, flCurSkill
    /// 95 and coinValue 10, the total becomes 100, the skill becomes ready, and the full visuals
    /// and ready sound play.
    /// </summary>
    public void UpgradeSkill(float coinValue)
    {
        if (PublicHolder.Instance.GlobalData.isSkillReady)
        {
            if (!Skill_anim.animation.IsPlaying("Anim_SkillFull"))
            {
                Skill_anim.animation.Stop();
                Skill_anim.animation.Play("Anim_SkillFull");
                AdjustSkillToFullState();
            }
            return;
        }
        else
        {
            Skill_anim.animation.Play("Anim_SkillCharge");
        }
        PublicHolder.Instance.GlobalData.flCurSkill += coinValue;
        if (PublicHolder.Instance.GlobalData.flCurSkill >= PublicHolder.Instance.GlobalData.intBaseSkill)
        {
            PublicHolder.Instance.GlobalData.flCurSkill = PublicHolder.Instance.GlobalData.intBaseSkill;
            PublicHolder.Instance.GlobalData.isSkillReady = true;
            Skill_anim.animation.Play("Anim_SkillFull");
            //调整动画等
            AdjustSkillToFullState();
            TrSkillOut.localScale = Vector3.one;
            TrNinja.GetComponent<CSNinja>().TrAnim_SkillOutlook.animation.Play("Anim_SkillCD");
            CSAudioControl.singleAudio.PlayAu_SkillReady();
        }
        // Skipped inside UpdateSkillDisplay while collection is paused, although flCurSkill has
        // already been increased above.
        UpdateSkillDisplay(PublicHolder.Instance.GlobalData.flCurSkill);
    }

    /// <summary>
    /// Hides the skill outlook and zeroes the stored skill. With isSetToZero it also stops draining
    /// and snaps the gauge to the empty layout without tweens.
    /// </summary>
    public void SetBladeToNor(bool isSetToZero = false)
    {
        TrSkillOut.localScale = Vector3.zero;
        PublicHolder.Instance.GlobalData.flCurSkill = 0;
        if (isSetToZero)
        {
            isSkillReduce = false;
            renderer.material.SetFloat("_Rate", 0);
            Skill_anim.animation.Play("Anim_SkillEmpty");
            TrSkillAll.localScale = Vector3.one;
            TrSkillAll.localPosition = new Vector3(-8, -15, 1);
        }
    }

    void SetRateToZero()
    {
        renderer.material.SetFloat("_Rate", 0);
    }

    void UpdateSkillDisplay(float newScore)
    {
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill)
        {
            return;
        }
        flProgress = newScore / PublicHolder.Instance.GlobalData.intBaseSkill;
        this.renderer.material.SetFloat("_Rate", flProgress);
    }

    /// <summary>
    /// Passing true with a time starts a drain lasting fTime. Passing false empties the gauge
    /// immediately and resumes skill collection.
    /// </summary>
    public void StartEmptySoulBlock(bool isNotEmptySoul = false, float fTime = 0)
    {
        if (isNotEmptySoul)
        {
            fCurTime = fFixTime = fTime;
            isSkillReduce = true;
            Skill_anim.animation.Play("Anim_SkillReduce");
        }
        else
        {
            isSkillReduce = false;
            fCurTime = 0;
            PublicHolder.Instance.GlobalData.isPauseCollectSkill = false;
            renderer.material.SetFloat("_Rate", 0);
            Skill_anim.animation.Play("Anim_SkillEmpty");
            AdjustSkillToEmptyState();
        }
    }
}
