// Stand-in for NGUI's widgets, panel, slider, root and alpha tween: plain data on components, nothing drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 clipRange;
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class TweenAlpha : MonoBehaviour
{
}
