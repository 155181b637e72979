/*
 * Steps through a list of how-to-play images, one per tap, and starts the tutorial scene after the
 * last one. The screen names are set in the inspector and loaded from Resources under
 * "HowToPlay/".
 */
using UnityEngine;

public class HowToPlayController : MonoBehaviour {

    private int currentLoadedScreenIndex;
    private int numberOfScreens;
    private bool isPressed;
    
    public GUITexture screen;
    public GUITexture nextTexture;
    public GUIText explanationText;
    public string[] screenNames;
    
    private MenuButton nextButton;
    
    private SoundEffectManager sfxManager;
    
    private void Awake () {
        currentLoadedScreenIndex = 0;
        numberOfScreens = screenNames.Length;
        if (numberOfScreens > 0) {
            LoadNextScreen(currentLoadedScreenIndex);
        }
        sfxManager = SoundEffectManager.GetInstance();
        
        nextButton = new MenuButton(nextTexture, "rightButton");
    }

	// Update is called once per frame
	void Update () {
         ProcessMouseControl();
    }
    
    private bool ProcessMouseControl() {
        // Any press anywhere counts. The next button only shows pressed; no hit test is made.
        if (Input.GetMouseButtonDown(0)) {
            if (sfxManager != null) {
                sfxManager.PlayButtonPress();
            }
            nextButton.TextureToDisplay = nextButton.PressedTexture;
            
            return true; 
        } else if (Input.GetMouseButtonUp(0)) {
            nextButton.TextureToDisplay = nextButton.UnpressedTexture;
            // The pre-increment advances before loading. With three names, the third release
            // passes index 3, which is past the end, so "Tutorial" loads.
            LoadNextScreen(++currentLoadedScreenIndex);
        }
        
        return false;
    }
    
    private void LoadNextScreen (int index) {
        // The explanation text is shown only with the first screen.
        if (index == 0) {
            explanationText.enabled = true;
        } else {
            explanationText.enabled = false;
        }
        
        if (index < numberOfScreens) {
            screen.texture = Resources.Load("HowToPlay/" + screenNames[index]) as Texture2D;
        } else {
			Application.LoadLevel("Tutorial");
        }
    }
}
