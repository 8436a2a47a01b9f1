/*
 * Fetches a news feed at start, shows the text of the last item in the feed, and opens that item's
 * link when clicked. The clickable collider is added only after the request finishes.
 */
using UnityEngine;
using System.Collections;

public class NewsReader : ClickableObject
{
	public string url = "http://newsfeed.example/gamefeed/android.php";

	private string link = string.Empty;
	private string content = string.Empty;

	IEnumerator Start () {
		base.Start ();
		// This places the object at the camera's left edge, moved right by one aspect width.
		transform.position = new Vector3 (-Camera.main.orthographicSize*Camera.main.aspect + 1.0f*Camera.main.aspect, transform.position.y, transform.position.z);

		WWW www = new WWW (url);
		yield return www;

		// check for errors
		if (www.error == null) {
			// The nested loops read items inside the news element. Each later item overwrites
			// content and link, so the last item in the feed is the one shown.
			TinyXmlReader reader = new TinyXmlReader (www.text);
			while (reader.Read()) {
				if(reader.isOpeningTag && reader.tagName == "news") {
					while(reader.Read("news")) {
						if(reader.isOpeningTag && reader.tagName == "item") {
							while(reader.Read("item")) {
								if(reader.isOpeningTag && reader.tagName == "text") {
									content = reader.content;
								}
								else if(reader.isOpeningTag && reader.tagName == "link") {
									link = reader.content;

								}
								else if(reader.isOpeningTag && reader.tagName == "posted") {
								}
								else if(reader.isOpeningTag && reader.tagName == "expires") {
								}
							}
						}
					}
				}
			}
		} else {
			Debug.Log ("News request failed because: " + www.error);
		}
		// This also runs after a failed request, in which case the text is set to empty.
		UpdateDisplay ();
	}

	private void UpdateDisplay () {
		GetComponent<TextMesh> ().text = content;

		// Because the collider is added only here, the item cannot be clicked until the request
		// has finished.
		gameObject.AddComponent<BoxCollider> ();
	}

	public override bool Select () {
		// Selecting the item with no link does nothing, but still counts as handled.
		if (link != string.Empty) {
			Application.OpenURL(link);
		}
		return true;
	}
}
