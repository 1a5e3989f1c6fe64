/*
 * Shows or hides the attached game object by toggling its active state.
 */
using UnityEngine;//主场景点击显示与隐藏

public class ShowHideController : MonoBehaviour {
    public ShowHideController() {
    }
    public void Show() {
        gameObject.SetActive(true);
    }
    public void Hide() {
        gameObject.SetActive(false);
    }
}
