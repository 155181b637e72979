/*
 * Shows one cell of a sprite sheet laid out as a Columns by Rows grid by scaling and offsetting
 * the material's main texture. Other scripts set Frame, and Update applies it only when it
 * changes.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class FrameController : MonoBehaviour {
	// variables
	public int Columns = 4; // 4 columns
	public int Rows = 2; // 2 rows
	public int Frame;

	// derived variables
	private int currentFrame = -1;
	private Vector2 frameSize;
	private Material material;

	// constructors
	private void Awake() {
		// Each cell covers 1/Columns by 1/Rows of the texture, for example 0.25 by 0.5 for a 4 by
		// 2 sheet.
		frameSize = new Vector2(1.0f / Columns, 1.0f / Rows);
		material = GetComponent<Renderer>().material;
		if(material != null) {
			material.SetTextureScale ("_MainTex", frameSize);
		}
	}

	// functions
	private void Update() {
		if(currentFrame != Frame) {
			// animation not playing but not in the right frame
			if(material != null) {
				int row = Frame / Columns;
				int col = Frame % Columns;
				// Frames are counted left to right, row by row. Frame 5 with 4 columns gives row
				// 1, column 1, and offset (0.25, 1.0).
				Vector2 offset = new Vector2(col * frameSize.x, (row * frameSize.y) + frameSize.y);
				renderer.material.SetTextureOffset ("_MainTex", offset);
				currentFrame = Frame;
			}
		}
	}
}
