/*
 * Plays the non-looping title music with a callback that starts the game only if the title panel
 * is still current. After 0.1 seconds it swaps the title text for the full title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitlePanel : MonoBehaviour {
	[SerializeField]
	GameObject titleText;
	[SerializeField]
	GameObject titleFull;

	// Use this for initialization
	IEnumerator Start ()
	{
		Bgm.inst.aus.loop = false;
		Bgm.inst.Play ( BgmType.Title , () => {
			if ( UiController.inst.current == PanelType.Title )
				GameController.inst.OnGameStart ();
		} );
		Sfx.inst.Play(Sfx.inst.onTitle);
		titleText.SetActive ( true );
		titleFull.SetActive ( false );
		yield return new WaitForSeconds ( 0.1f );
		titleText.SetActive ( false );
		titleFull.SetActive ( true );
	}
}
