using UnityEngine;
using DG.Tweening;
using System.Collections;

public class TestScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        transform.DOMove(new Vector3(5.0f, 0.0f, 0.0f), 10.0f);
        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(2.0f);

        // Starts two seconds into the first move; both tweens then run together on the same
        // transform.
        transform.DOMove(new Vector3(-5.0f, 0.0f, 0.0f), 10.0f);
    }


	// Update is called once per frame
	void Update () {
    }
}
