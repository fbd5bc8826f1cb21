/*
 * List item that shows one question-and-answer pair from mDataHold; UpdateView skips null data and
 * does not rewrite the texts when it holds the same object as last time.
 */
using UnityEngine;


public class CSAskAndAnswer : CCListItem
{
    public SpriteText STTitle;
    public SpriteText	STContent;
	
	protected CSSetting.AskAndAnswerUnit mLastData;
	
    public override void RefeshItemContent(){
        UpdateView();
    }
	
    public void UpdateView(){
        CSSetting.AskAndAnswerUnit tTempData = this.mDataHold as CSSetting.AskAndAnswerUnit;
        if(tTempData == null){
            return;
        }
        if(this.mLastData == tTempData){
            return;
        }
        this.mLastData = tTempData;
		
        this.STTitle.Text = tTempData.Question;
        this.STContent.Text = tTempData.Answer;
    }
}
