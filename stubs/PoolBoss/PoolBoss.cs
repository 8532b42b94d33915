// Stand-in for Dark Tonic's Pool Boss (DarkTonic.PoolBoss): named items whose clones are spawned, despawned and reused.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.PoolBoss
{
    /// <summary>Marks a pooled clone with the item it belongs to.</summary>
    public class PoolableInfo : MonoBehaviour
    {
        public string ItemName;
        internal bool IsDespawned;
    }

    public class PoolItemInfo
    {
        public Transform SourceTrans;
        internal readonly List<Transform> Despawned = new List<Transform>();
    }

    public static class PoolBoss
    {
        static readonly Dictionary<string, PoolItemInfo> s_items = new Dictionary<string, PoolItemInfo>();
        static Transform s_holder;

        static PoolBoss()
        {
            PlayerLoopHooks.Reset += () => { s_items.Clear(); s_holder = null; };
        }

        /// <summary>Registers an item: its clones are made from source (kept inactive).</summary>
        public static void AddItem(string itemName, Transform source)
        {
            s_items[itemName] = new PoolItemInfo { SourceTrans = source };
        }

        public static PoolItemInfo PoolItemInfoByName(string itemName)
        {
            if (s_items.TryGetValue(itemName, out PoolItemInfo item)) return item;
            Debug.LogError("PoolBoss: no item named '" + itemName + "'.");
            return null;
        }

        /// <summary>Reuses a despawned clone or makes one, places and activates it, then broadcasts OnSpawned.</summary>
        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation, Transform parent)
        {
            PoolItemInfo item = PoolItemInfoByName(itemName);
            if (item == null) return null;
            Transform clone = null;
            while (clone == null && item.Despawned.Count > 0)
            {
                clone = item.Despawned[item.Despawned.Count - 1];
                item.Despawned.RemoveAt(item.Despawned.Count - 1);
            }
            if (clone == null)
            {
                clone = Object.Instantiate(item.SourceTrans);
                clone.name = itemName;
                clone.gameObject.SetActive(false);
                clone.gameObject.AddComponent<PoolableInfo>().ItemName = itemName;
            }
            clone.GetComponent<PoolableInfo>().IsDespawned = false;
            clone.SetParent(parent, false);
            clone.position = position;
            clone.rotation = rotation;
            clone.gameObject.SetActive(true);
            clone.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return clone;
        }

        /// <summary>Broadcasts OnDespawned, deactivates the clone and moves it under the pool's holder at once.</summary>
        public static void Despawn(Transform trans)
        {
            if (trans == null) return;
            PoolableInfo info = trans.GetComponent<PoolableInfo>();
            if (info == null || !s_items.TryGetValue(info.ItemName, out PoolItemInfo item))
            {
                Debug.LogError("PoolBoss: '" + trans.name + "' is not a pooled clone.");
                return;
            }
            if (info.IsDespawned) return;
            info.IsDespawned = true;
            trans.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            trans.gameObject.SetActive(false);
            if (s_holder == null) s_holder = new GameObject("PoolBoss").transform;
            trans.SetParent(s_holder, false);
            item.Despawned.Add(trans);
        }
    }
}
