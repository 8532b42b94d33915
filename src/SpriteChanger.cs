/*
 * Swaps this object's Image sprite between SelectSprite and DeselectSprite as the Target toggle
 * turns on and off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChanger : MonoBehaviour {
    public Toggle Target;
    public Sprite SelectSprite;
    public Sprite DeselectSprite;

    void Awake()
    {
        // The sprite changes only on later toggle changes.
        Target.onValueChanged.AddListener(OnTargetChanged);
    }
    public void OnTargetChanged(bool value)
    {
        if(value)
        {
            gameObject.GetComponent<Image>().TrySetSprite(SelectSprite);
        }
        else
        {
            gameObject.GetComponent<Image>().TrySetSprite(DeselectSprite);
        }
    }

}
