/*
 * Single-instance slow-motion effect that runs on unscaled time, because it changes Time.timeScale
 * itself. Update steps a state machine: it ramps timeScale from ScaleFrom to ScaleTo over
 * ScaleTime while the object's scale shrinks from 4 to 1.4, holds for StayDuration, ramps back,
 * then restores ScaleFrom and destroys itself. Pause and Resume freeze the ramp, and audio pitch
 * follows timeScale during ramps until OnDestroy resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeWrap : MonoBehaviour {

	public float ScaleFrom = 1f;
	public float ScaleTo = 1f;
	public float ScaleTime = 1f;
	public float StayDuration = 1f;
	float _time = 1f;
	float _pauseTime;

	float _scaleSpriteFrom;
	float _scaleSpriteTo;

	bool _isPause = false;

	static TimeWrap _instance = null;
	public static TimeWrap Instance() {
		return _instance;
	}

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        } else
        {
            Debug.LogError("Trying to create multiple instance of TimeWrap. Destroying...");
            Destroy(gameObject);
        }
    }

	void OnDestroy() {
		if (_instance == this)
			_instance = null;
		foreach (AudioSource a in GameObject.FindObjectsOfType<AudioSource> ()) {
			a.pitch = 1f;
		}
	}

	public void Pause() {
		if (_isPause)
			return;
		_pauseTime = Time.unscaledTime;
		_isPause = true;
	}

	public void Resume() {
		if (!_isPause)
			return;
		// Shifting both ends by the length of the pause resumes the ramp where it stopped: paused
		// at 10 with finish 12 and resumed at 15, finish becomes 17.
		_finishTime = Time.unscaledTime + (_finishTime - _pauseTime);
		_startTime = Time.unscaledTime + (_startTime - _pauseTime);
		_isPause = false;
	}

	public bool IsPause {
		get {
			return _isPause;
		}
	}

	Vector3 _scaleSprite;

	int _state = 0;
	float _from;
	float _to;
	float _startTime;
	float _finishTime;

	public void ResetValue () {
		ScaleFrom = 1f;
		ScaleTo = 0.5f;
		ScaleTime = 1f;
		StayDuration = 1f;
		_state = 0;
		// A _time of at least 1 makes the next Update advance to state 1 and restart the sequence.
		_time = 1f;
	}

	public void ResetValue (float scaleFrom, float scaleTo, float timeScale, float timeStay) {
		ScaleFrom = scaleFrom;
		ScaleTo = scaleTo;
		ScaleTime = timeScale;
		StayDuration = timeStay;
		_state = 0;
		_time = 1.1f;
	}

	// Use this for initialization
	void Start () {
		_time = 1f;
	}
	
	// Update is called once per frame
	void Update () {
		// Start sets _time to 1, so the first frame enters state 1.
		if (_time >= 1f) {
			++_state;
			if (_state == 1) {
				_from = ScaleFrom;
				_to = ScaleTo;
				_scaleSpriteFrom = 4;
				_scaleSpriteTo = 1.4f;
				_scaleSprite = transform.localScale;
				_startTime = Time.unscaledTime;
				_finishTime = Time.unscaledTime + ScaleTime;
			} else if (_state == 2) {
				_from = ScaleTo;
				_to = ScaleTo;
				_scaleSpriteFrom = 1.4f;
				_scaleSpriteTo = 1.4f;
				_scaleSprite = transform.localScale;
				_startTime = Time.unscaledTime;
				_finishTime = Time.unscaledTime + StayDuration;
			} else if (_state == 3) {
				_from = ScaleTo;
				_to = ScaleFrom;
				_scaleSpriteFrom = 1.4f;
				_scaleSpriteTo = 4;
				_scaleSprite = transform.localScale;
				_startTime = Time.unscaledTime;
				_finishTime = Time.unscaledTime + ScaleTime;
			} else {
				Time.timeScale = ScaleFrom;
				_from = ScaleFrom;
				_to = ScaleFrom;
				Destroy (gameObject);
				return;
			}
		}
		if (!_isPause) {
			_time = (Time.unscaledTime - _startTime) / (_finishTime - _startTime);
			// Mathf.Lerp clamps _time to 0..1; halfway from 1 to 0.5 gives 0.75.
			Time.timeScale = Mathf.Lerp (_from, _to, _time);
			_scaleSprite.x = Mathf.Lerp (_scaleSpriteFrom, _scaleSpriteTo, _time);
			_scaleSprite.y = _scaleSprite.x;
			transform.localScale = _scaleSprite;
			if (_state == 1 || _state == 3) {
				foreach (AudioSource a in GameObject.FindObjectsOfType<AudioSource> ()) {
					a.pitch = Time.timeScale;
				}
			}
		}
	}
}
