/*
 * When the host dies, this spawns the named wave prefab at its HPContainer's position in the
 * effect layer.
 */
using UnityEngine;

/// <summary>
/// 创建一个波
/// </summary>
public class WaveExplosion : Explosion
{
    public string WavePrefabName;
    protected override void OnTrigger()
    {
        Wave wave = Factory.Instantiate(WavePrefabName, m_hpContainer.transform.position, Quaternion.identity, MainScene.Instance.LayerSetting.EffectLayer).GetComponent<Wave>();
    }
}
