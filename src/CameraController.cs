using UnityEngine;

/// <summary>
/// Drives the camera through four states each LateUpdate and clamps the result to the level bounds
/// afterwards, so every state's movement is bounded the same way.
/// </summary>
[RequireComponent(typeof (Camera))]
public class CameraController : MonoBehaviour {

    private float minDistance = 12;
    private float secondsToReachTree = 1;
    private float secondsToReachMachine = 1;
    private float duration = 1;

    private CameraState currentState;
    private GameObject goatTree, machine;
    private Transform target;
    //passedTime = to hold the Time.deltaTime since the beginning of the transition
    //startPositionWorld = The camera's location at the beginning of the transition
    //goalPositionWorld = The camera's goal location at the end of the transition
    private LevelAttributes level;
    private Rect levelBounds;
    private Rect machineBounds;
    private Vector3 goalPositionWorld, startPositionWorld;
    private float passedTime;
    private Vector3 deltaPosition;
    private float startTime, endTime, dragDuration;
    private Vector3 scrollVelocity;
    private Vector3 startPositionScreen, lastPositionScreen;
    private Vector3 screenStartWorld;
    private Vector3 endPositionScreen;
    private Vector3 screenEndWorld; 
    private Vector3 screenDelta;
    private bool useTouch;
    private bool atMachine;
    private bool atTree;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
        // Both objects are looked up by name once; StartLevel, GoToTree and the follow-goal math
        // rely on them being present in the scene.
        goatTree = GameObject.Find("GoatTree");
        machine = GameObject.Find("Machine");

		// Only Android and iPhone players use touch input; every other platform, including the
		// editor, drives manual movement with the mouse.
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

    /// <summary>
    /// Level bounds and machine bounds are cached here, so they must be loaded before this is
    /// called; the first glide always targets the machine.
    /// </summary>
    public void StartLevel()
    {
        level = LevelAttributes.GetInstance();
        levelBounds = level.Bounds;
        machineBounds = machine.GetComponent<Machine>().GetBounds();

        GoToMachine();
        
    }
	
	/// <summary>
	/// Lates the update.
	/// </summary>
	void LateUpdate () {
	    switch ( currentState ) {
	        case CameraState.AtMachine:
	            AtMachine();
	            break;
	        case CameraState.AtTree:
	            AtTree();
	            break;
	        case CameraState.Following:
	            Following();
	            break;
	        case CameraState.Manual:
	            Manual();
	            break;
	    }

        // The clamp runs after every state, including the timed glides, so a goal outside the
        // level is cut short at the bounds.
        ClampToLevelBounds(transform.position);
	}

    private void AtMachine() {
        passedTime += Time.deltaTime;

        // Once the flag is set the lerp stops, but the timer still runs until the switch to
        // manual.
        if ( !atMachine ) {
            // Lerp clamps t to 1, so a frame that overshoots the duration lands exactly on the
            // goal.
            transform.position = Vector3.Lerp(
                startPositionWorld, goalPositionWorld, passedTime/secondsToReachMachine);
        }

        // Strictly greater, so the frame with passedTime equal to the duration still lerps to the
        // goal before control is handed over.
        if ( passedTime > secondsToReachMachine ) {
            atMachine = true;
            SwitchToManual();
        }
    }

    private void AtTree() {        
        passedTime += Time.deltaTime;

        if( !atTree ) {
            transform.position = Vector3.Lerp(
                startPositionWorld, goalPositionWorld, passedTime/secondsToReachTree );
        }

        if ( passedTime > secondsToReachTree ) {
            atTree = true;
            SwitchToManual();
        }
    }

    private void Following() {
        goalPositionWorld = GetFollowingGoalPosition();
        // Moves a fixed fraction of the remaining gap each frame: at 60 fps that is about 8
        // percent, so the camera eases in and never quite arrives.
        transform.position = Vector3.Lerp(transform.position, goalPositionWorld, Time.deltaTime*5);
    }

    private void Manual() {

        if(useTouch)
        {
            // Inertia only applies while no drag is in progress; a new press zeroes
            // scrollVelocity.
            if ( !touchManualMovement() && scrollVelocity != Vector3.zero ) {
                // Fraction of the one-second coast elapsed since release; at 0.5 s the camera
                // moves at half the fling velocity.
                float scrollMultipler = ( Time.time - endTime )/duration;    

                Vector3 vec = Vector3.Lerp(scrollVelocity, Vector3.zero, scrollMultipler );
                transform.Translate( vec*Time.deltaTime );

                // Compared against duration rather than 1; with duration at 1 these agree, and
                // Lerp has already reached zero by then.
                if ( scrollMultipler > duration ) {
                    scrollVelocity = Vector3.zero;
                }
            }
        }
        else
        {
            if ( !mouseManualMovement() && scrollVelocity != Vector3.zero ) {
                float scrollMultipler = ( Time.time - endTime )/duration;

                Vector3 vec = Vector3.Lerp(scrollVelocity, Vector3.zero, scrollMultipler);
                transform.Translate( vec*Time.deltaTime );

                if ( scrollMultipler > duration ) {
                    scrollVelocity = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Resets the timer and captures the current position so the lerp starts from wherever the
    /// camera is now.
    /// </summary>
    public void GoToMachine() {
        atMachine = false;
        passedTime = 0;

        goalPositionWorld = GetMachineGoalPosition();
        startPositionWorld = transform.position;
               
        currentState = CameraState.AtMachine;
    }

    public void GoToTree() {
        atTree = false;
        passedTime = 0;

        // Only the tree's x and y are used; z is fixed at -minDistance, so this view ignores the
        // machine size.
        goalPositionWorld = new Vector3(
            goatTree.transform.position.x, goatTree.transform.position.y,  -minDistance);
        startPositionWorld = transform.position;

        currentState = CameraState.AtTree;
    }

    public void SwitchToManual() {
        currentState = CameraState.Manual;
        // z is dropped here; the drag code overwrites this start point on the next press anyway.
        startPositionWorld = new Vector3(transform.position.x, transform.position.y,0);
    }

    private void ClampToLevelBounds(Vector3 position) {
        var flattened = new Vector3(position.x, position.y, 0);
        var delta = Vector3.zero;

        // Test for exceeding right and top boundaries...
        transform.position = position;
        // Only viewPort.z is used: the camera's depth to the z=0 plane, so the viewport corners
        // are projected onto that plane.
        Vector3 viewPort = camera.WorldToViewportPoint(flattened);
        // Top-right corner of the view on the z=0 plane; a negative gap to the level's max edge
        // becomes the shift back inside.
        Vector3 worldPoint = camera.ViewportToWorldPoint(new Vector3(1, 1, viewPort.z));
        delta.x = Mathf.Min(levelBounds.xMax - worldPoint.x, 0);
        delta.y = Mathf.Min(levelBounds.yMax - worldPoint.y, 0);
        // Position is written before the next projection so the bottom-left corner is measured
        // after the top-right correction.
        position += delta;
        
        // And left and bottom...
        transform.position = position;
        Vector3 worldPoint1 = camera.ViewportToWorldPoint(new Vector3(0, 0, viewPort.z));
        // If the view is wider than the level, this second pass wins and the view aligns to the
        // left and bottom edges.
        delta.x = Mathf.Max(levelBounds.xMin - worldPoint1.x, 0);
        delta.y = Mathf.Max(levelBounds.yMin - worldPoint1.y, 0);
        position += delta;

        // Leave camera off where it surpasses the left and bottom...
        transform.position = position;
    }

    /// <summary>
    /// Touchs the manual movement.
    /// </summary>
    /// <returns><c>true</c>, if manual movement was touched, <c>false</c> otherwise.</returns>
    private bool touchManualMovement() {
        //we dont want to allow any movement unless one finger is touching the screen
        if ( Input.touchCount == 1 ) {
            // Only the first touch is read, and only while exactly one finger is down; pinches and
            // multi-touch fall through to coasting.
            Touch touch = Input.GetTouch(0);

            if ( touch.phase == TouchPhase.Began ) {
                scrollVelocity = Vector3.zero;
                startTime = Time.time;
                // Depth is the camera's distance to z=0, so the touch maps onto the plane the
                // level lies in.
                startPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                    touch.position.x, touch.position.y, Mathf.Abs(camera.transform.position.z)));
                startPositionScreen = touch.position;
                // Seeded with the press point, so a tap without movement gives no fling.
                lastPositionScreen = touch.position;
                endPositionScreen = touch.position;
                return true;
            }
            else if( touch.phase == TouchPhase.Moved ) {
                goalPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                    touch.position.x, touch.position.y, Mathf.Abs(camera.transform.position.z)));
                lastPositionScreen = endPositionScreen;
                endPositionScreen = touch.position;
                // Translate takes local axes; with an unrotated camera this moves the view so the
                // world point under the finger stays under it.
                deltaPosition = startPositionWorld - goalPositionWorld;
                transform.Translate(deltaPosition);
                return true;
            }
            else if ( touch.phase == TouchPhase.Ended ) {
                // Only the last frame's movement decides a fling: a finger that stops before
                // lifting gives no inertia even after a long drag.
                Vector3 delta = endPositionScreen - lastPositionScreen;
                // 5-pixel threshold for touch, against 10 for the mouse below.
                if ( Mathf.Abs(delta.x) >= 5 || Mathf.Abs(delta.y) >= 5 ) {
                    endTime = Time.time;
                    dragDuration = endTime - startTime;
                    screenStartWorld = camera.ScreenToWorldPoint(new Vector3(
                        startPositionScreen.x, startPositionScreen.y, 
                        Mathf.Abs(camera.transform.position.z)));
                    screenEndWorld = camera.ScreenToWorldPoint(new Vector3(
                        endPositionScreen.x, endPositionScreen.y,
                        Mathf.Abs(camera.transform.position.z)));
                    screenDelta = screenStartWorld - screenEndWorld;
                    // Average world speed over the whole drag, not the release speed; a drag
                    // lasting 2 s over 10 units gives 5 units per second.
                    scrollVelocity = screenDelta/dragDuration;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mouses the manual movement.
    /// </summary>
    /// <returns><c>true</c>, if manual movement was moused, <c>false</c> otherwise.</returns>
    private bool mouseManualMovement() {
        // A press both zeroes the coast and anchors the drag; GetMouseButton is also true on the
        // down frame, but the first branch wins.
        if ( Input.GetMouseButtonDown(0) ) {
            scrollVelocity = Vector3.zero;
            startPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(camera.transform.position.z)));
            startPositionScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            lastPositionScreen = startPositionScreen;
            endPositionScreen = startPositionScreen;
            startTime = Time.time;
            return true;
        } 
        else if ( Input.GetMouseButton(0) ) {
            goalPositionWorld = camera.ScreenToWorldPoint(new Vector3(
                Input.mousePosition.x, Input.mousePosition.y, Mathf.Abs(camera.transform.position.z)));
            lastPositionScreen = endPositionScreen;
            endPositionScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            deltaPosition = startPositionWorld - goalPositionWorld;

            transform.Translate( deltaPosition );
          
            return true;
        }
        else if ( Input.GetMouseButtonUp(0) ) {
            Vector3 delta = endPositionScreen - lastPositionScreen;
            // Needs at least 10 pixels of motion on the last held frame to start a fling.
            if ( Mathf.Abs(delta.x) >= 10 || Mathf.Abs(delta.y) >= 10 ) {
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
        
        return false;
    }

	/// <summary>
	/// Follows the target.
	/// </summary>
	/// <param name="newTarget">New target.</param>
    public void FollowTarget(Transform newTarget) {
        target = newTarget;

        currentState = CameraState.Following;
    }

	/// <summary>
	/// Gets the following goal position.set desired camera position to cover objects at target
	///</summary>
	/// <returns>The following goal position.</returns>
    private Vector3 GetFollowingGoalPosition() {
        //in degrees
        float rFOVDegree = camera.fieldOfView;
        // Unity's fieldOfView is the vertical angle in degrees.
        float rFOV = rFOVDegree * Mathf.Deg2Rad;
        
        // Converts the vertical FOV to the horizontal one via the aspect ratio, in radians.
        float rFOVX = 2* Mathf.Atan(Mathf.Tan(rFOV/2)*camera.aspect);     
        Vector3 targetPos = target.position;

        Machine machineScript = machine.GetComponent<Machine>();		
		Rect machineBounds = machineScript.GetBounds();
		// Bottom-right corner of the machine; the framing spans from the target to this corner.
		Vector3 machineCorner = new Vector3(machineBounds.xMax,
			machineBounds.yMin,0);		
		
        //for outlining the stage with soothing distance		
		//padding on horizontal
		float padding=5f;//soothing horizontal area around Vector3
		float veticalPadding=5f;//soothing vertical area around Vector3
		//x-offset for caching the stage more symetrically
		float offsetX=0f;
		float offsetY=15f;//y-offset for caching the stage more symetrically
        
        // Vertical padding depends on whether the target sits below the machine's top (machine
        // bottom plus height plus offset).
        if(targetPos.y+offsetY<machineCorner.y+machineScript.height+machineScript.offsetY){
            veticalPadding=machineScript.height+machineScript.offsetY;//soothing vertical area at bottom of machine+height of the machine if it is out of view, upwards
        }else{
            veticalPadding=machineScript.offsetY;//soothing vertical area at top of machine if it is already in view, downwards
        }
        
		//calculate requires info for determining optimal z-axis position
		//find the min distance that would put a desired horizontal stage area in view of camera, based on camera's horizontal rotation axis
		float hStage=machineCorner.x+padding-(targetPos.x+offsetX);
		float tanHalfRFovX=Mathf.Tan(rFOVX/2);//half of view angle on horizontal field
		// The distance at which a span fills the view is span / (2·tan(halfFOV)); with a 60° FOV
		// and a 20-unit span that is about 17.3.
		float minZAxisDstH=hStage/(2*tanHalfRFovX);
		
		//find the min distance that would put a desired vertical stage area in view of camera, based on camera's horizontal axis angle
		//minimum vertical height to cover, considering target's position, machine's height and added veticalPadding
        float vStage=machineCorner.y+veticalPadding-(targetPos.y+offsetY);
		float tanRFOV=Mathf.Tan(rFOV/2);
		float minZAxisDstV=vStage/(2*tanRFOV);
		
		//set z-axis distance smartly, to see all stage
		float minDistance = Mathf.Max( Mathf.Abs(minZAxisDstH),Mathf.Abs(minZAxisDstV),this.minDistance );

		//center camera to target
        //x center-target;,        
        //y center-target;,
        //z: decide on z which would cover the stage, negative on z-axis
		//to view default horizontal part of the stage and target only
        float defoffsetX=-2;
		float defoffsetY=0;
        //to view default vertical part of the stage and target only
        Vector3 goalPos =
			new Vector3(targetPos.x+hStage/2+defoffsetX,
				targetPos.y+vStage/2+defoffsetY, -1*Mathf.Abs(minDistance));

        return goalPos;
    }

	/// <summary>
	///set static camera to view machine fully only
	/// </summary>
	/// <returns>The machine goal position.</returns>
    private Vector3 GetMachineGoalPosition() {
		//to offset camera to keep grass below the stage
        float distanceBtwMachAndCamera =2;
        // The frame extends 2 units past each side of the machine and 2 below it, but has no
        // margin on top.
        float defoffsetX =-distanceBtwMachAndCamera;            //to view 1 platform after top-right corner of machine(-)
        float offsetY =0;            //to view distanceBtwMachAndCamera from bottom-left corner of machine
		
        float defoffsetY = -distanceBtwMachAndCamera;            //distance from bottom of the machine
        //to view whole machine
		//offset machine corners
        Vector3 machineCorner = new Vector3(machineBounds.xMin+defoffsetX, machineBounds.yMin+defoffsetY, 0);
        Vector3 machineTopRight = new Vector3(machineBounds.xMax + distanceBtwMachAndCamera, machineBounds.yMax + offsetY, 0);

        //in degrees
        float rFOVDegree = camera.fieldOfView;
        float rFOV = rFOVDegree * Mathf.Deg2Rad;
		
        //view angle on horizontal field
        float rFOVX = 2* Mathf.Atan(Mathf.Tan(rFOV/2)*camera.aspect);
        float hDstHorGoal = machineTopRight.x-machineCorner.x;//minimum horizontal size to be shown
		float tanHalfRFovX =Mathf.Tan(rFOVX/2);
		//find the min distance that would put a desired horizontal stage area in view of camera, based on camera's horizontal rotation axis
        float minZAxisDstH = hDstHorGoal/(2*tanHalfRFovX);//horizontal distance to set camera away from the themachine, to give view of the machine seamlessly in horizontal	
		
		//find the min distance that would put a desired vertical stage area in view of camera, based on camera's horizontalaxis angle
        float vDstVerGoal = machineTopRight.y-machineCorner.y;//minimum vertical size to be shown
		float tanHalfRFov =Mathf.Tan(rFOV/2);
        float minZAxisDstV = vDstVerGoal/(2*tanHalfRFov);//vertical distance to set camera away from the themachine, to give view of the machine seamlessly in vertical
			
        // Never closer than the minDistance field, even for a small machine.
        float minDistance = Mathf.Max( Mathf.Abs(minZAxisDstH),Mathf.Abs(minZAxisDstV),this.minDistance);//set z-axis distance smartly, to see all stage

        Vector3 machineGoalPos =
			new Vector3(machineCorner.x+hDstHorGoal/2, //center horizontally with machine
				machineCorner.y+vDstVerGoal/2, -1*Mathf.Abs(minDistance));//min distance in z axis to see machine

        return machineGoalPos;
    }
}
