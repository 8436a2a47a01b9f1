/*
 * Wall clickable: it marks itself as a wall in Awake, runs its commands on click with no comment
 * dialog, and shows no hover message.
 */
using UnityEngine;

public class ClickableWall : ClickableObject
{
	protected override void Awake()
	{
		base.Awake();
		type = ClickableType.wall;
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	public override bool Select()
	{
		DoAction();
		return false;
	}

	public override void Scroll( Vector2 fingerPos )
	{
	}
}
