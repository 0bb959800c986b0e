/*
 * Shows a floating outlined text label, usually a score delta, that is spawned from a prefab
 * through one of the static Create overloads. Each overload sets fields right after instantiation,
 * and Start reads them to place the label once at the target's screen point. Update drifts the
 * label upward until the MaxChange budget is used up and eases the font size toward FontSize,
 * while OnGUI draws it. The normalWait coroutine destroys the label after NormalDelay and extends
 * its life while ChangeScore keeps being called. MyFlag groups labels so the ClearAll helpers can
 * remove them by group.
 */
using UnityEngine;

public class ScoreChangeObject : MonoBehaviour 
{
	private string text = "WALLA";
	/// <summary>
	/// Set by ChangeScore and consumed by normalWait; a true value at a check buys one more
	/// ScoreChangeDelay of life.
	/// </summary>
	private bool scoreChanged = true;
	public Font DefaultFont;

    private int score;
	private int multplier = 1;
	private bool move = true;
	public Vector2 Distance;
    public GameObject TargetObject;
    /// <summary>
    /// Animated font size before TextSize scaling: it jumps to FontSizeChanged on a change and then
    /// eases back toward FontSize.
    /// </summary>
    private float _FontSize ;
    
    /// <summary>
    /// True only when a caller supplied its own GUIStyle, so Start keeps that style's font settings
    /// instead of the defaults.
    /// </summary>
    private bool styleGiven;
	private bool destroyMe;
    public int MyFlag;

	private GUIStyle style = new GUIStyle();

	public float ScoreChangeDelay = 0.5f;
	public float NormalDelay = 1f;
	public float MaxChange = 60f; 
	public float SpeedChange = 50f;
    public int FontSize = 22;
    public int FontSizeChanged = 32;
    /// <summary>
    /// Screen-space GUI rectangle; Start sets it once, and afterwards Update only moves its y.
    /// </summary>
    private Rect r = new Rect(0,0,100,20);

    private static Color fontColor = new Color(177/255f,1f,1f);
    private static Color fontOutLineColor = new Color(57/255f, 0, 127/255f);

	/// <summary>
	/// Accumulates rather than replaces, so repeated calls show the running total; for example +10
	/// then -15 shows "- 5". Resetting _FontSize makes the text pop large again.
	/// </summary>
	public void ChangeScore(int score)
	{
        this.score += score;
		if(this.score > 0)
		{   
            style.normal.textColor = Color.green;
			text = string.Format("+ {0}", this.score);
		}
		else
		{
			text = string.Format("- {0}", Mathf.Abs(this.score));
            style.normal.textColor = Color.green;
		}
		scoreChanged = true;
        _FontSize = FontSizeChanged;
	}

    // Use this for initialization
    void Start()
	{
		// Without a caller style, the label starts at FontSizeChanged and shrinks toward FontSize;
		// with one, it starts at that style's size.
		if(!styleGiven)
		{
            style.fontSize = FontSizeChanged; _FontSize = FontSizeChanged;
            style.alignment = TextAnchor.MiddleCenter;
            style.font = DefaultFont;
		}
		else
			_FontSize = style.fontSize;
           // The position is copied once here, so the label does not follow a moving target
           // afterwards.
           if(TargetObject != null)
               transform.position = TargetObject.transform.position;

		// Requires a main camera. GUI coordinates start at the top-left, so y is flipped from the
		// bottom-left screen point, and the 20x20 box is centred on the point.
		Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
		r.x = pos.x -10;
		r.y = Screen.height - pos.y -10;
		r.width = 20;
		r.height = 20;
		

		// Clears any flag set by a ChangeScore call made in Create before Start, so only later
		// changes extend the lifetime.
		scoreChanged = false;	

		StartCoroutine(normalWait());
	}

	private System.Collections.IEnumerator normalWait()
	{
		// Wait a little...
		yield return new WaitForSeconds(NormalDelay);
		move = false;
		// Example with NormalDelay 1 and ScoreChangeDelay 0.5: a change at 0.8 s keeps the label
		// until 1.5 s, a further change at 1.2 s keeps it until 2.0 s, and then it is destroyed.
		while(scoreChanged)
		{
			scoreChanged = false;
			yield return new WaitForSeconds(ScoreChangeDelay);
		}
			
		Destroy(gameObject);

	}
	
	// Update is called once per frame
	void Update()
	{
		// MaxChange is a pixel budget: with SpeedChange 50 and MaxChange 60 the label rises about
		// 60 px over 1.2 s. Callers set it to 0 to keep the label still.
		if(MaxChange > 0)
		{
			float ms = SpeedChange * Time.deltaTime;
			MaxChange -= ms;
			r.y  -= ms;
		}
        // Each frame closes 5*deltaTime of the remaining gap, an exponential ease that never
        // overshoots FontSize.
        _FontSize = Mathf.Lerp(_FontSize, FontSize, 5 * Time.deltaTime);
        style.fontSize = GameData.Me.TextSize(Mathf.RoundToInt(_FontSize));	
    }

	void OnGUI()
    {
        // Skips drawing while the game is effectively paused.
        if (Time.timeScale > 0.01f)
        UIUtil.DrawOutline(r, text, style, fontOutLineColor, fontColor);
    }

	public static ScoreChangeObject Create(GameObject prefab, string text, int flag)
	{
		// Spawns at the origin with no target, so Start places the label at the origin's screen
		// point.
		GameObject go = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
        sco.text = text;
        sco.MyFlag = flag;
		return sco;
	}

	public static ScoreChangeObject Create(Vector3 position, GameObject prefab, int size, string text, int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		sco.text = text;
        sco.FontSize = size;
        sco.MyFlag = flag;
		return sco;
	}

	public static ScoreChangeObject Create(Vector3 position, GameObject prefab, string text, int flag)
	{
        GameObject go = GameObject.Instantiate(prefab, position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		sco.text = text;
        sco.MyFlag = flag;
		return sco;
	}

	public static ScoreChangeObject Create(Transform target, GameObject prefab, int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		// Only the target is set here, so the label shows the prefab's text unless ChangeScore or
		// the caller changes it later.
		sco.TargetObject = target.gameObject;
        sco.MyFlag = flag;
		return sco;
	}

	public static ScoreChangeObject Create(Transform target, GameObject prefab, int score,int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		sco.TargetObject = target.gameObject;
        sco.ChangeScore(score);
        sco.MyFlag = flag;
		return sco;
	}

    public static ScoreChangeObject Create(Transform target, GameObject prefab, string Text, int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		sco.TargetObject = target.gameObject;
		sco.text = Text;
        sco.MyFlag = flag;
		return sco;
	}
    
	public static ScoreChangeObject Create(float yPos, GameObject prefab, string Text, int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, new Vector3(0, yPos, 0), Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
		sco.TargetObject = null;
		sco.text = Text;
		// Positioned by world y only and kept motionless.
		sco.MaxChange = 0;
        sco.MyFlag = flag;
		return sco;
	}

	public static ScoreChangeObject Create(Transform target, GameObject prefab, string Text, GUIStyle style, int flag)
	{
		GameObject go = GameObject.Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
		ScoreChangeObject sco = go.GetComponent<ScoreChangeObject>();
        sco.MyFlag = flag;
        sco.TargetObject = target.gameObject;
		if(style != null)
		{
			// Copies the style so that later size animation does not change the caller's GUIStyle;
			// a null style keeps the default.
			sco.style = new GUIStyle(style);
			sco.styleGiven = true;
		}
		sco.text = Text;
		return sco;
	}

    public static void ClearAll()
    {
        // Finds only active labels, then destroys each one regardless of flag; the overloads below
        // filter by MyFlag.
        ScoreChangeObject[] scoreObjs = GameObject.FindObjectsOfType<ScoreChangeObject>();
        foreach (ScoreChangeObject scoreObj in scoreObjs)
            Destroy(scoreObj.gameObject);
    }
    
    public static void ClearAll(int flag)
    {
        ScoreChangeObject[] scoreObjs = GameObject.FindObjectsOfType<ScoreChangeObject>();
        foreach (ScoreChangeObject scoreObj in scoreObjs)
            if(scoreObj.MyFlag == flag)
             Destroy(scoreObj.gameObject);
    }

    public static void ClearAllExcept(int flag)
    {
        ScoreChangeObject[] scoreObjs = GameObject.FindObjectsOfType<ScoreChangeObject>();
        foreach (ScoreChangeObject scoreObj in scoreObjs)
            if(scoreObj.MyFlag != flag)
             Destroy(scoreObj.gameObject);
    }


}
