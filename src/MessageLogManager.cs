using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The in-game message log: the latest messages on one label, newest last, coloured by type. Each
/// message fades out after MessageLifetime seconds. A message the same as the newest one is not added
/// again (its time is renewed instead) unless AllowRepeat is set, so a message sent every frame shows
/// once while one the player triggers again (engine, gear, fires) is logged each time.
/// </summary>
public class MessageLogManager : MonoBehaviour
{
	public static MessageLogManager Instance;

	public enum MessageType
	{
		Normal,
		Success,
		Warning,
		Critical
	}

	class LoggedMessage
	{
		public string Text;
		public MessageType Type;
		public float Age;
	}

	public UILabel MessageLabel;

	// Messages shown at once, and seconds each stays
	public int MaxMessages = 4;
	public float MessageLifetime = 6.0f;

	private List<LoggedMessage> Messages = new List<LoggedMessage>();

	void Awake()
	{
		Instance = this;
	}

	public void AddMessage(string Text, MessageType Type, bool AllowRepeat = false)
	{
		LoggedMessage Newest = (Messages.Count > 0) ? Messages[Messages.Count - 1] : null;

		if (!AllowRepeat && (Newest != null) && (Newest.Text == Text) && (Newest.Type == Type))
		{
			Newest.Age = 0.0f;
			return;
		}

		LoggedMessage Message = new LoggedMessage();
		Message.Text = Text;
		Message.Type = Type;
		Messages.Add(Message);

		while (Messages.Count > MaxMessages)
		{
			Messages.RemoveAt(0);
		}

		UpdateLabel();
	}

	void Update()
	{
		// Real seconds, so messages also clear while paused
		int Before = Messages.Count;
		foreach (LoggedMessage Message in Messages)
		{
			Message.Age += Time.unscaledDeltaTime;
		}
		Messages.RemoveAll(Message => Message.Age >= MessageLifetime);

		if (Messages.Count != Before)
		{
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (MessageLabel == null)
		{
			return;
		}

		string Text = string.Empty;
		foreach (LoggedMessage Message in Messages)
		{
			Text += (Text.Length > 0 ? "\n" : string.Empty) + GetColour(Message.Type) + Message.Text + "[-]";
		}
		MessageLabel.text = Text;
	}

	string GetColour(MessageType Type)
	{
		switch (Type)
		{
			case MessageType.Success:
				return "[33FF33]";
			case MessageType.Warning:
				return "[FFAA00]";
			case MessageType.Critical:
				return "[FF3333]";
			default:
				return "[FFFFFF]";
		}
	}
}
