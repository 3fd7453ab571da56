/*
 * On start, turns off music looping and plays the Continue track with a callback that loads scene
 * index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverPanel : MonoBehaviour {
	[SerializeField]
	Animator playerLie;

	static System.Action bt;

	// Use this for initialization
	void Start ()
	{
		Bgm.inst.aus.loop = false;
		Bgm.inst.Play ( BgmType.Continue , () => {
			SceneManager.LoadScene ( 0 );
		} );
	}
}
