using UnityEngine;

/// <summary>
/// Shows stringToDisplay through the TextMesh on the same object, so the text stays where the
/// object is; it never moves its own transform.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class ObjectLabel : MonoBehaviour {

	public string stringToDisplay;

	private TextMesh textMesh;

	void Awake() {
		textMesh = GetComponent<TextMesh>();
	}

	void Update() {
		// Written every frame, since the string may be set after this label's Start.
		textMesh.text = stringToDisplay;
	}

	public void setColor(Color color) {
		textMesh.renderer.material.color = color;
	}

	/// <summary>
	/// Higher labels are drawn over lower ones: the text is offset towards the camera by 0.01 per
	/// step, without moving the transform.
	/// </summary>
	public void setHeight(float height) {
		textMesh.offsetZ = -0.01f * height;
	}
}
