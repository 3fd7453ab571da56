/*
 * Each frame adds scrollRate times the frame's time to the material's _Palette Y offset and
 * keeps only the fraction, so the palette scrolls vertically.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WeldeLia
{
	public class PaletteScroll : MonoBehaviour
    {
		public float scrollRate = 0f;

		string paletteTexture = "_Palette";

        void Update()
        {
            //animates the scrolling palette textures on the crystals and floor pad
            float yScroll = scrollRate * Time.deltaTime;
			float yOffset = GetComponent<Renderer>().material.GetTextureOffset(paletteTexture).y;
			// C# % keeps the sign, so a negative scrollRate gives offsets between -1 and 0; the X
			// offset is always written as 0.
			float yIndex = (yOffset + yScroll) % 1;
			GetComponent<Renderer>().material.SetTextureOffset(paletteTexture, new Vector2(0, yIndex));
            
        }

    }
}
