/*
 * When selected in the editor, draws two red lines from x -10 to 10 at heights height.x and
 * height.y.
 */
using UnityEngine;

public class Road : MonoBehaviour {

	public Vector2 height;

	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine ( new Vector3 ( -10 , height.x , 0 ) , new Vector3 ( 10 , height.x , 0 ) );
		Gizmos.DrawLine ( new Vector3 ( -10 , height.y , 0 ) , new Vector3 ( 10 , height.y , 0 ) );
	}
}
