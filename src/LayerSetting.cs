/*
 * Holds the scene's layer parents, set in the inspector; Clear tears down a run by silently
 * killing the current player and emptying the bullet and enemy layers.
 */
using UnityEngine;

[System.Serializable]
public class LayerSetting
{
    public Transform PlayerLayer;
    public Transform BulletLayer;
    public Transform EnemyLayer;
    public Transform EffectLayer;
    public Transform ShieldLayer;

    public RectTransform WorldCanvas;

    public void Clear()
    {
        //删除一切玩家 子弹 敌机
        //不删除世界和UI Canvas

        if (MainScene.Instance.CurrentPlayer != null)
        {
            // Silent is set before Kill so Player's death handling skips the revive offer, the
            // died event and the death effects.
            MainScene.Instance.CurrentPlayer.SetSlientKill(true);
            MainScene.Instance.CurrentPlayer.GetHPContainer.Kill();
            MainScene.Instance.CurrentPlayer = null;
        }

        // The loop always takes index 0, so it ends only if Factory.Destroy removes that child
        // from the layer.
        while (BulletLayer.childCount > 0)
        {
            Factory.Destroy(BulletLayer.GetChild(0));
        }

        while (EnemyLayer.childCount > 0)
        {
            Factory.Destroy(EnemyLayer.GetChild(0));
        }
    }
}
