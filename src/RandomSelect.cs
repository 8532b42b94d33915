/*
 * On spawn, activates one randomly chosen child and deactivates the others; the integer
 * Random.Range excludes childCount, so the index stays in range.
 */
using UnityEngine;

public class RandomSelect : MonoBehaviour
{
    void OnSpawned()
    {
        int childCount = transform.childCount;
        if (0 == childCount)
        {
            // 没孩子
            return;
        }
        int selectIndex = Random.Range(0, childCount);
        for (int i = 0; i < childCount; i++)
        {
            transform.GetChild(i).gameObject.TrySetActive(i == selectIndex);
        }
    }
}
