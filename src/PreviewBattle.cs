/*
 * Starts a skill preview on Start: it applies the log flag, sets the preview manager's current
 * event for roleId, then starts the player model's battle with null.
 */
using UnityEngine;

public class PreviewBattle : MonoBehaviour
{
	protected const string configJsonName = "SkillEditorConfig/PreviewConfig";

	protected TBDPlayerModel player;

	protected bool enableLog = true;

	public int roleId = 70001;

	private void Start()
	{
		BJDebug.EnableDebug = enableLog;
		SkillPreviewManager previewManager = SkillPreviewManager.GetInstance();
		previewManager.SetCurPSkillEvent(roleId);
		player = TBDPlayerModel.GetInstance();
		player.StartBattle(null);
	}
}
