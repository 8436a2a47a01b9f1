/*
 * Selects itself once each time the hero enters a band zoneWidth wide centered on the object, but
 * only when the zone belongs to the era the hero is in. Layer 0 counts for both eras, layer 8 only
 * for the past and layer 9 only for the future, matching the layers WarpController hides.
 * Selecting sends Trigger to the object's components and runs DoComment, and its action runs the
 * commands under its name.
 */
using UnityEngine;

public class TriggerZone : ClickableObject
{
    HeroController hero;
    WarpController warp;
    bool zoneActive = false;
    bool inFuture = true;
    bool inPast = true;
    const float GIZMO_HEIGHT = 51.2f;

    public float zoneWidth = 10f;

    protected override void Awake()
    {
        base.Awake();
        type = ClickableType.trigger;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        hero = null;
        warp = null;
    }

    protected override void Start()
    {
        base.Start();
        warp = Camera.main.GetComponent<WarpController>();

        inPast = gameObject.layer == 0 || gameObject.layer == 8;
        inFuture = gameObject.layer == 0 || gameObject.layer == 9;
    }

    protected override void Update()
    {
        base.Update();

        // The hero is looked up by name until it is found, and nothing else runs before then.
        if (hero == null)
        {
            GameObject heroObj = GameObject.Find("hero");
            if (heroObj != null)
            {
                hero = heroObj.GetComponent<HeroController>();
            }
            else
            {
                return;
            }
        }

        if (disabled)
        {
            return;
        }

        float heroX = hero.transform.position.x;
        float x = transform.position.x;
        // With x 100 and zoneWidth 10, the hero's x must lie strictly between 95 and 105.
        if (heroX < x + zoneWidth / 2f && heroX > x - zoneWidth / 2f)
        {
            // The next era is always the opposite of the current one, so this tests whether the
            // zone belongs to the era the hero is in now.
            if ((warp.GetNextGameTime() == WarpController.GameTime.FUTURE && inPast) || (warp.GetNextGameTime() == WarpController.GameTime.PAST && inFuture))
            {
                if (!zoneActive)
                {
                    Select();
                    zoneActive = true;
                }
                return;
            }
        }

        // Leaving the band or the era clears the latch, so the next entry fires again.
        if (zoneActive)
        {
            zoneActive = false;
        }
    }

    public override bool Select()
    {
        SendMessage("Trigger");
        DoComment();
        return false;
    }

    public override void DoAction()
    {
        string actions = comments.GetCommands(name, "none");
        ExecuteCommands(actions);
    }

    void OnDrawGizmos()
    {
        Vector3 pole1 = new Vector3(transform.position.x - zoneWidth / 2f, -GIZMO_HEIGHT / 2f, transform.position.z);
        Vector3 pole2 = new Vector3(transform.position.x + zoneWidth / 2f, -GIZMO_HEIGHT / 2f, transform.position.z);
        Vector3 delta = new Vector3(0f, GIZMO_HEIGHT, 0f);

        Gizmos.color = new Color(0.4f, 0f, 1f, 0.12f);
        if (disabled)
            Gizmos.color = new Color(0.4f, 0f, 1f, 0.06f);

        Gizmos.DrawCube(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(zoneWidth, GIZMO_HEIGHT, 0f));

        Gizmos.color = new Color(0.4f, 0f, 1f, 1f);
        if (disabled)
            Gizmos.color = new Color(0.4f, 0f, 1f, 0.3f);

        Gizmos.DrawLine(pole1, pole1 + delta);
        Gizmos.DrawLine(pole2, pole2 + delta);
    }
}
