/*
 * Turns mouse and touch input into press, drag-scroll, click and release calls on the
 * ClickableObject under the pointer, and turns the Escape key into a back action. A press raycasts
 * from the screen point to find the object and spawns a pointer highlight there. Motion beyond
 * SCROLL_THRESHOLD on a found object switches the gesture to scrolling and forwards per-frame
 * deltas, and lifting either selects the object or, after a scroll, releases it. Touch and mouse
 * share the isDown, isScrolling, downPos and touched state, so only one gesture is tracked at a
 * time. On Windows and macOS a half-opaque pointer that does not fade follows the mouse.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MenuInputController : MonoBehaviour
{
    public GameObject pointer;
    /// <summary>
    /// -1 means no finger is tracked; it is set from the Began touch and matched on the Moved and
    /// Ended phases.
    /// </summary>
    int fingerIdx = -1;
    private bool isDown;
    private bool isScrolling;
    private const float CLICK_DELAY = 0.2f;
    private Vector2 downPos;
    /// <summary>
    /// The object hit at press time; null when the ray hit nothing clickable or hit coverCollider,
    /// and then that gesture neither scrolls nor clicks.
    /// </summary>
    private ClickableObject touched;
    private float clickDelay;
    /// <summary>
    /// In screen pixels, measured from downPos.
    /// </summary>
    private const float SCROLL_THRESHOLD = 10f;
    /// <summary>
    /// Created only on Windows and macOS players and editors; it stays null elsewhere, which skips
    /// the follow step in Update.
    /// </summary>
    private GameObject tracker;
    private const float MENU_CAMERA_SIZE_PHONE = 32f;
    private const float RayLength = 1000.0f;

    public void OnDestroy()
    {
        touched = null;
        pointer = null;
        tracker = null;
    }

    void Start()
    {
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            tracker = (GameObject)Instantiate(pointer);
            tracker.GetComponent<Pointer>().SetFade(false);
            tracker.GetComponent<Pointer>().SetOpacity(0.5f);
        }
        if (Game.DEVICE == Game.DeviceType.Phone)
        {
            // On phones the main camera's orthographic half-height is set to 32 world units.
            Camera.main.orthographicSize = MENU_CAMERA_SIZE_PHONE;
        }

    }
	
	void Update ()
    {
        if (tracker != null)
        {
            Vector3 trackerPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only x and y follow the mouse; the depth is pinned at 90, the same depth FindObject
            // gives highlights.
            tracker.transform.position = new Vector3(trackerPos.x, trackerPos.y, 90f);
        }
        // Counts down every frame; a press only counts while it is below zero, so two clicks
        // within CLICK_DELAY (0.2 s) collapse into one.
        clickDelay -= Time.deltaTime;
        foreach (Touch touch in Input.touches)
        {
            // Only the first finger down is tracked; later fingers are ignored until it lifts. A
            // touch that begins within CLICK_DELAY of a click is ignored, as a mouse press is.
            if (touch.phase == TouchPhase.Began && !isDown && clickDelay < 0)
            {
                fingerIdx = touch.fingerId;
                isDown = true;
                downPos = touch.position;
                touched = FindObject(downPos, true);
            }
            
            if (touch.phase == TouchPhase.Moved && isDown && fingerIdx == touch.fingerId)
            {
                // The squared distance is compared with the squared threshold: a move of (6, 8)
                // pixels gives 100 and stays a press, while (6, 9) gives 117 and starts scrolling.
                // Once scrolling, downPos is reset every frame, so Scroll receives per-frame
                // deltas.
                if ( isScrolling || ((touch.position - downPos).sqrMagnitude > SCROLL_THRESHOLD * SCROLL_THRESHOLD && touched != null))
                {
                    isScrolling = true;
                    Scroll(touch.position - downPos);
                    downPos = touch.position;
                }
            }

            if (touch.phase == TouchPhase.Ended && touch.fingerId == fingerIdx && isDown)
            {
                fingerIdx = -1;
                isDown = false;
                downPos = touch.position;
                // Click fires only when something clickable was hit and the gesture never became a
                // scroll; a scrolled gesture ends with Release instead.
                if (touched != null)
                {
                    if (!isScrolling)
                    {
                        Click(downPos);
                        clickDelay = CLICK_DELAY;
                    }
                    else
                    {
                        Release();
                    }
                }
                isScrolling = false;
                touched = null;
            }
        }

        if (Input.GetMouseButtonDown(0) && !isDown && clickDelay < 0) // Left Click
        {
            isDown = true;
            downPos = Input.mousePosition;
            touched = FindObject(downPos, true);
        }

        if (Input.GetMouseButton(0) && isDown)
        {
            // Input.mousePosition is a Vector3, so only its x and y go into the delta.
            Vector2 delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - downPos;
            if (isScrolling || (delta.sqrMagnitude > SCROLL_THRESHOLD * SCROLL_THRESHOLD && touched != null))
            {
                isScrolling = true;
                Scroll(delta);
                downPos = Input.mousePosition;
            }
        }

        // As on the touch path, this clears the press state whether or not clickDelay has run
        // out.
        if (Input.GetMouseButtonUp(0) )
        {
            if (touched != null)
            {
                if (!isScrolling)
                {
                    Click(downPos);
                    clickDelay = CLICK_DELAY;
                }
                else
                {
                    Release();
                }
            }
            isScrolling = false;
            isDown = false;
            touched = null;
        }

        // Escape, which Android also reports for its back button, triggers DoBack only on Android
        // and desktop platforms.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DoBack();
            }
        }
    }

    /// <summary>
    /// Back from credits, chapters, help or donations returns to the main menu; from any other
    /// screen it quits.
    /// </summary>
    public void DoBack()
    {
        MenuLevelManager lm = Camera.main.GetComponent<MenuLevelManager>();
        if(lm.GetCurLevel() == "credits" || lm.GetCurLevel() == "chapters" || lm.GetCurLevel() == "help" || lm.GetCurLevel() == "donations")
            lm.LoadNewLevel("intro_menu");
        else
            Application.Quit();
    }
    
    /// <summary>
    /// Raycasts up to RayLength from the screen point. It returns null when nothing is hit, when
    /// the hit object is named coverCollider or when the object has no ClickableObject. With
    /// createHighlight, a pointer instance is spawned at the point and parented to any hit object
    /// other than the cover, so it moves with that object.
    /// </summary>
    ClickableObject FindObject( Vector2 position , bool createHighlight = false)
    {
        GameObject highlight = null;
        if (createHighlight)
        {
            Vector3 highlightPos = Camera.main.ScreenToWorldPoint(position);
            highlight = (GameObject)Instantiate(pointer);
            highlight.transform.position = new Vector3( highlightPos.x, highlightPos.y, 90f );
        }
        
        Ray ray = Camera.main.ScreenPointToRay(position);
        
        RaycastHit hit;
        
        if (Physics.Raycast(ray, out hit, RayLength))
        {
            GameObject o = hit.collider.gameObject ;
            // A hit on coverCollider blocks anything behind it, and the highlight is left
            // unparented.
            if ( o.name == "coverCollider")
                return null;

            if ( o != null)
            {
                if (highlight != null)
                {
                    highlight.transform.parent = o.transform;
                }

                ClickableObject c = o.GetComponent<ClickableObject>();
                if( c != null) 
                    return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Update calls Click, Scroll and Release only while touched is non-null, and these wrappers
    /// rely on that.
    /// </summary>
    void Click( Vector2 position )
    {
        touched.Select();
    }

    void Scroll( Vector2 position )
    {
        touched.Scroll(position);
    }

    void Release()
    {
        touched.Release();
    }
}
