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
