// Stand-in for the NGUI UI kit's widgets (UILabel, UISprite, UIAtlas): components holding what
// they would show; a label's new text is written to the console in one line.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	private string shownText;

	public string text
	{
		get { return shownText; }
		set
		{
			shownText = value;
			Console.WriteLine("[label] " + name + ": " + value);
		}
	}
}

public class UISprite : MonoBehaviour
{
	public string spriteName;
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}
