/*
 * Marks a hero spawn position with a facing direction. Selecting it runs DoComment only while the
 * component is enabled and returns false; its action runs the commands listed under its name, with
 * none as the fallback.
 */
using UnityEngine;


public class SpawnPoint : ClickableObject
{
    public HeroController.Direction direction = HeroController.Direction.Left;

    protected override void Awake()
    {
        base.Awake();
        type = ClickableType.spawnPoint;
    }

    protected override void Start()
    {
        base.Start();
    }

    public override bool Select()
    {
        if (enabled)
        {
            DoComment();
        }
        return false;
    }

    public override void DoAction()
    {
        string actions = comments.GetCommands(name, "none");
        ExecuteCommands(actions);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        Gizmos.DrawCube(new Vector3(transform.position.x, transform.position.y, 5f), new Vector3(7.4f, 22.4f, 0.1f));
    }
}
