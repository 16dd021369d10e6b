// Stand-in for NGUI: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel and UIPanel (values kept, nothing drawn).
using System;
using UnityEngine;

//============================================================================
// UIRect / UIWidget
//============================================================================
public class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// As NGUI: a widget is never smaller than 2x2.
	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}
}

//============================================================================
// Sprites and textures
//============================================================================
public class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

//============================================================================
// UILabel
//============================================================================
public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	public Font trueTypeFont;
	public int fontSize = 16;
	public int spacingY = 0;
	public Overflow overflowMethod = Overflow.ShrinkContent;

	[SerializeField] string mText = "";

	// With ResizeHeight the label grows to the number of printed lines, as NGUI does; a line wraps
	// when its characters (an em wide each, [color] codes left out) pass the label's width.
	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (overflowMethod == Overflow.ResizeHeight) height = PrintedLines() * (fontSize + spacingY);
		}
	}

	int PrintedLines()
	{
		int lines = 0;
		int perLine = Mathf.Max(1, width / Mathf.Max(1, fontSize));
		foreach (string line in StripSymbols(mText).Replace("\r", "").Split('\n'))
			lines += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
		return lines;
	}

	// Drops NGUI's inline codes such as [ff0000], [-], [b], [/b].
	static string StripSymbols(string s)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		for (int i = 0; i < s.Length; i++)
		{
			int end = s[i] == '[' ? s.IndexOf(']', i) : -1;
			if (end > i && IsSymbol(s.Substring(i + 1, end - i - 1)))
			{
				i = end;
				continue;
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol(string code)
	{
		switch (code.TrimStart('/'))
		{
			case "-": case "b": case "i": case "u": case "s": case "c": case "sub": case "sup": case "url":
				return true;
		}
		if (code.StartsWith("url=")) return true;
		if (code.Length != 6 && code.Length != 8) return false;
		foreach (char ch in code)
			if (!Uri.IsHexDigit(ch)) return false;
		return true;
	}
}

//============================================================================
// UIPanel
//============================================================================
public class UIPanel : UIRect
{
	[SerializeField] int mDepth = 0;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}
}
