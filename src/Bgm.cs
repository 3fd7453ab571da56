using System.Collections;
using UnityEngine;

public class Bgm : MonoBehaviour {
	public static Bgm inst;
	public AudioSource aus;
	[SerializeField]
	AudioClip [] clips;

	void Awake ()
	{
		inst = this;
	}
	public void Play ( BgmType type , System.Action onComplete = null )
	{
		StopCoroutine ( "WaitComplete" );
		aus.volume = SaveManager.BgmVolume;
		aus.clip = clips [ (int)type ];
		aus.Play ();
		StartCoroutine ( "WaitComplete" , onComplete );
	}
	public void Play ( BgmType start , BgmType loop )
	{
		aus.loop = start == BgmType.None;
		if ( start == BgmType.None )
		{
			Play ( loop );
			return;
		}
		Play ( start , () => {
			aus.loop = true;
			Play ( loop );
		} );
	}
	IEnumerator WaitComplete ( System.Action onComplete )
	{
		yield return new WaitForSeconds ( aus.clip.length );
		if ( onComplete != null )
			onComplete ();
	}
}
