/*
 * Spawns enemy objects for a stage. initEnemy places one prefab at the stage's initial platform
 * and passes it to EnemyIntroPlan.Create with a second platform and the enemy's speed.
 * CreateEnemyMultiple places copies of a prefab in a row.
 */
using UnityEngine;

/// <summary>
/// Enemy control.
/// </summary>
public class EnemyCreator
{

	private GameObject initEnemy(int index, StageObject stage, int count = 1){
		GameObject platformInit = stage.getPlatformObjectInit ();
		GameObject go = (GameObject) GameObject.Instantiate (stage.EnemyPrefabs[index], platformInit.transform.position,Quaternion.identity);
		EnemyControl control = go.GetComponent<EnemyControl> ();
		GameObject endTarget = stage.getPlatformObject ();
		EnemyIntroPlan.Create(go, endTarget, control.Speed);
		return go;
	}

	public static void CreateEnemyMultiple(GameObject prefab, StageObject stage, int count, GameObject platform = null){
		// With no platform given, the row starts at the stage's initial platform.
		if (platform == null)
			platform = stage.getPlatformObjectInit ();
		float gap = 1.5f;
		for (int i=0; i<count; i++) {
			GameObject go = GameObject.Instantiate(prefab);
			// Each copy sits gap units further right than the one before it; for example the third
			// copy (i = 2) is 3 units right of the platform.
			go.transform.position = platform.transform.position + Vector3.right * i * gap;
		}
	}
}
