/*
 * Spawns the player prefab by name through Factory and returns its Player component.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSetting
{
    public string PlayerPrefabName;

    public Player CreatePlayer(Vector3 pos, Quaternion rot, Transform parent)
    {
        return Factory.Instantiate(PlayerPrefabName, pos, rot, parent).GetComponent<Player>();
    }
}
