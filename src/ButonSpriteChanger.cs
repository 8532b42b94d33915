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
		// No break, so the last matching pair wins; no match changes nothing.
		foreach (var x in ButtonSprite) {
			if (x.Key == key)
				m_button.image.TrySetSprite(x.Value);
		}
	}
}
