/*
 * Plays the stage-clear music without looping and moves the robot to local x -100. It then loops
 * forever between -100 and 100, flipping the sprite to face each direction.
 */
using UnityEngine;
using DG.Tweening;
public class ThanksPanel : MonoBehaviour {
	[SerializeField]
	SpriteRenderer robot;

	// Use this for initialization
	void Start ()
	{
		Bgm.inst.aus.loop = false;
		Bgm.inst.Play ( BgmType.StageClear );
		robot.transform.DOLocalMoveX ( -100 , 1 )
			.OnComplete ( RobotWander );
	}
	void RobotWander ()
	{
		robot.flipX = true;
		robot.transform.DOLocalMoveX (100,2)
			.SetEase (Ease.Linear)
			.OnComplete ( () => {
				robot.flipX = false;
				robot.transform.DOLocalMoveX ( -100 , 2 )
				.SetEase ( Ease.Linear )
				.OnComplete ( RobotWander );
			} );
	}
}
