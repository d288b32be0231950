/*
 * Scales this object's sprite once to fill the main orthographic camera's view. View height is
 * twice orthographicSize, width follows the screen aspect, and each axis scale is view size over
 * sprite size. Example: size 5 on a 1920 × 1080 screen gives a 17.78 × 10 view, so a 4 × 2 sprite
 * scales to 4.44 × 5.
 */
using UnityEngine;

public class Resize2DSpriteToFullScreen : MonoBehaviour {

	void Start () {
        ResizeSpriteToScreen();	
	}

	void Update () {
	}

    void ResizeSpriteToScreen()
    {
        SpriteRenderer render = GetComponent<SpriteRenderer>();
        if (render == null)
            return;

        transform.localScale = new Vector3(1, 1, 1);

        float width = render.sprite.bounds.size.x;
        float height = render.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
        transform.localScale = new Vector3(worldScreenWidth / width, worldScreenHeight / height, transform.localScale.z);
    }
}
