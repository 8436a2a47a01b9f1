/*
 * Builds a horizontal strip of help icons from a semicolon-separated text asset, with an image and
 * a wrapped description on each. It scrolls the strip with drag, coast and snap behaviour. Start
 * creates the icons, and Scroll and Release come from ClickableObject input. FixedUpdate turns
 * position changes into a velocity, and Update snaps curPos to the nearest icon. curPos is in icon
 * units: 0 shows the first icon and -n shows icon n+1.
 */
using System;
using UnityEngine;

public class HelpSelector : ClickableObject
{
    private const float SCROLL_ELASTIC_SPEED = 8.0f;
    private const float MAX_SCROLL_VEL = 1.0f;
    private const float VEL_ATTENUATION = 0.92f;
    /// <summary>
    /// Update recomputes this from CARD_SCALE every frame.
    /// </summary>
    private float SPACING = -0.06f;
    private float CARD_SCALE = 1.0f;

    public TextAsset iconList;
    public GameObject iconPrefab;

    private GameObject[] icons = null;

    private float curPos = 0.0f;
    private float curVel = 0.0f;
    private float oldPos = 0.0f;

    private bool isScrolling = false;

    // The maximum amount of characters to display before adding a new line
    private static int MAX_WIDTH = 30;
    /// <summary>
    /// A fixed x shift added to every icon's position in Update.
    /// </summary>
    private static float OFFSET = 1.2f;

    public override void OnDestroy()
    {
        base.OnDestroy();
        iconList = null;
        iconPrefab = null;
        icons = null;
    }

    protected override void Start()
    {
        curPos = 0.0f;
        string[] icons_array = iconList.text.Split('\n');
        // The array has one slot per line, blank lines included. Skipped lines leave null slots,
        // but those slots still count toward the snap range in Update.
        icons = new GameObject[icons_array.Length];

        for (int i = 0; i < icons_array.Length; i++)
        {
            string[] icon = icons_array[i].Trim().Split(';');
            // A line needs at least an image path and a description.
            if (icon.Length < 2) continue;

            icons[i] = (GameObject)Instantiate(iconPrefab);
            icons[i].transform.parent = this.transform;
            icons[i].transform.localPosition = new Vector3( (i+curPos)*SPACING, icons[i].transform.localPosition.y, icons[i].transform.localPosition.z);

            foreach(Transform child in icons[i].transform) {
                if (child.gameObject.name == "image") {
                    child.renderer.material.mainTexture = (Texture)Resources.Load(icon[0]);
                    // The image's x scale sets CARD_SCALE, so the last created icon's image
                    // decides the spacing.
                    CARD_SCALE = child.transform.localScale.x;
                }
                else if (child.gameObject.name == "description") {
                    string str = icon[1];

                    int size = HelpSelector.MAX_WIDTH;

                    // Same wrap as ChapterSelector at 30 characters.
                    while (size < str.Length) {
                        int space = str.LastIndexOf(' ', size);
                        size = (space > size - HelpSelector.MAX_WIDTH) ? space : size - 1;
                        str = str.Insert(size+1, "\n");
                        size += HelpSelector.MAX_WIDTH + 1;
                    }

                    child.GetComponent<TextMesh>().text = str;
                }
            }
        }
    }

    protected override void Update()
    {
        // Calculate new space between menu items
        SPACING = Mathf.Min(-CARD_SCALE/2.0f*1.1f, 0.0f);

        base.Update();

        if (!isScrolling)
        {
            // The target is curPos plus its coasting velocity, rounded and then clamped to the
            // range from -(count-1) to 0, and iTween eases curPos toward it.
            float targPos = Mathf.Clamp(Mathf.Round(curPos + curVel), -(icons.Length-1), 0.0f);
            curPos = iTween.FloatUpdate( curPos, targPos, HelpSelector.SCROLL_ELASTIC_SPEED );
        }

        for (int i=0; i<icons.Length; i++)
        {
            if (icons[i] == null) continue;

            Transform t = icons[i].transform;
            // Only x is driven here, so each icon keeps the y and z offsets it got from its
            // prefab.
            t.localPosition = new Vector3( (i+curPos)*SPACING + HelpSelector.OFFSET, t.localPosition.y, t.localPosition.z);
        }
    }

    public void FixedUpdate ()
    {
        // Velocity
        if (isScrolling)
        {
            // Velocity blends the previous value with the latest per-second displacement, and is
            // then capped at ±1 icon per second.
            curVel = curVel*0.5f + ( (curPos - oldPos)/Time.fixedDeltaTime)*0.5f;
            oldPos = curPos;

            if (curVel > HelpSelector.MAX_SCROLL_VEL) curVel = HelpSelector.MAX_SCROLL_VEL;
            else if (curVel < -HelpSelector.MAX_SCROLL_VEL) curVel = -HelpSelector.MAX_SCROLL_VEL;
        }
        else
        {
            // After release the velocity decays by 0.92 each fixed step.
            curVel *= HelpSelector.VEL_ATTENUATION;
        }
    }

    public override bool Select()
    {
        return true;
    }

    public override void Scroll(Vector2 fingerPos)
    {
        isScrolling = true;

        float pixW = Camera.main.pixelRect.width ;
        float worldWidth = ((Camera.main.orthographicSize*Camera.main.aspect)/2.0f);
        float worldWPerPixel = (worldWidth/pixW)/transform.localScale.x;

        // The finger's pixel amount becomes icon units through world width per pixel over this
        // object's x scale, with a 1.9 gain.
        curPos += fingerPos.x * worldWPerPixel * 1.9f;
    }

    public override void Release()
    {
        isScrolling = false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(0.0f, -4.0f, 30.0f), new Vector3(0.0f, -6.0f, 30.0f));
        Gizmos.DrawLine(new Vector3(0.0f, -5.0f, 30.0f), new Vector3(curVel*10.0f, -5.0f, 30.0f));
    }
}
