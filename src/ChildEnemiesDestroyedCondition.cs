/*
 * Sets the condition once enough of the BaseEnemy components found under this object at Start
 * count as gone. An enemy counts when destroyed, or also when inactive if destroyedORDisabled is
 * set. With howMany at -1 every enemy must be gone, so an empty set succeeds at once.
 */
using UnityEngine;

public class ChildEnemiesDestroyedCondition : BaseCondition 
{
	BaseEnemy[] enemies;
	
	public bool destroyedORDisabled;
	public int howMany = -1;		// how many enemies do we need to destroy, -1 for all
	
	protected override void Start()
	{
		base.Start();
		enemies = GetComponentsInChildren<BaseEnemy>();
	}
	
	protected override void UpdateCondition (float deltaTime)
	{
		int DestroyedEnemies = 0;
		for (int i = 0; i<enemies.Length;i++)
		{
			if(!enemies[i]
				||
				(enemies[i]
				 && destroyedORDisabled
				 && !enemies[i].gameObject.activeSelf))
			{
				DestroyedEnemies++;
			}
		}
		
		if (howMany == -1)
		{
			if (DestroyedEnemies == enemies.Length) 
			{
				SetConditionStatus (true);
			}
		}
		else
		{
			if (DestroyedEnemies >= howMany) 
			{
				SetConditionStatus (true);
			}
		}
	}
}
