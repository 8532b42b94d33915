using UnityEngine;

public static partial class SceneBuilder
{
    /// <summary>
    /// The enemies, bosses, HP bars and their effects, registered with the pool.
    /// </summary>
    static void BuildEnemies()
    {
    }

    /// <summary>
    /// The six sites the waves name, as children of the creator's object.
    /// </summary>
    static EnemyCreator BuildEnemyCreator(GameObject main)
    {
        return main.GetComponent<EnemyCreator>();
    }

    static void BuildStages(StageProgress progress)
    {
    }
}
