/*
 * Runs the credits screen: Start scales fonts and the three image insets through
 * GameData.Me.TextSize. Update handles the Android back key, and on each finished touch it opens a
 * link for the about or feedback text or returns to the intro via the back button.
 */
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageCredits : MonoBehaviour
{
    public GUIText textAbout1;
	public GUIText textAbout2;
	public GUIText textFeedback;
	public GUIText textProg1;
	public GUIText textProg2;
	public GUIText textProg3;
	public GUITexture txtrArtist;
	public GUITexture txtrSound;
	public GUITexture txtrWeb;
    public BoxCollider2D BackButton;

	// Use this for initialization
	private void Start ()
	{
		// Resets time scale, which a stage may have left changed.
		Time.timeScale = 1;

        // The analytics call is skipped when no analytics instance exists.
        if (BELVETRA_Analytics.Instance) BELVETRA_Analytics.Instance.Screen("About");

        textAbout1.fontSize = GameData.Me.TextSize(16);
		
		textAbout2.fontSize = GameData.Me.TextSize(12);
		
		textFeedback.fontSize = GameData.Me.TextSize(9);
		
		textProg1.fontSize = GameData.Me.TextSize(10);

		textProg2.fontSize = GameData.Me.TextSize(10);
		
		textProg3.fontSize = GameData.Me.TextSize(10);
		
		
		// One size, taken from the artist image, is applied to all three images.
		Rect newSize = txtrArtist.pixelInset;
		
		newSize.height = GameData.Me.TextSize((int)newSize.height);
		newSize.width = GameData.Me.TextSize((int)newSize.width);
		txtrArtist.pixelInset = newSize;
		txtrSound.pixelInset = newSize;
		txtrWeb.pixelInset = newSize;

	}
	
	// Update is called once per frame
	void Update ()
	{
         // On Android the Escape key is the system back button.
         if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
         {
            GameData.Me.LoadLevel("Intro", "Loading...");
            return;
         }
		foreach (Touch touch in Input.touches)
		{
				if (touch.phase == TouchPhase.Ended) {
						Debug.Log("Clicked");
						if (textAbout1.HitTest(touch.position) || textAbout2.HitTest(touch.position)) {
								LOGOBJECT.Log("Clicked about...");
								if (BELVETRA_Analytics.Instance)
										BELVETRA_Analytics.Instance.Event("Browse", "URL", "http://www.game-studio.example/index.php/survive");
								Application.OpenURL("http://www.game-studio.example/index.php/survive");
						} else if (textFeedback.HitTest(touch.position)) {
								LOGOBJECT.Log("Clicked review...");
								if (BELVETRA_Analytics.Instance)
										BELVETRA_Analytics.Instance.Event("Browse", "URL", "market://details?id=com.example.Survive");
								Application.OpenURL("market://details?id=com.example.Survive");
						} else {
								// A zero-direction 2D raycast on the UI layer finds the collider
								// under the touch point; only an object named BtnBack reacts,
								// loading the intro through the haptic feedback callback.
								RaycastHit2D hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero, float.MaxValue, LayerMask.GetMask("UI"));
								if (hit.collider != null && hit.transform.gameObject.name.Equals("BtnBack")) {
										HaptickFeedback.Feedback(1f, 0.7f, 0.2f, hit.transform.gameObject, () => GameData.Me.LoadLevel("Intro", "Loading..."), false);
										Debug.Log("BACK#################");
								}
						}

				}
		}
	}

}
