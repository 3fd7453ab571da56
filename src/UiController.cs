/*
 * Singleton that swaps UI panels, indexed by PanelType, behind a curtain fade. The curtain fades
 * in over 0.2 seconds, the old panel hides, the new one shows, onChanged runs, then the curtain
 * fades out and is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UiController : MonoBehaviour {
	public static UiController inst;

	public PanelType current;

	[SerializeField]
	GameObject [] panels;
	[SerializeField]
	Image curtain;

	void Awake ()
	{
		inst = this;
	}

	public void ShowPanel ( PanelType panel,System.Action onChanged=null )
	{
		var currentPanel = panels [ (int)current ];
		var showPanel = panels [ (int)panel ];
		// `current` changes immediately, before the swap, so any check made during the fade
		// already sees the new panel.
		current = panel;
		curtain.gameObject.SetActive ( true );
		curtain.DOFade ( 1 , 0.2f )
			.OnComplete ( () => {
				currentPanel.SetActive ( false );
				showPanel.SetActive ( true );
				if ( onChanged != null )
					onChanged ();
				curtain.DOFade ( 0 , 0.2f )
				.OnComplete ( () => {
					curtain.gameObject.SetActive ( false );
				} );
			} );
	}
}
