/*
 * Spawns the named prefab at HandWaveContent's position as its child and resets its local scale to
 * one.
 */
using UnityEngine;

public class CatHand : MonoBehaviour
{
   public string HandWavePrefabName;
   public Transform HandWaveContent;
   public void OnHandReach()
   {
       Factory.Instantiate(HandWavePrefabName,HandWaveContent.transform.position,Quaternion.identity,HandWaveContent).transform.localScale=Vector3.one;
   }
}
