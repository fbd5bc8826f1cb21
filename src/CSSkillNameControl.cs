/*
 * Prepares and switches skill-name sprites. InitialSkillName makes them transparent and doubles
 * their scale, then 0.05 seconds later moves the first one to a fixed local position.
 * ShowSkillName plays one animation index on the first four.
 */
using UnityEngine;

public class CSSkillNameControl : MonoBehaviour {
 
    public Transform[] TrSkillName;
	// Use this for initialization
    public void InitialSkillName()
    {
        for (int i = 0; i < TrSkillName.Length; i++)
        {
            iTween.ColorTo(TrSkillName[i].gameObject, iTween.Hash("a", 0, "time", 0.01f));
            TrSkillName[i].localScale = Vector3.one * 2;
        }
        Invoke("MoveSkillNameToRightPlace", 0.05f);
    }

    private void MoveSkillNameToRightPlace()
    {
        TrSkillName[0].localPosition = new Vector3(-6, 57, 0);
    }

    public void ShowSkillName(int iIndex)
    {
        // Loops over exactly four entries, so TrSkillName needs at least four elements, each with
        // a PackedSprite.
        for (int i = 0; i < 4; i++)
        {
            TrSkillName[i].GetComponent<PackedSprite>().DoAnim(iIndex);
        }
    }
}
