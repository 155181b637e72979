/*
 * Scrolls the camera sideways when the user drags. It uses one finger on Android and iPhone
 * players and the left mouse button on other platforms, and a fast release makes the camera coast
 * to a stop. Each frame, Update asks ProcessTouch or ProcessMouse to handle input. While the
 * pointer is down they move the camera and return false; otherwise they return true, and Update
 * then applies the fading fling velocity. The press, move and release branches share the position
 * and time fields, so the press must set them before a move or release reads them. Every frame
 * ends by clamping x into [xMin, xMax].
 */
using UnityEngine;

public class CameraScrollScript : MonoBehaviour {
  public float sensitivity = 0.25f;
  /// <summary>
  /// Seconds a fling takes to fade out; with 1, a fling coasts for one second after release.
  /// </summary>
  private float duration = 1;

  /// <summary>
  /// Allowed range of the camera's x position, applied by ClampToLevelBounds after all movement in
  /// a frame.
  /// </summary>
  public float xMin;
  public float xMax;

  private Vector3 startPositionWorld, endPositionWorld, deltaPosition;
  private float startTime, endTime, dragDuration;
  /// <summary>
  /// World units per second, set when a fast release starts a fling; only its x part is applied
  /// while coasting.
  /// </summary>
  private Vector3 scrollVelocity;
  /// <summary>
  /// Screen positions of the press, the previous drag frame and the latest drag frame; the last two
  /// give the per-frame step that decides whether a release starts a fling.
  /// </summary>
  private Vector3 startPositionScreen, lastPositionScreen;
  private Vector3 screenStartWorld;
  private Vector3 endPositionScreen;
  private Vector3 screenEndWorld; 
  private Vector3 screenDelta;
  private bool useTouch;
	
    // Use this for initialization
    void Start () {
        // Touch input is chosen only for Android and iPhone players; any other platform uses the
        // mouse.
        if(Application.platform == RuntimePlatform.Android)
        {
            useTouch = true;
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            useTouch = true;
        }
        else
        {
            useTouch = false;
        }
    }
	
    // Update is called once per frame
    void Update () {
        if(useTouch)
        {
            if ( ProcessTouch() ) {
                // Time since the last fling release, divided by duration; Vector3.Lerp clamps it
                // to 1, so the speed falls linearly to zero. Example: a fling of 8 units/s in x,
                // 0.25 s after release, moves the camera 6 × deltaTime this frame.
                float scrollMultipler = ( Time.time - endTime )/duration;

                Vector3 vec = Vector3.Lerp(scrollVelocity, Vector3.zero, scrollMultipler );
                Vector3 v = new Vector3(vec.x*Time.deltaTime, 0, 0);
                transform.Translate( v );

                // After the fade ends, the velocity is zeroed so the camera coasts no further.
                if ( scrollMultipler > duration ) {
                    scrollVelocity = Vector3.zero;
                }
            }

        }
        else
        {
            if ( ProcessMouse() ) {
                float scrollMultipler = ( Time.time - endTime )/duration;

                Vector3 vec = Vector3.Lerp(scrollVelocity, Vector3.zero, scrollMultipler);
                Vector3 v = new Vector3(vec.x*Time.deltaTime, 0, 0);
                transform.Translate( v );

                if ( scrollMultipler > duration ) {
                    scrollVelocity = Vector3.zero;
                }
            }
        }

        // Clamping runs after both dragging and coasting, so neither can leave x outside the
        // range.
        ClampToLevelBounds();	
    }
	
	/// <summary>
	/// Processes the touch.
	/// </summary>
	/// <returns><c>true</c>, if touch was processed, <c>false</c> otherwise.</returns>
	private bool ProcessTouch() {
        // Only a single touch drives scrolling; with zero or several touches the method returns
        // true, so any fling keeps coasting.
        if ( Input.touchCount == 1 ) {
            Touch touch = Input.GetTouch(0);
			
            if ( touch.phase == TouchPhase.Began ) {

                // A new press stops any running fling.
                scrollVelocity = Vector3.zero;
				
                startTime = Time.time;
				
                // World point under the finger at a depth equal to the camera's |z|; it stays
                // fixed for the whole drag.
                startPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                    touch.position.x, touch.position.y, Mathf.Abs(camera.transform.position.z)));
				
                startPositionScreen = touch.position;
                lastPositionScreen = touch.position;
                endPositionScreen = touch.position;
				
                return false;
            }
            else if( touch.phase == TouchPhase.Moved ) {
				
                endPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                    touch.position.x, touch.position.y, Mathf.Abs(camera.transform.position.z)));
				
                lastPositionScreen = endPositionScreen;
                endPositionScreen = touch.position;
				
                // Moving the camera by the gap between the pressed world point and the point now
                // under the finger puts the pressed point back under the finger, along x only.
                deltaPosition = startPositionWorld - endPositionWorld;

                transform.Translate( new Vector3( deltaPosition.x, 0, 0 ) );
				
                return false;
            }
            else if ( touch.phase == TouchPhase.Ended ) {
				
                // Only the last drag frame's screen step counts, so a drag that stops before
                // release gives a small delta and no fling; the threshold is 10 pixels on either
                // axis.
                Vector3 delta = endPositionScreen - lastPositionScreen;
                if ( Mathf.Abs(delta.x) >= 10 || Mathf.Abs(delta.y) >= 10)                
					{
						endTime = Time.time;
						
						dragDuration = endTime - startTime;
						
						// Velocity is the world distance between the press and release points
						// divided by the whole drag time; for example, 6 units over 0.5 s gives 12
						// units/s.
						screenStartWorld = camera.ScreenToWorldPoint(new Vector3(
							startPositionScreen.x, startPositionScreen.y, 
							Mathf.Abs(camera.transform.position.z)));
						
						screenEndWorld = camera.ScreenToWorldPoint(new Vector3(
							endPositionScreen.x, endPositionScreen.y,
							Mathf.Abs(camera.transform.position.z)));
						
						screenDelta = screenStartWorld - screenEndWorld;

						// A release within the same frame as the press would give dragDuration 0
						// and an infinite velocity.
						scrollVelocity = screenDelta/dragDuration;
					}

                return true;
            }
        }

        return true;
    }
	
	/// <summary>
	/// Processes the mouse.
	/// </summary>
	/// <returns><c>true</c>, if mouse was processed, <c>false</c> otherwise.</returns>
	private bool ProcessMouse() {
        // GetMouseButtonDown is tested first, so the press frame never also runs the drag branch.
        if ( Input.GetMouseButtonDown(0) ) {

            scrollVelocity = Vector3.zero;
			
            startPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(camera.transform.position.z)));
			
            startPositionScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            // As on the touch path, a click without movement gives a zero delta, so no fling.
            lastPositionScreen = startPositionScreen;
            endPositionScreen = startPositionScreen;
			
            startTime = Time.time;
			
            return false;
        } 
        else if ( Input.GetMouseButton(0) ) {

            endPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(camera.transform.position.z)));
			
            lastPositionScreen = endPositionScreen;
            endPositionScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
			
            deltaPosition = startPositionWorld - endPositionWorld;

            // Same grab-and-drag as the touch path, limited to x.
            transform.Translate(Vector3.right * deltaPosition.x);
          
            return false;
        }
        else if ( Input.GetMouseButtonUp(0) ) {

            Vector3 delta = endPositionScreen - lastPositionScreen;
			
            // Same 10-pixel fling threshold as the touch path.
            if ( Mathf.Abs(delta.x) >= 10 || Mathf.Abs(delta.y) >= 10)  
				{
					endTime = Time.time;
					
					dragDuration = endTime - startTime;
					
					screenStartWorld = camera.ScreenToWorldPoint(new Vector3(
						startPositionScreen.x, startPositionScreen.y,
						Mathf.Abs(camera.transform.position.z)));
					
					screenEndWorld = camera.ScreenToWorldPoint(new Vector3(
						endPositionScreen.x, endPositionScreen.y,
						Mathf.Abs(camera.transform.position.z)));
					
					screenDelta = screenStartWorld - screenEndWorld;
					
					scrollVelocity = screenDelta/dragDuration;
				}
            
            return true;
        }

        // With no button activity, the fling is allowed to coast.
        return true;
    }
	
	///<summary>
	///Clamps to level bounds.
	///</summary>
   private void ClampToLevelBounds() {
       // An out-of-range x is snapped to the nearest limit; y and z are kept.
       if ( transform.position.x > xMax ) {
			transform.position = new Vector3(xMax,transform.position.y,transform.position.z);
		} 
	   else if ( transform.position.x < xMin ) {		
			transform.position = new Vector3(xMin,transform.position.y,transform.position.z);
		}
    }
}
