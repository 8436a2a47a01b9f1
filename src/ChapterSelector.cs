/*
 * Builds a horizontal carousel of chapter cards from a semicolon-separated text asset, with one
 * card for each unlocked chapter as counted in PersistentData. Start fills in each card's image,
 * title, wrapped description and start button, and positions the carousel at the current chapter.
 * Scroll and Release come from the click handling in ClickableObject: while a finger drags,
 * FixedUpdate tracks velocity from position changes. After release, Update snaps to the nearest
 * card along the coasting direction. curPos is shared by all of these, measured in card units,
 * where 0 centres the first card and -n centres card n.
 */
using System;
using UnityEngine;


/// <summary>
/// Cards sit at (i + curPos) * SPACING, so moving curPos toward negative values brings later
/// chapters to the centre.
/// </summary>
public class ChapterSelector : ClickableObject
{
    private const float SCROLL_ELASTIC_SPEED = 8.0f;
    private const float MAX_SCROLL_VEL = 1.0f;
    private const float VEL_ATTENUATION = 0.92f;

    public TextAsset chaptersList;
    public GameObject chapterPrefab;

    /// <summary>
    /// This value is recomputed every Update from the camera width and CARD_SCALE, so the starting
    /// value only affects placement in Start.
    /// </summary>
    private float SPACING = -4.06f;
    private float CARD_SCALE = 1.0f;

    private GameObject[] chapters = null;

    private float curPos = 0.0f;
    private float curVel = 0.0f;
    private float oldPos = 0.0f;
    /// <summary>
    /// Index of the card the carousel is snapping to, kept equal to -targPos while the carousel is
    /// not being dragged.
    /// </summary>
    private int curIdx = 0;

    private bool isScrolling = false;

    public override void OnDestroy()
    {
        base.OnDestroy();
        chaptersList = null;
        chapterPrefab = null;
        chapters = null;
    }

    protected override void Start()
    {
        // Unlock first chapter if not already done
        if (PersistentData.GetInt("UnlockedChapters") == 0) {
            PersistentData.SetInt("UnlockedChapters", 1);
        }

        // Scroll to current chaper progress
        curIdx = Mathf.Max(PersistentData.GetInt("CurrentChapter") - 1, 0);
        // oldPos is set together with curPos so the first velocity sample does not see a jump. For
        // example, CurrentChapter 3 gives curIdx 2 and curPos -2.
        oldPos = curPos = -curIdx;

        string[] chapters_array = chaptersList.text.Split('\n');
        // The array has one slot per unlocked chapter. A slot whose line has too few fields stays
        // null, and Update skips it.
        chapters = new GameObject[PersistentData.GetInt("UnlockedChapters")];

        // Line i of the asset describes chapter i+1, so the order of lines in the asset is the
        // order of chapters.
        for (int i = 0; i < PersistentData.GetInt("UnlockedChapters"); i++)
        {
            string[] chapter = chapters_array[i].Trim().Split(';');
            if (chapter.Length < 3) continue;

            chapters[i] = (GameObject)Instantiate(chapterPrefab);
            chapters[i].transform.parent = this.transform;
            chapters[i].transform.localPosition = new Vector3( (i+curPos)*SPACING, 0.0f, 0.0f);

            foreach(Transform child in chapters[i].transform) {

                if (child.gameObject.name == "image") {
                    child.renderer.material.mainTexture = (Texture)Resources.Load(chapter[1]);

                }
                else if (child.gameObject.name == "card") {
                    // The card's x scale is taken from the prefab's "card" child, and the Update
                    // spacing formula uses it.
                    CARD_SCALE = child.transform.localScale.x;
                }
                else if (child.gameObject.name == "button_start") {
                    ClickableStartChapter startButton = child.gameObject.GetComponent<ClickableStartChapter>();
                    startButton.levelName = chapter[2];
                    // Any fourth field other than "past" selects FUTURE.
                    startButton.gameTime = (chapter[3] == "past") ? WarpController.GameTime.PAST : WarpController.GameTime.FUTURE;
                    // The chapter number is 1-based, matching how CurrentChapter is stored.
                    startButton.chapterNumber = i+1;
                }
                else if (child.gameObject.name == "button_continue") {
                    // Only display continue button when chapter is active
                    if (PersistentData.GetInt("CurrentChapter") != i+1) {
                        child.gameObject.SetActiveRecursively(false);
                    }
                }
                else if (child.gameObject.name == "title") {
                    child.GetComponent<TextMesh>().text = chapter[0];
                }
                else if (child.gameObject.name == "description") {

                    string str = chapter[4];

                    int size = ChapterSelector.MAX_WIDTH;

                    // Word wrap: break at the last space at or before MAX_WIDTH, then move the
                    // limit one line on. With MAX_WIDTH 28 and a 60-character text, the breaks
                    // fall near 28 and 57. A line with no space is broken at the limit.
                    while (size < str.Length) {
                        int space = str.LastIndexOf(' ', size);
                        size = (space > size - ChapterSelector.MAX_WIDTH) ? space : size - 1;
                        str = str.Insert(size+1, "\n");
                        size += ChapterSelector.MAX_WIDTH + 1;
                    }

                    child.GetComponent<TextMesh>().text = str;
                }
            }
        }
    }

    protected override void Update ()
    {
        // Calculate new space between menu items
        SPACING = Mathf.Min(-CARD_SCALE/2.0f*1.05f, -((Camera.main.orthographicSize*Camera.main.aspect/(transform.localScale.x/2.0f) - CARD_SCALE/2.0f)/2.0f + CARD_SCALE/2.0f - (CARD_SCALE/2.0f*0.07f)));

        base.Update();

        if (!isScrolling) {
            // The target rounds the position plus its coasting velocity, then clamps it to the
            // range from -(count-1) to 0. For example, curPos -1.4 with curVel -0.3 gives -1.7,
            // which rounds to -2, so card 3 is centred and curIdx becomes 2.
            float targPos = Mathf.Clamp(Mathf.Round(curPos + curVel), -(chapters.Length-1), 0.0f);
            curIdx = (int)-targPos;
            // iTween eases curPos toward the target at the elastic speed, so the snap animates
            // over several frames.
            curPos = iTween.FloatUpdate( curPos, targPos, ChapterSelector.SCROLL_ELASTIC_SPEED );
        }

        for (int i=0; i<chapters.Length; i++)
        {
            // Null slots are lines that were skipped in Start.
            if (chapters[i] == null) continue;

            Transform t = chapters[i].transform;
            t.localPosition = new Vector3( (i+curPos)*SPACING, 0.0f, 0.0f);
        }
    }

    public void FixedUpdate ()
    {
        // Velocity
        if (isScrolling)
        {
            // Velocity is an even blend of the previous velocity and the latest per-second
            // displacement, which smooths out jitter in the drag.
            curVel = curVel*0.5f + ( (curPos - oldPos)/Time.fixedDeltaTime)*0.5f;
            oldPos = curPos;

            // The velocity is capped at ±1 card per second, so a flick can carry the carousel at
            // most one extra card when it is rounded in Update.
            if (curVel > ChapterSelector.MAX_SCROLL_VEL) curVel = ChapterSelector.MAX_SCROLL_VEL;
            else if (curVel < -ChapterSelector.MAX_SCROLL_VEL) curVel = -ChapterSelector.MAX_SCROLL_VEL;
        }
        else
        {
            // After release, the velocity decays by 0.92 each fixed step, so the coasting term
            // added in Update fades toward zero.
            curVel *= ChapterSelector.VEL_ATTENUATION;
        }
    }

    public override bool Select()
    {
        return true;
    }

    public override void Scroll(Vector2 fingerPos)
    {
        isScrolling = true;

        // This converts the finger's horizontal pixel amount into card units: world width per
        // pixel, divided by this object's x scale, times a 1.1 gain.
        float pixW = Camera.main.pixelRect.width ;
        float worldWidth = ((Camera.main.orthographicSize*Camera.main.aspect)/2.0f);
        float worldWPerPixel = (worldWidth/pixW)/transform.localScale.x;

        curPos += fingerPos.x * worldWPerPixel * 1.1f;
    }

    public override void Release()
    {
        // Clearing the flag hands control back to Update's snapping and to the velocity decay in
        // FixedUpdate.
        isScrolling = false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // This draws a fixed marker plus a horizontal line whose length is ten times the current
        // velocity, so drag momentum can be seen in the editor.
        Gizmos.DrawLine(new Vector3(0.0f, -4.0f, 30.0f), new Vector3(0.0f, -6.0f, 30.0f));
        Gizmos.DrawLine(new Vector3(0.0f, -5.0f, 30.0f), new Vector3(curVel*10.0f, -5.0f, 30.0f));
    }

    // The maximum amount of characters to display before adding a new line
    private static int MAX_WIDTH = 28;
}
