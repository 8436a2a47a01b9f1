using UnityEngine;

/// <summary>
/// Counts down from duration while enabled and, on reaching zero, deactivates and selects itself,
/// which sends Trigger to the object's components and runs DoComment. The remaining time carries
/// across level changes: on destroy it saves the time left plus SAVE_BUFFER under
/// name_duration_left, and Awake adopts any positive saved value as the duration. Its action stores
/// a DISABLED state before running the commands under its name.
/// </summary>
public class TriggerTimer : ClickableObject
{
    public float duration = 5f;
    float timeLeft = 0f;
    const float GAUGE_WIDTH = 10f;
    const float GAUGE_HEIGHT = 2f;
    const float SAVE_BUFFER = 1f; //Because deltaTime > 0

    protected override void Awake()
    {
        base.Awake();
        // With 3.2 s left at a level switch, 4.2 is saved and becomes the duration here.
        float savedTimeLeft = PersistentData.GetFloat(name + "_duration_left");
        if (savedTimeLeft > 0f)
        {
            duration = savedTimeLeft;
        }
        type = ClickableType.timer;
    }

    protected override void Start()
    {
        base.Start();
        timeLeft = duration;

        // A duration of zero or less deactivates the timer at once.
        if (!disabled && duration <= 0f)
            Deactivate();
    }

    protected override void Activate(bool isLoading = false)
    {
        base.Activate(false);
        // Reactivating restarts the countdown from the full duration.
        timeLeft = duration;
    }
    protected override void Deactivate(bool isLoading = false)
    {
        base.Deactivate(false);
    }

    //This only is called when switching levels
    public void SaveAndStop()
    {
        if (!disabled)
        {
            //Deactivate this so the save is healthy
            Deactivate();
            //Save the time
            PersistentData.SetFloat(name + "_duration_left", timeLeft + SAVE_BUFFER);
        }
    }

    public override void OnDestroy()
    {
        if (!disabled)
        {
            SaveAndStop();
        }        
    }

    protected override void Update()
    {
        base.Update();

        if (!disabled)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                Deactivate();
                timeLeft = 0f;
                Select();
            }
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
        PersistentData.SetState(name, PersistentData.State.DISABLED);
        ExecuteCommands(actions);
    }

    void OnDrawGizmos()
    {
        if (disabled)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.05f);
            Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(GAUGE_WIDTH, GAUGE_HEIGHT, 0f));
            return;
        }

        Gizmos.color = new Color(1f, 1f, 1f, 0.2f);
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z), new Vector3(GAUGE_WIDTH, GAUGE_HEIGHT, 0f));

        Gizmos.color = new Color(0f, 1f, 0f, 0.5f);
        // The green bar's width is the remaining share of GAUGE_WIDTH: 2.5 of 5 seconds left draws
        // 5 units.
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, transform.position.z + 0.1f), new Vector3(timeLeft / duration * GAUGE_WIDTH, GAUGE_HEIGHT, 0f));
    }
}
