/*
 * Swaps the sprite shown by the serialized SpriteRenderer on request.
 */
using UnityEngine;

public class CoffeeObject : MonoBehaviour {

	[SerializeField] private SpriteRenderer _spriteRenderer;

	public void SetSprite(Sprite spriteCoffee){
		_spriteRenderer.sprite = spriteCoffee;
	}
}
