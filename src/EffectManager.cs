/*
 * Spawns named effects through Factory and returns them to it, either at once or after a delay.
 */
using UnityEngine;
using System.Collections;


public class EffectManager : Singleton<EffectManager>
{
    //显示特效
    public GameObject ShowEffect(string effectName, Vector3 pos, Quaternion rot, Transform parent = null)
    {
        // A null or empty name yields null; a missing parent places the effect under the
        // EffectLayer.
        if (string.IsNullOrEmpty(effectName))
        {
            return null;
        }

        Transform holder = parent == null ? MainScene.Instance.LayerSetting.EffectLayer : parent;
        return Factory.Instantiate(effectName, pos, rot, holder).gameObject;
    }

    /// delay大于0时延迟回收该特效，否则立即回收
    public void DestroyEffect(GameObject go, float delay = 0)
    {
        if (delay > 0)
        {
            // The delay runs as a coroutine on MainScene.Instance, so it stops if that object is
            // disabled or destroyed first.
            MainScene.Instance.StartCoroutine(Delay(delay, go.transform));
        }
        else
        {
            Factory.Destroy(go.transform);
        }
    }

    private IEnumerator Delay(float delay, Transform tran)
    {
        yield return new WaitForSeconds(delay);
        Factory.Destroy(tran);
    }
}
