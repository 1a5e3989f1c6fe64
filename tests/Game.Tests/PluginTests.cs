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
}
