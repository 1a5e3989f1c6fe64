/*
 * On start, sets this object's UILabel text to the localized string keyed by the GameObject's
 * name, when a label is present.
 */
using UnityEngine;

public class RefreshLabelLanguage : MonoBehaviour
{
    void Start()
    {
        if (gameObject.GetComponent<UILabel>() != null)
        {
            UILabel label = gameObject.GetComponent<UILabel>();
            label.text = LanguageManager.GetInstance().GetText(gameObject.name);
        }
    }

}
