using UnityEngine;

/// <summary>
/// The game's own sun: its rotation, strength and colour lookup texture, which render settings
/// read and write when it is connected to them.
/// </summary>
public class DirectionalLight : MonoBehaviour
{
	public float intensity = 1f;
	public Texture2D lutTexture;
}
