// Stand-in for the NGUI widgets the game's menus use: they keep their values; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

// Its text shows in the label on its object: the value, or the default text while the value is empty.
public class UIInput : MonoBehaviour
{
	string current = "", placeholder = "";
	public string value { get { return current; } set { current = value ?? ""; ShowText(); } }
	public string defaultText { get { return placeholder; } set { placeholder = value ?? ""; ShowText(); } }

	void ShowText()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = current == "" ? placeholder : current;
	}
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public void UpdateColor(bool instant) { }
}

public class UISlider : MonoBehaviour
{
	float current;
	public float value
	{
		get { return current; }
		set { current = Mathf.Clamp01(value); }
	}
}

// Lays the active children out in one column, cellHeight apart.
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f, cellHeight = 200f;
	public void RepositionNow()
	{
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);
	public OnCenterCallback onCenter;
	public GameObject centeredObject { get; private set; }

	// Enabled, it centres again: on the child it last centred, or else the first active child.
	void OnEnable()
	{
		Transform target = centeredObject != null ? centeredObject.transform : null;
		foreach (Transform child in transform)
			if (target == null && child.gameObject.activeSelf) target = child;
		if (target != null) CenterOn(target);
	}

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}
