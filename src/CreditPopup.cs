/*
 * Credits popup that scrolls its text upward in a loop, faster while the text area is held, and
 * draws it above the popup panel.
 */
using UnityEngine;
using System;

public class CreditPopup : EarthKeeperPopupUI
{
    public Transform text;
    public UIPanel textPanel;
    Vector3 textPosition;
    bool moveText;
    bool pressTextArea;
    public float textSpeed = 10f;
    public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
    {
        base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);

        // One above the popup panel in both depth and sorting order, so the scrolling text draws
        // on top of it.
        textPanel.depth = popupPanel.depth + 1;
        textPanel.sortingOrder = popupPanel.sortingOrder + 1;
        // Scrolling starts from wherever the text sits when the popup is set up.
        textPosition = text.localPosition;

        moveText = true;
        pressTextArea = false;
    }

    public void Update(){
        if (text != null && moveText) {
        
            // textSpeed is in local units per second; holding the text area multiplies it by 5.
            textPosition.y += Time.deltaTime*textSpeed * (pressTextArea? 5 : 1);
            
            // Past 1860 it wraps to -480 plus the overshoot, so 1865 becomes -475 and the loop
            // keeps an even pace.
            if( textPosition.y > 1860 ){
                textPosition.y = -480 + (textPosition.y - 1860);
            }
            text.localPosition = textPosition;
        }
    }
    public void OnClickHomePageBtn(){
        Application.OpenURL("http://studio.example/");
    }
    public void OnClickFaceBookBtn(){
        Application.OpenURL("mailto:support@studio.example");
    }

    public void OnPressTextArea(){
        pressTextArea = true;
    }
    public void OnReleaseTextArea(){
        pressTextArea = false;
    }
}
