/*
 * Once at start, multiplies the object's x scale by m_NativeRatio over the screen's aspect ratio;
 * e.g. on a 1.6 screen the default 2.0 gives a factor of 1.25.
 */
using UnityEngine;

public class GuiRatioFixer : MonoBehaviour {

	public float m_NativeRatio = 2.0f;
	
	// Use this for initialization
	void Start () 
	{
		float currentRatio = (float)Screen.width / Screen.height;
		
		Vector3 scale = transform.localScale;
		
		scale.x *= m_NativeRatio / currentRatio;
		
		transform.localScale = scale;
		
	}
	
}
