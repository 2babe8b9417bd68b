/*
 * Turns mouse or single-touch input, chosen by the serialized inputType, into static events for
 * taps, press starts and four swipe directions, polled once per LateUpdate. Every tap or swipe
 * first raises OnGesture, which runs ResetMouse, clearing deltas and disarming further swipes
 * until the input is released. Position, speed and touching state live in static fields behind
 * read-only properties. DontUseGesturesForOneFrame lets other code mute directional events until
 * the end of the current LateUpdate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputController : MonoBehaviour {

    public static InputController InputComponent; // Using the object as a singleton

    public delegate void OnGestures();
    public static event OnGestures OnGesture;

    public delegate void OnTap();
    public static event OnTap e_OnTap;

    public delegate void OnUpGesture();
    public static event OnUpGesture e_OnUpGesture;

    public delegate void OnDownGesture();
    public static event OnDownGesture e_OnDownGesture;

    public delegate void OnRightGesture();
    public static event OnRightGesture e_OnRightGesture;

    public delegate void OnLeftGesture();
    public static event OnLeftGesture e_OnLeftGesture;

    public delegate void OnTouching();
    public static event OnTouching e_OnTouching;

    private float ClickStartTimer;    // For measuring time
    private Vector2 MouseLastPosition = Vector2.zero;  // For measuring pixel distance
    private Vector2 MouseStartPosition = Vector2.zero; // for measuring start position
    private bool beenReleased;        // To see if the user actually releases their input
    /// <summary>
    /// In mouse mode this is the cursor's change since the last frame, measured from the screen
    /// centre; in touch mode it is the touch's own deltaPosition.
    /// </summary>
    private static Vector2 MouseDeltaPosition = Vector2.zero; // Used for showing movement
    private static Vector2 MouseCurrentPosition;
    private static bool isTouching = false;

    private static bool dontUseGesturesForOneFrame = false; //If true, cancel calling OnGesture

    public static bool DontUseGesturesForOneFrame
    {
        get { return dontUseGesturesForOneFrame; }
        set { dontUseGesturesForOneFrame = value; }
    }

    private float GestureRecXOffset = 50;  //How much movement left and right is permited 
    private float GestureRecYOffset = 50;  //How much movement up and down is permited 
    private float GestureLength = 15; // How much movement is necsesary for a gestures to be counted
    private float GestureTime = 0.05f;    // How much time has to pass in order for a Gesture to be recorded

    public static Vector2 MousePosition
    {
        get
        {
            return MouseCurrentPosition;
        }
    }

    /// <summary>
    /// Squared length of the last delta, not a per-second speed; for example, a delta of (3, 4)
    /// gives 25.
    /// </summary>
    public static float MouseSpeed
    {
        get
        {
            return MouseDeltaPosition.sqrMagnitude;
        }
    }

    /// <summary>
    /// Normalises the raw screen position, so only its direction from the bottom-left corner
    /// remains; for example, (300, 400) gives (0.6, 0.8).
    /// </summary>
    public static Vector2 MousePositionNormalised
    {
        get
        {
            return MouseCurrentPosition.normalized;
        }
    }

    /// <summary>
    /// Gives the position as a fraction of screen size, 0 to 1 across the screen; for example, x
    /// 960 on a 1920-wide screen gives 0.5.
    /// </summary>
    public static Vector2 MouseRatio
    {
        get {
            Vector2 value;
            value.x = MousePosition.x / Screen.width;
            value.y = MousePosition.y / Screen.height;
            return value;
        }
    }

    public static bool IsTouching
    {
        get
        {
            return isTouching;
        }
    }

    /// <summary>
    /// Subscribing ResetMouse here is what makes a recognised swipe or tap disarm further swipes;
    /// OnGesture is static, so each enabled controller adds its own handler.
    /// </summary>
    private void OnEnable()
    {
        OnGesture += ResetMouse;
        dontUseGesturesForOneFrame = false;
    }

    private void OnDisable()
    {
        OnGesture -= ResetMouse;
    }

    void Start()	
	{
		beenReleased = true;
	}

    //Helper enum, exists in editor to decided on to use that 
    private enum InputType { mouse, touch }
    [SerializeField]
    private InputType inputType;

    void LateUpdate () 
	{
        if (inputType == InputType.mouse)
        {
            // Get the Current Mouse Position
            MouseCurrentPosition = Input.mousePosition;
            // Find the relative Pixel Distance
            Vector2 CurrentPos = Input.mousePosition;
            // CurrentPos is relative to the screen centre. For example, on 1920x1080 a cursor at
            // (1000, 600) gives (40, 60), and a previous (20, 60) makes the delta (20, 0).
            CurrentPos.x -= (Screen.width / 2);
            CurrentPos.y -= (Screen.height / 2);
            // Calculate the distance moved
            MouseDeltaPosition = CurrentPos - MouseLastPosition;
            // set this for the next Frame
            MouseLastPosition = CurrentPos;

            isTouching = Input.GetMouseButton(0);

            // While the button is held, each check below needs a frame delta over 15 pixels in its
            // direction, under 50 across it, more than 0.05 seconds since the press, and an armed
            // state; for example, (5, 20) gives Up. The checks are separate ifs, but the first to
            // fire resets delta and arming through OnGesture, so a diagonal (20, 20) yields only
            // Up.
            if (isTouching)
            {
                // First Click of a movement
                if (Input.GetMouseButtonDown(0))

                {
					// Presses that start over a UI element are ignored, so the press timer and
					// start position keep their earlier values.
					if(!EventSystem.current.IsPointerOverGameObject())
					{
	                    ClickStartTimer = Time.time;
	                    MouseStartPosition = Input.mousePosition;
	                    Contact();
					}                
                }
                // Touch will be either up, down, left or right
                // must be: 
                // have moved more thant the min gesture distance in that direction
                //Dont move too far left and right while holding
                // it has to have been pressed a minimal amount of time to remove errors

                if (MouseDeltaPosition.y > GestureLength && Mathf.Abs(MouseDeltaPosition.x) < GestureRecXOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                {
                    GestureUp();

                }

                if (MouseDeltaPosition.y < -GestureLength && Mathf.Abs(MouseDeltaPosition.x) < GestureRecXOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                {
                    GestureDown();

                }

                if (MouseDeltaPosition.x < -GestureLength && Mathf.Abs(MouseDeltaPosition.y) < GestureRecYOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                {
                    GestureLeft();
                }

                if (MouseDeltaPosition.x > GestureLength && Mathf.Abs(MouseDeltaPosition.y) < GestureRecYOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                {
                    GestureRight();

                }
            }
            else
            {
                // Release of a movement
                if (Input.GetMouseButtonUp(0))
                {

					// In mouse mode any release off UI counts as a tap, however far the cursor
					// moved.
					if(!EventSystem.current.IsPointerOverGameObject())
					{
	                   Tap();
					}

                }

                // Any frame without the button held re-arms swipes, including after the reset
                // raised by the tap just sent.
                beenReleased = true;
            }
        }


        if (inputType == InputType.touch)
        {
            for (int i = 0; i < (Input.touches.Length>1?1:Input.touches.Length); i++)
            {
                Touch t = Input.touches[i];

                MouseDeltaPosition = t.deltaPosition;

                // More than three fingers reloads the current scene.
                if(Input.touches.Length>3)
                {
                    Application.LoadLevel(Application.loadedLevel);
                }

                if (t.phase == TouchPhase.Began)
                {

                    // In touch mode MousePosition holds where the current touch began; it is not
                    // updated while the touch moves.
                    MouseCurrentPosition = t.position;
                    ClickStartTimer = Time.time;
                    Contact();
                }
                else if (t.phase == TouchPhase.Moved)
                {

                    // This is an else-if chain, so at most one direction fires per frame, checked
                    // in the order up, down, right, left.
                    if (t.deltaPosition.y > GestureLength && Mathf.Abs(t.deltaPosition.x) < GestureRecXOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                    {
                        GestureUp();
                    }
                    else if (t.deltaPosition.y < -GestureLength && Mathf.Abs(t.deltaPosition.x) < GestureRecXOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                    {
                        GestureDown();
                    }
                    else if (t.deltaPosition.x > GestureLength && Mathf.Abs(t.deltaPosition.y) < GestureRecYOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                    {
                        GestureRight();
                    }
                    else if (t.deltaPosition.x < -GestureLength && Mathf.Abs(t.deltaPosition.y) < GestureRecYOffset && (Time.time - ClickStartTimer) > GestureTime && beenReleased == true)
                    {
                        GestureLeft();
                    }



                }
                else if (t.phase == TouchPhase.Ended)
                {
                    // A tap counts only if the touch's last reported movement is under about 3.2
                    // pixels (squared under 10).
                    if (t.deltaPosition.sqrMagnitude < 10)
                    {
                        Tap();
                    }
                    beenReleased = true;
                }
            }
        }
        // Clearing the flag here limits the mute to events raised before the end of this
        // LateUpdate.
        if (DontUseGesturesForOneFrame == true)
        {
            DontUseGesturesForOneFrame = false;
        }
    }

    /// <summary>
    /// Disarms swipes until release and zeroes the tracked positions. In mouse mode the next delta
    /// is then measured from the screen centre, which cannot fire a swipe because arming is off.
    /// </summary>
    void ResetMouse()
    {
        beenReleased = false;
        MouseDeltaPosition = Vector2.zero;
        MouseLastPosition = Vector2.zero;
        MouseStartPosition = Vector2.zero;
        ClickStartTimer = 0;
    }


    /// <summary>
    /// OnGesture fires first even when directional events are muted, so the reset happens either
    /// way; the other three directions follow the same pattern.
    /// </summary>
    public virtual void GestureUp()
    {
        if (OnGesture != null)
        {
            OnGesture();
        }

        if (e_OnUpGesture != null && !DontUseGesturesForOneFrame)
        {
            e_OnUpGesture();
        }
    }

    public virtual void GestureDown()
    {
        if (OnGesture != null)
        {
            OnGesture();
        }

        if (e_OnDownGesture != null && !DontUseGesturesForOneFrame)
        {
            e_OnDownGesture();
        }
    }

    public virtual void GestureLeft()
    {
        if (OnGesture != null)
        {
            OnGesture();
        }

        if (e_OnLeftGesture != null && !DontUseGesturesForOneFrame)
        {
            e_OnLeftGesture();
        }
    }

    public virtual void GestureRight()
    {
        if (OnGesture != null)
        {
            OnGesture();
        }

        if (e_OnRightGesture != null && !DontUseGesturesForOneFrame)
        {
            e_OnRightGesture();
        }
    }

    /// <summary>
    /// Taps are not muted by DontUseGesturesForOneFrame.
    /// </summary>
    public virtual void Tap()
    {
        if (OnGesture != null)
        {
            OnGesture();
        }
        if (e_OnTap != null)
        {
            e_OnTap();
        }
    }

    /// <summary>
    /// Raised when a press or touch begins; it does not raise OnGesture, so it resets nothing.
    /// </summary>
    public virtual void Contact()
    {
        if (e_OnTouching!=null)
        {
            e_OnTouching();
        }
    }
    }
