/*
 * After a delay of `delay` seconds, spawns `count` barrels one at a time. Each uses a random
 * prefab from `barrels`, a random spawn point and a random vertical offset between minZ and maxZ,
 * with `interval` seconds between spawns. Nothing spawns if either list is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BarrelGenerator : MonoBehaviour {
	public List<Barrier> barrels = new List<Barrier> ();
	public float delay;
	public Transform [] bornPoses;
	public float interval;
	public int count;
	public float minZ = -1.2f;
	public float maxZ = 0.3f;
	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds ( delay );
		if ( barrels.Count > 0 && bornPoses.Length > 0 )
		{
			while ( count > 0 )
			{
				var barrel = Instantiate ( barrels [ Random.Range ( 0 , barrels.Count ) ] );
				var bornPos = bornPoses [ Random.Range ( 0 , bornPoses.Length ) ];
				barrel.transform.position = bornPos.position + Vector3.up * Random.Range ( minZ , maxZ );
				// The sign of the spawn point's x scale sets the direction: a negative scale
				// reverses speed and makes the barrel face the other way.
				barrel.speed *= bornPos.localScale.x;
				barrel.Face ( bornPos.localScale.x < 0 );
				yield return new WaitForSeconds ( interval );
				count--;
			}
		}
	}
}
