using UnityEngine;

/// <summary>
/// A number label; the host draws Text like a SpriteText.
/// </summary>
public class CCNumericSprite : MonoBehaviour
{
	public string Text { get; set; } = string.Empty;
}
