// Stand-in for the NGUI user interface kit: plain components with the members the game's scripts use.
// Nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UIToggle : MonoBehaviour
{
	public bool startsActive;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UIButtonColor : MonoBehaviour
{
	public bool isEnabled = true;
}

// Slides its panel in or out; here it only keeps which of the two it is.
public class TweenPosition : MonoBehaviour
{
	public bool shown { get; private set; }

	public void Toggle() { shown = !shown; }
}
