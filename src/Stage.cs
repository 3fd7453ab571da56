/*
 * Holds a stage's area, road and player spawn points; on Start it plays its start and loop music.
 */
using UnityEngine;

public class Stage : MonoBehaviour {
	public Area area;
	public Road road;
	public Transform [] playerBornPoses;
	public BgmType start;
	public BgmType loop;

	void Start ()
	{
		Bgm.inst.Play ( start , loop );
	}
}
