/*
 * Re-applies every listed sprite and texture through NGUIUtility on Awake or on demand, optionally
 * making each pixel perfect.
 */
using UnityEngine;

[System.Serializable]
public class ImageWordsShift : MonoBehaviour {
    public UISprite[] imageWordsSprites;
    public UITexture[] imageWordsTexture;
    public bool isMakePixelPerfect;

    void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        foreach(UISprite sprite in imageWordsSprites)
        {
            NGUIUtility.RefreshSprite(sprite);
            if(isMakePixelPerfect) sprite.MakePixelPerfect();
        }

        foreach (UITexture texture in imageWordsTexture)
        {
            NGUIUtility.RefreshTexture(texture);
            if (isMakePixelPerfect) texture.MakePixelPerfect();
        }
    }
}
