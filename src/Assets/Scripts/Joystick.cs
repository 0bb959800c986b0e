/*
 * Turns touch drags into directional input. A touch on the holder switches tracking to the ball
 * and stores both start points; move and still touches send proxy calls from the drag offset and
 * shift the ball; end or cancel restore the holder and ball.
 */
using UnityEngine;

public class Joystick : TouchControl
{

    public	GUIElement 		TrackHolder;
    public	GUIElement 		TrackBall;

    private 	Vector3 		startPosition;
    private	Vector3			currentPosition;


    private Vector3 start1;

    void Start()
    {
        elementToTrack = TrackHolder;
    }

    protected void TouchStart( Touch touch )
    {
        if ( elementToTrack == TrackHolder )
        {
            elementToTrack = TrackBall;
            start1 = TrackBall.transform.position;
            startPosition.Set(touch.position.x,touch.position.y,0);
        }
    }

    protected void TouchMove( Touch touch )
    {
        currentPosition.Set(touch.position.x,touch.position.y,0);

        var dir = currentPosition - startPosition;
        // Dividing by screen size makes the offset a screen fraction, e.g. 100 px right on an
        // 800-wide screen gives x = 0.125.
        dir.x /= Screen.width;
        dir.y /= Screen.height;


        if( PlayerInput.Instance == null)
        {
            Debug.LogError("PlayerInput Instance is null");
        }

        // An axis with zero offset sends no call for that axis.
        if(dir.x > 0)
        {
            PlayerInput.InputProxyRight();
        }
        else if(dir.x < 0)
        {
            PlayerInput.InputProxyLeft();
        }

        if(dir.y < 0)
        {
            PlayerInput.InputProxyDown();
        }
        else if(dir.y > 0)
        {
            PlayerInput.InputProxyUp();
        }


        // The ball moves by the normalized offset from its stored start, not to the finger.
        TrackBall.transform.position = start1+dir;
    }

    protected void TouchEnd( Touch touch )
    {
        if ( elementToTrack == TrackBall )
        {
            elementToTrack = TrackHolder;
            TrackBall.transform.position = start1;
        }
    }

    protected void TouchStill( Touch touch )
    {
        TouchMove( touch );
    }
    protected void TouchCancel()
    {
        if ( elementToTrack == TrackBall )
        {
            elementToTrack = TrackHolder;
            TrackBall.transform.position = start1;
        }

    }
}
