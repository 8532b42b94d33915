/*
 * Small extension helpers for GameObjects, UI images and untyped dictionaries, plus Factory, which
 * sends creation and removal through PoolBoss spawn and despawn calls rather than plain
 * instantiation.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.PoolBoss;
using UnityEngine;
using UnityEngine.UI;

public static class ExtendFunc
{
    public static TComponent GetMissingComponent<TComponent>(this GameObject go)
        where TComponent : MonoBehaviour
    {
        TComponent component = go.GetComponent<TComponent>();
        // Reuses an existing component, so repeated calls never add duplicates.
        if (component == null)
        {
            component = go.AddComponent<TComponent>();
        }

        return component;
    }


    public static bool TrySetActive(this GameObject go, bool isActive)
    {
        // Returns true only when the active state actually changed.
        if (go.activeSelf != isActive)
        {
            go.SetActive(isActive);
            return true;
        }

        return false;
    }

    public static RectTransform GetRectTransform(this GameObject go)
    {
        // Yields null when the transform is not a RectTransform.
        return go.transform as RectTransform;
    }

    /// <summary>
    /// 转换成类型安全的字典
    /// </summary>
    public static Dictionary<T1, T2> ConvertTo<T1, T2>(this System.Collections.IDictionary dict)
    {
        var typedTempDict = new Dictionary<T1, T2>();
        foreach (var key in dict.Keys)
        {
            // Each cast throws InvalidCastException if a key or value is not of the target type.
            typedTempDict.Add((T1)key, (T2)dict[key]);
        }
        return typedTempDict;
    }

    public static void TrySetSprite(this UnityEngine.UI.Image image, Sprite sprite)
    {
        // Assigns only when the sprite differs, so an unchanged sprite is not set again.
        if (image.sprite != sprite)
        {
            image.sprite = sprite;
        }
    }
}

public class Factory
{
    public static GameObject Instantiate(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
    {
        return PoolBoss.Spawn(prefabName, pos, rot, parent).gameObject;
    }

    public static void Destroy(Transform tran)
    {
        PoolBoss.Despawn(tran);
    }
}
