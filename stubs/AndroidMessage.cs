// Stand-in for the native dialog plug-in: a message dialog with one button. It stays up until Press,
// the user's tap, raises OnComplete; Last is the dialog shown last.
using System;

public class AndroidMessage
{
	public string title;
	public string message;
	public string buttonText;

	public event Action OnComplete;

	public static AndroidMessage Last { get; private set; }

	public static AndroidMessage Create(string title, string message, string buttonText)
	{
		Last = new AndroidMessage { title = title, message = message, buttonText = buttonText };
		return Last;
	}

	/// <summary>
	/// The user taps the button.
	/// </summary>
	public void Press()
	{
		if (OnComplete != null) OnComplete();
	}
}
