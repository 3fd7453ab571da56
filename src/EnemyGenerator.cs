/*
 * After the start delay, spawns count enemies one at a time, each from a random prefab with a
 * random palette, HP, level and spawn point, and waits interval between spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
	public float delay;

	public List<AvatarController> enemies = new List<AvatarController>();

	public int minHp = 20;

	public int maxHp = 100;

	public Material[] palettes;

	public Transform[] bornPoses;

	public float interval;

	public int count;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);
		// With no prefab or spawn point the coroutine ends and nothing is spawned.
		if (enemies.Count <= 0 || bornPoses.Length <= 0)
		{
			yield break;
		}
		while (count > 0)
		{
			AvatarController avatarController = Instantiate(enemies[Random.Range(0, enemies.Count)]);
			avatarController.ChangePalette(palettes[Random.Range(0, palettes.Length)]);
			// Integer Random.Range excludes its upper bound, so the +1 makes maxHp reachable; 20
			// and 100 give 20 to 100, and HP starts full.
			avatarController.hp = avatarController.maxHp = Random.Range(minHp, maxHp + 1);
			// Levels fall from 0 to 5.
			avatarController.level = Random.Range(0, 6);
			avatarController.transform.position = bornPoses[Random.Range(0, bornPoses.Length)].position;
			yield return new WaitForSeconds(interval);
			// count is decremented after each wait, so it always holds the spawns still to come.
			count--;
		}
	}
}
