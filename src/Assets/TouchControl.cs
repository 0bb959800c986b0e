/*
 * Tracks one finger over a GUIElement and reports its life cycle as TouchStart, TouchMove,
 * TouchStill, TouchEnd and TouchCancel messages to components on the same GameObject. fingerID is
 * -1 while no finger is tracked.
 */
using UnityEngine;

/*
Sample to show how to use Touch Area
*/

public class TouchControl : MonoBehaviour
{
    public GUIElement elementToTrack;
    private int fingerID = -1;
    /// <summary>
    /// A field so that after the loop it shows whether the tracked finger was found: break leaves
    /// it below touchCount.
    /// </summary>
    private int ii;

    void Update()
    {
        // We have touch input
        if (fingerID >= 0)
        {
            for (ii = 0; ii < Input.touchCount; ++ii)
            {
                Touch touch = Input.GetTouch(ii);
                if (touch.fingerId == fingerID)
                {
                    // Leaving the element or losing the element ends the touch as TouchEnd, not
                    // TouchCancel.
                    if (elementToTrack == null || !elementToTrack.HitTest(touch.position))
                    {
                        // Tracked some touch, but went off the element,or element is removed
                        SendMessage("TouchEnd", touch, SendMessageOptions.DontRequireReceiver);
                        fingerID = -1;
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        // Tracked the touch
                        SendMessage("TouchMove", touch, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        // Touch phase ended
                        SendMessage("TouchEnd", touch, SendMessageOptions.DontRequireReceiver);
                        fingerID = -1;
                    }
                    else if (touch.phase == TouchPhase.Canceled)
                    {
                        // Touch phase cancelled
                        SendMessage("TouchCancel", SendMessageOptions.DontRequireReceiver);
                        // TouchCancel carries no Touch argument, unlike the other messages.
                        fingerID = -1;
                    }
                    else if (touch.phase == TouchPhase.Stationary)
                    {
                        // The touch remains still
                        SendMessage("TouchStill", touch, SendMessageOptions.DontRequireReceiver);
                    }

                    break;
                }
            }

            // Lost touch, cancel
            if (ii >= Input.touchCount)
            {
                fingerID = -1;
                SendMessage("TouchCancel", SendMessageOptions.DontRequireReceiver);
            }
        }
        else // We don't have input yet
        {
            for (ii = 0; ii < Input.touchCount; ++ii)
            {
                Touch touch = Input.GetTouch(ii);
                // Only the first touch in index order that is over the element is captured; other
                // fingers are ignored until it ends.
                if (elementToTrack != null && elementToTrack.HitTest(touch.position))
                {
                    fingerID = touch.fingerId;
                    SendMessage("TouchStart", touch, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            }
        }
    }
}
