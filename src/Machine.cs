/*
 * Defines a rectangle of width by height, offset from the object's x and y position. It draws the
 * rectangle as yellow gizmo lines in the editor and returns it from GetBounds. For an object at
 * the origin with the defaults, the corners are (5,5) and (10,15), and GetBounds gives Rect(5, 5,
 * 5, 10).
 */
using UnityEngine;

public class Machine : MonoBehaviour {
	
	public float width = 5f;
	public float height = 10f;
	public float offsetX = 5f;
	public float offsetY = 5;
	
	private Color boundaryGizmoColor = new Color(1f, 1f, 0f);
	private Vector3 lowerLeft, lowerRight, upperLeft, upperRight;
	
	void Awake() {
		// Corners are fixed at Awake time and the object's z is ignored, so moving the object
		// later does not change GetBounds.
		Vector2 position = new Vector2 (transform.position.x + offsetX, transform.position.y + offsetY);
		lowerLeft = new Vector3 (position.x, position.y);
		lowerRight = new Vector3 (position.x + width, position.y);
		upperLeft = new Vector3 (position.x, position.y + height);
		upperRight = new Vector3 (position.x + width, position.y + height);
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.color = boundaryGizmoColor;
		// Corners are recomputed here so the editor outline follows changes to the transform or
		// offsets.
		Vector2 position = new Vector2 (transform.position.x + offsetX, transform.position.y + offsetY);
		lowerLeft = new Vector3 (position.x, position.y);
		lowerRight = new Vector3 (position.x + width, position.y);
		upperLeft = new Vector3 (position.x, position.y + height);
		upperRight = new Vector3 (position.x + width, position.y + height);
		
		//Draw the rect
		Gizmos.DrawLine (lowerLeft, lowerRight);
		Gizmos.DrawLine (lowerLeft, upperLeft);
		Gizmos.DrawLine (upperLeft, upperRight);
		Gizmos.DrawLine (upperRight, lowerRight);
	}
	
	public Rect GetBounds() {
		return new Rect(lowerLeft.x, lowerLeft.y, width, height);
	}
}
