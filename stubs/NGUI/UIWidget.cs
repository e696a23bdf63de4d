// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture): they hold their values and know their size; written for this project's build.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	// NGUI's order is TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight; only the names the game uses are declared.
	public enum Pivot { TopLeft = 0, TopRight = 2, Left = 3 }
	internal const Pivot PivotCenter = (Pivot)4;

	Color mColor = Color.white;
	Pivot mPivot = PivotCenter;
	int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// The widget's size in its own transform's units (the transform's scale gives pixels, as in NGUI 2).
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	// Whole-pixel position and scale.
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(Mathf.Round(s.x), Mathf.Round(s.y), 1f);
	}
}

// Text is measured with UIFont's fixed advance (see UIFont.Measure); lines are not wrapped at lineWidth.
public class UILabel : UIWidget
{
	UIFont mFont;
	string mText = "";
	int mLineWidth;
	Color mEffectColor = Color.black;
	bool mEncoding = true;
	UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;

	public UIFont font { get { return mFont; } set { mFont = value; } }
	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }

	// The printed size in font-size units (1 x 1 for no text, as NGUI gives).
	public override Vector2 relativeSize
	{
		get { return string.IsNullOrEmpty(mText) ? new Vector2(1f, 1f) : UIFont.Measure(mText, mEncoding); }
	}
}

public class UISprite : UIWidget
{
	// NGUI's order is Simple, Sliced, Tiled, Filled; only the name the game uses is declared.
	public enum Type { Sliced = 1 }
	internal const Type TypeSimple = (Type)0;

	UIAtlas mAtlas;
	string mSpriteName = "";
	internal Type mType = TypeSimple;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public Type type { get { return mType; } set { mType = value; } }

	// The atlas's sprite of that name, else a stand-in sprite of the default size (UIAtlas.Sprite.DefaultSize).
	public UIAtlas.Sprite GetAtlasSprite()
	{
		UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		return sp ?? UIAtlas.Sprite.Placeholder(mSpriteName);
	}

	// A simple sprite takes its atlas sprite's pixel size; a sliced one keeps its scale.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (mType == TypeSimple && sp != null)
		{
			float px = mAtlas.pixelSize;
			transform.localScale = new Vector3(sp.outer.width * px, sp.outer.height * px, 1f);
		}
		base.MakePixelPerfect();
	}
}

public class UISlicedSprite : UISprite
{
	public UISlicedSprite() { mType = Type.Sliced; }
}

public class UITexture : UIWidget
{
	Texture mTexture;
	Material mMaterial;
	Shader mShader;
	Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : mMaterial != null ? mMaterial.mainTexture : null; }
		set { mTexture = value; }
	}
	public Material material { get { return mMaterial; } set { mMaterial = value; } }
	public Shader shader
	{
		get
		{
			if (mShader != null) return mShader;
			if (mMaterial != null && mMaterial.shader != null) return mMaterial.shader;
			return Shader.Find("Unlit/Transparent Colored");
		}
		set { mShader = value; }
	}
	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	// Takes the texture's pixel size (the shown part of it) when the texture has one.
	public override void MakePixelPerfect()
	{
		Texture2D tex = mainTexture as Texture2D;
		if (tex != null && tex.width > 0 && tex.height > 0)
			transform.localScale = new Vector3(tex.width * mRect.width, tex.height * mRect.height, 1f);
		base.MakePixelPerfect();
	}
}
