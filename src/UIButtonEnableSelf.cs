using UnityEngine;

/// <summary>
/// Enables or disables the assigned button.
/// </summary>

[AddComponentMenu("NGUI/Interaction/* Button Enable Self")]
public class UIButtonEnableSelf : MonoBehaviour {

    public UIButtonColor self;

    public void Enable()
    {
        self.isEnabled = true;
    }

	public void Disable()
	{
		self.isEnabled = false;
	}
}
