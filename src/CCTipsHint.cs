/*
 * Drives a red notification badge from HintBadgeNum, re-evaluated every frame in Update and,
 * through ExecuteInEditMode, in the editor as well. A count of zero or less hides both dots and
 * clears the label; otherwise NoTextType shows only a shrunken small dot, while the numbered style
 * shows the count on the small dot for one digit or the large dot for two.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CCTipsHint : MonoBehaviour
{
    public SpriteText TargetSprite; //数字标签
    public PackedSprite HintDotSmall; //小红点
    public PackedSprite HintDotLarge;//大红点

    public int HintBadgeNum;

    public bool NoTextType; //背景就为发亮的红点

    // Use this for initialization
    void Start()
    {
        HintDotLarge.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (HintBadgeNum <= 0)
        {
            HintDotSmall.gameObject.SetActive(false); //小红点
            HintDotLarge.gameObject.SetActive(false); //大红点
            if (TargetSprite)
            {
                TargetSprite.Text = string.Empty; //数字标签
            }
            
            return;
        }

        if (NoTextType)
        {
            if (TargetSprite)
            {
                TargetSprite.gameObject.SetActive(false);
            }

            HintDotSmall.transform.localScale = new Vector3(0.75f,0.75f,1);
            HintDotSmall.gameObject.SetActive(true);
            HintDotLarge.gameObject.SetActive(false);
        }
        else if (TargetSprite || NoTextType)
        {
            TargetSprite.gameObject.SetActive(true);
            var text = HintBadgeNum.ToString();

            // Caps the label at two characters, so 150 shows as "99" and the length test below
            // then picks the large dot.
            if (HintBadgeNum > 99)
            {
                text = "99";
            }

            TargetSprite.Text = text;
     
            if (text.Length == 1)
            {
                HintDotSmall.transform.localScale = Vector3.one;
                HintDotSmall.gameObject.SetActive(true); //小红点
                HintDotLarge.gameObject.SetActive(false);//大红点
            }
            else
            {
                HintDotSmall.gameObject.SetActive(false);//小红点
                HintDotLarge.gameObject.SetActive(true); //大红点
            }
        }
    }
}
