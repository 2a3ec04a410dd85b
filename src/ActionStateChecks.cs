/*
 * Pairs a changeable flag with a fixed log message, and keeps a list of them whose flags are
 * overwritten by position from a list of bools.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionStateChecks
{
	public ActionStateChecks(bool inState, string inLogMessage)
	{
		State = inState;
		LogMessage = inLogMessage;
	}

	public bool State {get; set;}
	public string LogMessage {get; private set;}
}

public class ActionStateItems
{
	public List<ActionStateChecks> items = new List<ActionStateChecks>();
	public void UpdateItems(List<bool> inItems)
	{
		// A count mismatch is logged and nothing is updated
		if(items.Count != inItems.Count)
		{
			Debug.Log("Invalid inItem count!");
			return;
		}

		// Input i sets item i, so both lists must share an order.
		for(int i=0;i<items.Count;i++)
		{
			items[i].State = inItems[i];
		}
	}
}
