/*
 * Writes a color field into a material property every frame, also in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class MatColorAnim : MonoBehaviour {
	public Material mMat;
	public string colorName;
	public Color matColor;

	void Update()
	{
		if (mMat == null)
			return;
		// An empty property name falls back to "_Color" and is stored back into the field.
		if (string.IsNullOrEmpty (colorName))
			colorName = "_Color";

		mMat.SetColor (colorName, matColor);
	}
}
