/*
 * A clickable button whose Select only runs the base ClickableObject handling, and which ignores
 * scrolling.
 */
using UnityEngine;

public class RestoreTransactions : ClickableObject {

    private void Start() {
    }
    
	public override void OnDestroy()
    {
        base.OnDestroy();
    }

	public override bool Select()
    {
        base.Select();
        return true;
    }

    // Not Scrollable
    public override void Scroll(Vector2 fingerPos)
    {
    }
}
