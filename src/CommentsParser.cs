/*
 * Loads semicolon-separated text tables into static dictionaries keyed by each row's first cell,
 * then answers lookups by object name and column header. A column is found by looking up the
 * header text in the row keyed "name"; the same position is then read from the object's row. Since
 * the tables are static, the parser that woke most recently serves every caller, and a table whose
 * asset it lacks keeps the previous parser's value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CommentsParser : MonoBehaviour 
{
	public TextAsset textComments;
	public TextAsset interactions;
	public TextAsset[] dialogues;
	public TextAsset actions;
	public TextAsset genericInteractions;
	
	private static Dictionary<string, List<string>> actionList;
	private static Dictionary<string, List<string>> interactionList;
	private static Dictionary<string, List<string>> commentList;
	
	private static List<string> genericInteractionList;
	
	private static System.Random rnd = new System.Random();
	
	private void Awake()
	{
		// Actions are always parsed; the other tables are optional and stay as they were when
		// their asset is not assigned.
		actionList = Parse(this.actions);
		
		if(interactions)
		{
			interactionList = Parse(this.interactions);
		}
		
		if(textComments)
		{
			commentList = Parse(this.textComments);
		}
		
		if(genericInteractions)
		{
			genericInteractionList = new List<string>();
			// Generic lines are kept one per non-blank line, trimmed, for random "%" interaction
			// replies.
			foreach(string line in genericInteractions.text.Split('\n')) 
			{
				if(line.Trim() != string.Empty)
				{
					genericInteractionList.Add(line.Trim());
				}
			}
		}
	}
	
	public void OnDestroy()
	{
		textComments = null;
		interactions = null;
		dialogues = null;
		actions = null;
		genericInteractions = null;
	}
	
	/// <summary>
	/// Example: "door; Opened.; Locked." gives key "door" with ["Opened.", "Locked."]. Rows with an
	/// empty first cell are skipped, and for a repeated key the first row wins and an error is
	/// logged.
	/// </summary>
	private Dictionary<string, List<string>> Parse(TextAsset textAsset)
	{
		Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
		
		foreach(string line in textAsset.text.Split('\n'))
		{
			string[] split = line.Trim().Split(';');
			string key = split[0].Trim();
			
			if(key == string.Empty)
			{
				// skip comment rows with no value (descriptions only)
				continue;
			}
			
			List<string> cmds = new List<string>();
			for(int i=1; i<split.Length; i++)
			{
				cmds.Add(split[i].Trim());
			}
			
			if(dict.ContainsKey(key))
			{
				Debug.LogError("Dictionary contains multiple values for: " + key + " in file " + textAsset.name);
			}
			else 
			{
				dict.Add(key, cmds);
			}
		}
		
		return dict;
	}
	
	/// <summary>
	/// The returned index points into the row's value list, which starts after the key cell. It is
	/// -1 when the table is missing, the key row is absent or the header is not found.
	/// </summary>
	private int FindIndex(string key, string target, Dictionary<string, List<string>> source)
	{
		if(source == null)
		{
			// source doesn't exist
			return -1;
		}
		
		List<string> list;	
		if(source.TryGetValue(key, out list))
		{
			for(int i=0; i<list.Count; i++)
			{
				if(list[i] == target )
				{
					return i;
				}
			}
		}
		
		return -1;
	}
	
	private string Lookup(string key, int idx, Dictionary<string, List<string>> source)
	{
		// A missing column, or a missing object row below, both give an empty string rather than
		// an error.
		if(idx == -1)
		{
			// no match found, but listed in dictionary, so return nothing
			return string.Empty;
		}
		
		List<string> list;
		if(source.TryGetValue(key, out list))
		{
			return list[idx].Trim();			
		}
		
		return string.Empty;
	}
	
	public string GetDescription(string objName)
	{
		int descIdx = FindIndex("name", "description", commentList);
		return Lookup(objName, descIdx, commentList);
	}
	
	public bool HasCommands(string objName, string inventoryName)
	{
		return GetCommands(objName, inventoryName) != string.Empty;
	}
	
	public string GetCommands(string objName, string inventoryName)
	{
		// With header row "name;none;inv_key" and row "door;hide=door;show=inv_coin",
		// GetCommands("door", "none") finds index 0 and returns "hide=door".
		int interactionIdx = FindIndex("name", inventoryName, actionList);
		return Lookup(objName, interactionIdx, actionList);
	}
	
	public string GetInteraction(string objName, string inventoryName)
	{
		int interactionIdx = FindIndex("name", inventoryName, interactionList);
		string retVal = Lookup(objName, interactionIdx, interactionList);	
			
		// A "%" cell means: answer with a random line from the generic interaction list.
		if(retVal == "%")
		{
			int randIdx = rnd.Next(genericInteractionList.Count);
			Debug.Log("TEST: " + objName + "  " + inventoryName + "  " + randIdx);
			retVal = genericInteractionList[randIdx];
		}
		
		return retVal;	
	}
	
	public string GetComment(string objName, int commentIdx)
	{
		int commentsIdx = FindIndex("name", "comment", commentList);
		
		string retVal = Lookup(objName, commentsIdx, commentList);
		
		// A comment cell holds '#'-separated variants chosen by commentIdx modulo their count:
		// "Hi#Bye" with index 3 gives 3 % 2 = 1, so "Bye".
		string[] commentStrs = retVal.Trim().Split('#');
		
		if(commentStrs[commentIdx % commentStrs.Length].StartsWith("[dialogue_")) 
		{
			string temp = commentStrs[commentIdx % commentStrs.Length];
			// Strips the brackets: "[dialogue_x] rest" becomes "dialogue_x", matched against the
			// dialogue assets' names.
			string dialogue = temp.Substring(1, temp.IndexOf("]")-1);
			foreach(TextAsset t in dialogues) 
			{
				if(t.name == dialogue) 
				{
					return "[dialogue]" + t.text;
				}
			}
			// When no asset matches, the error is logged and the bracketed text itself is returned
			// below.
			Debug.LogError("Dialog " + dialogue + " not found");			
		} 
		else if(commentStrs[commentIdx % commentStrs.Length].StartsWith("%")) 
		{
			// A variant starting with "%" returns an empty comment.
			return string.Empty;
		}
		
		return commentStrs[commentIdx % commentStrs.Length];
	}	
}
