using System;
using System.Collections.Generic;

/// <summary>
/// One group of option buttons; a one-active group works like radio buttons.
/// </summary>
[Serializable]
public class OptionHandlerGroups {
	// The buttons of this group
	public List<OptionsButtonHandler> OptionButtonHandlers = new List<OptionsButtonHandler>();

	// Only one button of the group may be on at a time
	public bool OnlyAllowOneActive;
}
