/*
 * Lays out a localized string as alternating labels and sprites. Refresh splits the text for a key
 * on "[spt]": pieces at even positions become labels and pieces at odd positions name sprites,
 * each cloned from the hidden templates into the container table. Widgets from the previous call
 * are destroyed first, so Refresh can run repeatedly.
 */
using UnityEngine;
using System.Collections.Generic;


public class LanguageIconTextPair : MonoBehaviour {

    public UILabel preLabel;
    public UISprite preIcon;
    public UITable container;

    public bool isMakePerfect = true;

    private List<InnerText> textList_ = new List<InnerText>();

    public void Refresh(string format)
    {
        // The templates are hidden, so only the clones appear in the table.
        preLabel.gameObject.SetActive(false);
        preIcon.gameObject.SetActive(false);

        string fullText = LanguageManager.GetInstance().GetText(format);

        // Example: "Cost [spt]coin[spt] each" yields "Cost ", "coin" and " each", giving a label,
        // a coin sprite and another label. Adjacent markers produce empty pieces that still take a
        // slot and keep the alternation.
        string[] texts = fullText.Split(new string[] { "[spt]" }, System.StringSplitOptions.None);

        bool isSprite = false;

        foreach (InnerText text in textList_)
        {
            DestroyImmediate(text.widgetObj_);
        }
        textList_.Clear();

        for (int i = 0; i < texts.Length; ++i)
        {
            string txt = texts[i];
            Debug.Log(isSprite + " txt is " + txt);
            InnerText innerText = new InnerText(txt, isSprite, isSprite ? CreateSprite(txt) : CreateText(txt));

            isSprite = !isSprite;

            textList_.Add(innerText);
        }

        container.Reposition();
        
    }

    private GameObject CreateSprite(string txt)
    {
        GameObject spriteObj = NGUITools.AddChild(container.gameObject, preIcon.gameObject);
        spriteObj.SetActive(true);

        UISprite sprite = spriteObj.GetComponent<UISprite>();
        sprite.spriteName = txt;

        // MakePixelPerfect resizes each sprite to its atlas size; with the flag off, the
        // template's dimensions are kept.
        if (isMakePerfect)
        {
            sprite.MakePixelPerfect();
        }

        return spriteObj;
    }

    private GameObject CreateText(string txt)
    {
        GameObject labelObj = NGUITools.AddChild(container.gameObject, preLabel.gameObject);
        labelObj.SetActive(true);

        UILabel label = labelObj.GetComponent<UILabel>();

        label.text = txt;

        return labelObj;
    }

    private class InnerText
    {
        public string text_;
        public bool isSprite_;
        public GameObject widgetObj_;

        public InnerText(string text, bool isSprite, GameObject widgetObj)
        {
            text_ = text;
            isSprite_ = isSprite;
            widgetObj_ = widgetObj;
        }
    }

}
