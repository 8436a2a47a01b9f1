/*
 * Lays out credits from a text asset as a column of TextMesh objects, then scrolls them upward.
 * Once they have scrolled far enough, it selects the level loader to leave the screen. Start
 * accumulates creditsHeight while placing lines, and Update uses that height as the finishing
 * threshold.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	private const float HEADING_SPACING = 2.9f;
	private const float LINE_SPACING = 2.8f;
	private const float SPACING_BETWEEN = 0.9f;

	public TextAsset credits;
	public GameObject titlePrefab;
	public GameObject textPrefab;
	public float scrollingSpeed = 2.5f;
	
	/// <summary>
	/// This is the total height of the laid-out lines in local units, and it grows downward from y
	/// 0.
	/// </summary>
	private float creditsHeight = 0.0f;
	
	public void OnDestroy () {
		credits = null;
		titlePrefab = null;
		textPrefab = null;
	}

	void Start () {
		bool prevLineIsHeading = false;

		foreach (string line_raw in credits.text.Split ('\n')) {
			string line = line_raw.Trim();
			GameObject go = null;

			// An empty line adds no object, only a line's worth of vertical gap.
			if (line.Length == 0) {
				creditsHeight += LINE_SPACING;
				prevLineIsHeading = false;
			} else if (line[0] == '+') {
				line = line.Substring(1);
				go = (GameObject)Instantiate(titlePrefab);
				go.GetComponent<TextMesh>().text = line;
				go.transform.parent = this.transform;
				go.transform.localPosition = new Vector3(0.0f, -creditsHeight, 0.0f);
				creditsHeight += HEADING_SPACING;
				prevLineIsHeading = true;
			} else {
				// The first normal line after a heading gets an extra 0.9 gap. A blank line resets
				// the flag, so no extra gap is added after one.
				if (prevLineIsHeading) {
					creditsHeight += SPACING_BETWEEN;
				}

				go = (GameObject)Instantiate(textPrefab);
				go.GetComponent<TextMesh>().text = line;
				go.transform.parent = this.transform;
				go.transform.localPosition = new Vector3(0.0f, -creditsHeight, 0.0f);
				creditsHeight += LINE_SPACING;
				prevLineIsHeading = false;
			}
		}
	}

	void Update ()
	{
		// The threshold is the credits height plus a fixed 25.6 offset. The flag records whether
		// it had been passed before this frame's move.
		bool wasVisible = (transform.position.y > creditsHeight + 38.4f - 12.8f);
		transform.Translate(Vector3.up * scrollingSpeed * Time.deltaTime);

		// Check if game over has appeared
		if (!wasVisible && transform.position.y > creditsHeight + 38.4f - 12.8f) {
			// Game has scrolled into view
			GameObject skip = GameObject.Find("clickable_level_loader");
			if (skip) {
				ClickableGotoLevel clLvl = skip.GetComponent<ClickableGotoLevel>();
				if (clLvl) {
					clLvl.Select();
				}
			}
		}
	}
}
