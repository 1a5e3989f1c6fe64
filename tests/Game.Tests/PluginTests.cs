using UnityEngine;
using Xunit;

public class PluginTests
{
	static UIButton AddButton(GameObject root, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		return go.AddComponent<UIButton>();
	}

	static BottomPlaneController CreateBottomPlane()
	{
		GameObject root = new GameObject("BottomPlane");
		root.SetActive(false);
		BottomPlaneController ctrl = root.AddComponent<BottomPlaneController>();
		ctrl.toDragBtn = AddButton(root, "toDrag");
		ctrl.ensureBulidBtn = AddButton(root, "ensure");
		ctrl.cancelBulidBtn = AddButton(root, "cancel");
		ctrl.addBulidBtn = AddButton(root, "add");
		ctrl.cancelSelBtn = AddButton(root, "cancelSel");
		ctrl.preAddBulid = new GameObject("preAdd");
		ctrl.preAddBulid.SetActive(false);
		ctrl.preCancelSel = new GameObject("preCancelSel");
		root.SetActive(true);
		return ctrl;
	}

	[Fact]
	public void PressingCancelSelectThroughUICameraShowsAddAgain()
	{
		BottomPlaneController ctrl = CreateBottomPlane();

		UICamera.Notify(ctrl.cancelSelBtn.gameObject, "OnClick", null);

		Assert.True(ctrl.preAddBulid.activeSelf);
		Assert.False(ctrl.preCancelSel.activeSelf);
	}

	[Fact]
	public void DisabledOrHiddenButtonIgnoresThePress()
	{
		BottomPlaneController ctrl = CreateBottomPlane();

		ctrl.cancelSelBtn.isEnabled = false;
		UICamera.Notify(ctrl.cancelSelBtn.gameObject, "OnClick", null);
		Assert.False(ctrl.preAddBulid.activeSelf);
		Assert.Equal(UIButtonColor.State.Disabled, ctrl.cancelSelBtn.state);

		ctrl.cancelSelBtn.isEnabled = true;
		ctrl.cancelSelBtn.gameObject.SetActive(false);
		UICamera.Notify(ctrl.cancelSelBtn.gameObject, "OnClick", null);
		Assert.False(ctrl.preAddBulid.activeSelf);
		Assert.True(ctrl.preCancelSel.activeSelf);
	}

	static GameObject AddTweenTarget(GameObject root, int width)
	{
		GameObject go = new GameObject("item");
		go.transform.parent = root.transform;
		go.AddComponent<UISprite>().width = width;
		go.AddComponent<TweenPosition>().enabled = false;
		return go;
	}

	[Fact]
	public void TweenPositionsOfTweenAnimationControllerReachTheirEndsInThePlayerLoop()
	{
		GameObject root = new GameObject("TweenAnimation");
		root.SetActive(false);
		TweenAnimationController ctrl = root.AddComponent<TweenAnimationController>();
		ctrl.targetObj_ = AddTweenTarget(root, 100);
		ctrl.targetSprite_ = ctrl.targetObj_.GetComponent<UISprite>();
		ctrl.anOtherObj_ = AddTweenTarget(root, 60);
		ctrl.anOtherSprite_ = ctrl.anOtherObj_.GetComponent<UISprite>();
		root.SetActive(true);

		ctrl.PlayTween();
		PlayerLoop.RunSeconds(0.5f);
		float halfway = ctrl.targetObj_.transform.localPosition.x;
		PlayerLoop.RunSeconds(0.6f);

		Assert.InRange(halfway, 1f, 39f);
		Assert.Equal(40f, ctrl.targetObj_.transform.localPosition.x, 3);
		Assert.Equal(-40f, ctrl.anOtherObj_.transform.localPosition.x, 3);
		Assert.False(ctrl.targetObj_.GetComponent<TweenPosition>().enabled);
	}

	[Fact]
	public void PanelFadeActionTweensAlphaWithHOTweenAndThenRunsOnFinish()
	{
		GameObject fadeIn = new GameObject("fadeIn");
		UIPanel panel = fadeIn.AddComponent<UIPanel>();
		UIPanelFadeAniAction inAction = UIPanelFadeAniAction.Add(fadeIn, false);
		GameObject fadeOut = new GameObject("fadeOut");
		UIWidget widget = fadeOut.AddComponent<UIWidget>();
		UIPanelFadeAniAction outAction = UIPanelFadeAniAction.Add(fadeOut, true);
		int finished = 0;
		inAction.onFinish.Add(new EventDelegate(() => finished++));

		inAction.StartCoroutine(inAction.Execute());
		outAction.StartCoroutine(outAction.Execute());
		PlayerLoop.RunSeconds(0.15f);
		Assert.InRange(panel.alpha, 0.05f, 0.95f);
		Assert.InRange(widget.alpha, 0.05f, 0.95f);
		Assert.Equal(0, finished);
		PlayerLoop.RunSeconds(0.3f);

		Assert.Equal(1f, panel.alpha);
		Assert.Equal(0f, widget.alpha);
		Assert.Equal(1, finished);
		Assert.True(inAction.IsFinish());
	}
}
