// Stand-in for NGUI (UISlider): a progress bar that can be dragged; holds its value.
public class UISlider : UIProgressBar
{
}
