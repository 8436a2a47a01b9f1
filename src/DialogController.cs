/*
 * Shows in-game text in two forms: timed comment pages that rise into view and drop away, and
 * dialogue pages with a speaker portrait that advance only when Next is called. SetDialogMessage
 * splits a message into pages and activates one form. Next shows each page and runs any bracketed
 * command in it, and DialogReset hides everything and fires the done callback once the pages run
 * out. Every page shown is saved to PersistentData, so Start can restore it after a reload, while
 * Update drives the timers, the eased movement of the comment container and right-edge placement.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogController : MonoBehaviour
{

	public AudioClip textSound;

	private static float INIT_MSG_TIME = 1.0f; // the number of seconds each comment box will last
	private static float CHAR_TIME = 0.05f;
	private static float ACTION_TIME = 2.0f;

	/// <summary>
	/// These layout values are static, so the phone overrides written in Start affect every
	/// instance and last for the rest of the run.
	/// </summary>
	private static int COMMENT_WIDTH_ASPECT_FACTOR = 76;
	private static int MAX_DIALOG_WIDTH = 56;
	private static float EXCESS_WIDTH_ON_COMMENT = 0.1f; // depends on font size, regardless of aspect width
	private static float LINE_HEIGHT = 2.05f; // for this font in this size, in game world coordinates
	private static float SCROLL_ELASTIC_SPEED = 6.0f; // bigger = faster

	private static float FONT_SIZE_SCALE = 1f;
	private static float FONT_HORIZONTAL_SCALE = 1f;

	private static float SPACING_BELOW_DIALOG = .18f;
	private static float BORDER_OFFSET_X = .16f;

	/// <summary>
	/// These stay 0 unless the device is a phone; on other devices Start copies ACTION_Z_POSITION
	/// from the action box's position in the scene.
	/// </summary>
	private static float SPACING_ABOVE_COMMENT;
	private static float ACTION_Z_POSITION;

	private MessageType messageType = MessageType.NONE;
	private string[] message;
	private int messageIdx = 0; // 0 shown when loaded
	private float messageTimeLeft = 0.0f;
	private float actionTimeLeft = 0.0f;

	private GameObject commentBox;
	private GameObject dialogBox;
	private GameObject actionBox;
	private GameObject nextButton;
	
	private GameObject containerComments;
	private GameObject containerDialog;
	private float containerTargetPos;
	
	private GameObject backgroundDialog;

	public delegate void DialogDone ();	
	
	private DialogDone dialogDoneCallback;

	private enum MessageType
	{
		NONE, SIMPLE, MULTIPAGE, DIALOG
	}
	
	public void OnDestroy() {
		textSound = null;
		message = null;
		commentBox = null;
		dialogBox = null;
		actionBox = null;
		nextButton = null;
		containerComments = null;
		containerDialog = null;
		backgroundDialog = null;
		dialogDoneCallback = null;
	}

	// Use this for initialization
	public void Start ()
	{
		if (Game.DEVICE == Game.DeviceType.Phone) {
			COMMENT_WIDTH_ASPECT_FACTOR = 46; // lowered because we increase size of comment size a tad
			EXCESS_WIDTH_ON_COMMENT = 0.2f;
			LINE_HEIGHT = 2.87f;
			FONT_SIZE_SCALE = 1.4f;
			FONT_HORIZONTAL_SCALE = 0.92f;
			MAX_DIALOG_WIDTH = 43;
			ACTION_Z_POSITION = 42f;
			SPACING_ABOVE_COMMENT = .7f;
		}

		// GetComponentInChildren returns this object's own Transform first, and enumerating a
		// Transform visits its direct children, so only top-level children are matched by name.
		Transform children = gameObject.GetComponentInChildren<Transform>();
		foreach(Transform child in children) {

			switch(child.name) {

				case "commentBoxContainer":
					containerComments = child.gameObject;
                    commentBox = child.Find("commentbox").gameObject;
					commentBox.transform.localScale = new Vector3(commentBox.transform.localScale.x * FONT_HORIZONTAL_SCALE,
					                                                commentBox.transform.localScale.y,
					                                                commentBox.transform.localScale.z);
					commentBox.GetComponent<TextMesh>().characterSize = FONT_SIZE_SCALE;
					break;

				case "dialogBoxContainer":
					containerDialog = child.gameObject;
                    backgroundDialog = child.Find("background").gameObject;
                    dialogBox = child.Find("dialogbox").gameObject;
					dialogBox.transform.localScale = new Vector3(dialogBox.transform.localScale.x * FONT_HORIZONTAL_SCALE,
					                                              dialogBox.transform.localScale.y,
					                                              dialogBox.transform.localScale.z);
					dialogBox.GetComponent<TextMesh>().characterSize = FONT_SIZE_SCALE;
					break;

				case "actionbox":
					actionBox = child.gameObject;
					if (Game.DEVICE != Game.DeviceType.Phone) {
						ACTION_Z_POSITION = actionBox.transform.localPosition.z;
					}
					actionBox.transform.localScale = new Vector3(actionBox.transform.localScale.x * FONT_HORIZONTAL_SCALE,
					                                              actionBox.transform.localScale.y,
					                                              actionBox.transform.localScale.z);
					actionBox.GetComponent<TextMesh>().characterSize = FONT_SIZE_SCALE;
					if (Game.DEVICE == Game.DeviceType.Phone) {
						actionBox.transform.localPosition = new Vector3(actionBox.transform.localPosition.x,
						                                                 actionBox.transform.localPosition.y,
						                                                 ACTION_Z_POSITION);
					}
					break;
			}
		}
		
		string messages = PersistentData.GetString ("DialogControllerMessage");
		if (messages != string.Empty) {
			message = messages.Split ('@');
			messageIdx = PersistentData.GetInt ("DialogControllerMessageIdx");
			messageType = (MessageType)PersistentData.GetInt ("DialogControllerMessageType");	
			
			// The saved message is split on '@' just as SaveState joined it. Next(true) shows the
			// saved page again without rerunning its bracketed command, and the saved index points
			// at that page because SaveState runs before Next increments it.
			if (messageType == MessageType.DIALOG) {
				ActivateDialog();
				Next(true);
			} else {
				ActivateSimple();
				Next(true);
			}
		}
	}
	
	public void SetActionMessage(string msg) {
		actionBox.GetComponent<TextMesh>().text = msg;
		actionTimeLeft = ACTION_TIME;
	}

	public void SetDialogMessage (string msg, DialogDone callback = null)
	{
		// The callback runs at once and is cleared, so DialogReset below finds it null and does
		// not run it again.
		dialogDoneCallback = callback;
		if (dialogDoneCallback != null) {
			dialogDoneCallback(); // just in case no more messages after it
			dialogDoneCallback = null;
		}
		DialogReset ();
		message = msg.Trim ().Split ('@');		
	
		
		// Only the first '@' piece is used for dialogue. For [dialogue]bob, joe;Hi and bob;Hey on
		// three lines, part 0 picks the face_bob texture and pages start at joe;Hi.
		if (message [0].StartsWith ("[dialogue]")) { // dialogue box, not comment box
			message = message[0].Substring("[dialogue]".Length).Split ('\n'); // cut out mark, split into parts
			messageIdx = 1; // start from the second one
			ActivateDialog();
			Next (false);
		} else {
			ActivateSimple();			
			Next (false);
		}
	}

	private void ActivateDialog ()
	{
		containerDialog.SetActiveRecursively (true);
        nextButton = GameObject.Find("newcam/camera/dialog/dialogBoxContainer/next");
		messageType = MessageType.DIALOG;
        // The portrait is loaded from Resources as face_ plus the trimmed text before the first
        // ';' of part 0.
        GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().material.mainTexture = Resources.Load("face_" + message[0].Split(';')[0].Trim()) as Texture;
	}
	
	private void ActivateSimple ()
	{
		containerComments.SetActiveRecursively (true);
        if (message.Length > 1)
        {
            messageType = MessageType.MULTIPAGE;
        }
        else
        {
            messageType = MessageType.SIMPLE;
        }
	}

	public void Next (bool isLoading = false)
	{
		// Past the last page the display is reset, which hides both containers, runs any pending
		// callback and saves an empty state.
		if (this.messageIdx >= this.message.Length) {
			this.DialogReset ();
			return;
		}

		if (messageType != MessageType.DIALOG && nextButton != null && messageIdx >= message.Length - 1) {
			nextButton.active = false; // for dialogs that don't need to move to next screen
		}

		string messageFull = message [messageIdx];
		if (messageType == MessageType.DIALOG) {
			// Each dialogue page has the form speaker;text. The speaker picks which head is shown,
			// and only the text after the first ';' is displayed.
			string[] messageParts = message [messageIdx].Trim().Split (';');
			SetDialogHead (messageParts [0]);
			messageFull = messageParts [1];
		}
        // look for action commands in the thing
        if (messageFull.IndexOf("[") > -1)
        {
            int start_pos = messageFull.IndexOf("[") + 1;
            int end_pos = messageFull.IndexOf("]", start_pos);
            if (end_pos != -1)
            {
                if(!isLoading) ClickableObject.ExecuteCommands(messageFull.Substring(start_pos, end_pos - start_pos));
                messageFull = messageFull.Remove(start_pos - 1, end_pos - start_pos + 2);
            }
        }
		SetText(messageFull.Trim() );
		// Display time is measured before trimming: a 20-character page lasts 1.0 + 0.05 × 20 =
		// 2.0 seconds.
		messageTimeLeft = INIT_MSG_TIME + CHAR_TIME * messageFull.Length;

		// Saving before the increment stores the index of the page now on screen.
		SaveState ();

		messageIdx++;
	}
	
	private void SaveState() {
		if (message != null) {
			PersistentData.SetString ("DialogControllerMessage", string.Join ("@", message));
		} else {
			PersistentData.SetString ("DialogControllerMessage", string.Empty);
		}
		PersistentData.SetInt ("DialogControllerMessageIdx", messageIdx);
		PersistentData.SetInt ("DialogControllerMessageType", (int)messageType);
	}

	private void DialogReset ()
	{
		containerDialog.SetActiveRecursively (false);
		containerComments.SetActiveRecursively (false);
		nextButton = null;

		message = null;
		messageIdx = 0;
		messageTimeLeft = 0f;
		messageType = MessageType.NONE;

		// Fields are cleared before the callback runs, so a callback that starts a new message is
		// not undone by this reset.
		if (dialogDoneCallback != null) {
			dialogDoneCallback();
			dialogDoneCallback = null;
		}

		SaveState ();
	}
	
	private void SetText (string newtext)
	{
		TextMesh targetBox = null;
		int maxLength = 0;
		if (messageType == MessageType.DIALOG) {
			targetBox = dialogBox.GetComponent<TextMesh>();
			maxLength = MAX_DIALOG_WIDTH;
		} else {						
			targetBox = commentBox.GetComponent<TextMesh>();
			// Comment width follows the camera aspect. On a non-phone device at aspect 1.5 it is
			// (1.5 − 0.1) × 76 = 106 characters per line after truncation.
			maxLength = (int)((Camera.main.aspect - EXCESS_WIDTH_ON_COMMENT) * COMMENT_WIDTH_ASPECT_FACTOR);
		}

        containerTargetPos = LINE_HEIGHT + SPACING_ABOVE_COMMENT;
		
		// A wrap with maxLength 10 splits "hello world again" after the space at 5, then after the
		// space at 12 in the lengthened text. That gives three lines and a target of three
		// LINE_HEIGHTs plus SPACING_ABOVE_COMMENT.
		int idx = maxLength;
		int lineCount = 1;
		while (idx < newtext.Length) {
			// Wraps after the last space at or before each maxLength step, or at the step on a line
			// with no space. Each extra line raises the target by one LINE_HEIGHT.
			int space = newtext.LastIndexOf (' ', idx);
			idx = (space > idx - maxLength) ? space : idx - 1;
			newtext = newtext.Insert (idx + 1, "\n");
			idx += maxLength + 1;
			lineCount++;
			containerTargetPos += LINE_HEIGHT; // go back further per line added
		}

		// The z scale follows the line count, with a floor of 1. Five lines at LINE_HEIGHT 2.05
		// give 1.025 + 0.18 = 1.205, and y becomes −(0.205 × 10 / 2) ≈ −1.03.
		backgroundDialog.transform.localScale = new Vector3(backgroundDialog.transform.localScale.x, 
		                                                   backgroundDialog.transform.localScale.y,
		                                                   Mathf.Max(lineCount*LINE_HEIGHT/10.0f + SPACING_BELOW_DIALOG,1f));
		backgroundDialog.transform.localPosition = new Vector3(backgroundDialog.transform.localPosition.x,
		                                                      -(backgroundDialog.transform.localScale.z - 1f)*10f/2,
		                                                      backgroundDialog.transform.localPosition.z);

		targetBox.text = newtext;
		// Empty text keeps the comment container lowered instead of raising it by one line.
		if (newtext == string.Empty) {
			
			containerTargetPos = 0f;
		}
	}
	
	private void SetDialogHead(string toShow) {
		// Only the exact speaker name joe shows the joe head; any other name shows the npc head
		// with the portrait set in ActivateDialog.
		if (toShow == "joe") {
            GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().enabled = true;
            GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().enabled = false;
		} else {
            GameObject.Find("newcam/camera/dialog/dialogBoxContainer/joe").GetComponent<Renderer>().enabled = false;
            GameObject.Find("newcam/camera/dialog/dialogBoxContainer/npc").GetComponent<Renderer>().enabled = true;
		}
	}

	// Update is called once per frame
	public void Update ()
	{
		// Action text clears itself ACTION_TIME seconds after SetActionMessage, and each new call
		// restarts the countdown.
		if (actionTimeLeft > 0.0f) {
			actionTimeLeft -= Time.deltaTime;
			if (actionTimeLeft <= 0.0f) { actionBox.GetComponent<TextMesh>().text = string.Empty;				
			}
		}


		// comments rise up then back down
		float currentZ = iTween.FloatUpdate (containerComments.transform.localPosition.z, 
		                                                 containerTargetPos,
		                                                 SCROLL_ELASTIC_SPEED);

		// Only z is eased; x and y are set back to 0 every frame.
		containerComments.transform.localPosition = new Vector3 (0f, 0f, currentZ);
		
        // Dialogue pages wait for an outside call to Next. When a comment page's time is up, the
        // container is lowered first, and the next page appears only once it is within 0.1 of 0.
        if (messageType != MessageType.NONE && messageType != MessageType.DIALOG)
        {
			messageTimeLeft -= Time.deltaTime;
			if (messageTimeLeft <= 0.0f) {
				containerTargetPos = 0f;
				if (Mathf.Abs (containerTargetPos - containerComments.transform.localPosition.z) < 0.1f) {
					Next (false);
				}
			}
        }

        // Half the orthographic view width is orthographicSize × aspect. Dividing by this object's
        // x scale gives the screen's right edge in local units, and the comment and action boxes
        // are pinned just inside it.
        float xVal = Camera.main.orthographicSize * Camera.main.aspect / this.transform.localScale.x;		
		commentBox.transform.localPosition = new Vector3 (xVal - BORDER_OFFSET_X,
		                                                 commentBox.transform.localPosition.y,
		                                                 commentBox.transform.localPosition.z);
		actionBox.transform.localPosition = new Vector3 (xVal - BORDER_OFFSET_X,
		                                                 actionBox.transform.localPosition.y,
		                                                 ACTION_Z_POSITION);
	}	
}
