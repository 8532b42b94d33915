/*
 * Swaps this object's Button image sprite to the one paired with a given key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButonSpriteChanger : MonoBehaviour {
	public List<ButtonSpritePair> ButtonSprite;
	Button m_button;

	void Awake() {
		m_button = GetComponent<Button>();
	}
	public void ChangeButtonSprite(string key) {
		// Each matching pair is applied in list order; a key with no match changes nothing.
		foreach (var pair in ButtonSprite) {
			if (pair.Key == key)
				m_button.image.TrySetSprite(pair.Value);
		}
	}
}
