/*
 * Shows a notice popup whose body is a web page, created once the popup's move animation finishes.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class MainNoticePopup : EarthKeeperPopupUI
{
    public Transform webViewTop;
    WebViewObject webViewObject;

    public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
    {
        // This is registered before the base setup so that WebViewInit runs when movePosition
        // finishes. WebViewInit unregisters itself, so later finishes add no second web view.
        EventDelegate.Add(movePosition.onFinished, WebViewInit);
        base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);
    }

    void WebViewInit()
    {
        EventDelegate.Remove(movePosition.onFinished, WebViewInit);
        var position = UICamera.mainCamera.WorldToScreenPoint(webViewTop.position);
        webViewObject = webViewTop.gameObject.AddComponent<WebViewObject>();
        webViewObject.Init(cb: (msg) =>
        {
        });
        // Screen y counts from the bottom, so the top margin is the distance from the top of the
        // screen to webViewTop. On a 1080 pixel screen with y at 900, the margin is 180.
        webViewObject.SetMargins(0, (int)(Screen.height - position.y), 0, 0);
        var sb = new StringBuilder();
        sb.Append(Config.BASE_URL);
        sb.Append("/notice/listForApp?lang=");
        sb.Append(LangPack.langCode.ToString());
        webViewObject.LoadURL(sb.ToString());
        webViewObject.SetVisibility(true);
    }

    public override void HideUI()
    {
        // Unregistering here covers a popup closed before its move finished, so no web view is
        // created afterwards.
        EventDelegate.Remove(movePosition.onFinished, WebViewInit);
        if (webViewObject != null)
            webViewObject.SetVisibility(false);
        base.HideUI();
    }
}
