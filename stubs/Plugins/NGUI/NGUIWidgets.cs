// Stand-in for NGUI: the widgets and panels the game's scripts call. Written from the callers; nothing is drawn.
using UnityEngine;

/// <summary>Base widget: keeps its colour (alpha is the colour's a), size and rect.</summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	int width = 100;
	int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>Nothing to size here: sprites and fonts are blank.</summary>
	public void MakePixelPerfect() { }

	/// <summary>Bottom-left corner (x, y) and size; the widget's position becomes the rect's centre.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		this.width = Mathf.RoundToInt(width);
		this.height = Mathf.RoundToInt(height);
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, p.z);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	float fill = 1f;

	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	string mText = "";

	/// <summary>Null is kept as an empty string.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

/// <summary>A panel: alpha and clip region. finalClipRegion is the base region moved by the
/// clip offset that scrolling (UIScrollView, SpringPanel) changes.</summary>
public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	/// <summary>Runs after scrolling moves the clip offset (a scene would hook its scroll handlers here).</summary>
	public OnClippingMoved onClipMove;
	public float alpha = 1f;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	internal Vector2 clipOffset;

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	/// <summary>Nothing is culled here: every widget counts as visible.</summary>
	public bool IsVisible(UIWidget w) { return true; }
}

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set { mValue = value ?? ""; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : UIProgressBar
{
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
}

/// <summary>Frame animation over sprites named namePrefix + number; the sprites are blank, so it only keeps its state.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	string mPrefix = "";
	int mFrame;

	public string namePrefix
	{
		get { return mPrefix; }
		set { if (mPrefix != value) { mPrefix = value ?? ""; mFrame = 0; } }
	}

	public void ResetToBeginning() { mFrame = 0; }
}
