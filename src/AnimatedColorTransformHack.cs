/*
 * Lets animation drive a UIWidget's color through a child transform. The color's red, green and
 * blue are stored as the child's local position times 255, and its alpha as the local x scale
 * times 255. Each LateUpdate, any change to that transform is divided by 255 back into color, and
 * the color is pushed to the widget every frame.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class AnimatedColorTransformHack : MonoBehaviour
{

	private UIWidget mWidget; 

	public Color color = Color.white;
	
	private Vector3 _lastLocalPosition;
	private Vector3 _lastLocalScale;
	
	[SerializeField] private Transform _colorTransform;
	
	private void Awake()
	{
		mWidget = GetComponent<UIWidget>();
	}
	
	private void LateUpdate()
	{
		if(_colorTransform == null)
		{
			// The child is created on demand, in edit mode too, so an animation can key it. For
			// example, white gives position (255,255,255) and scale (255,1,1).
			_colorTransform = new GameObject().transform;
			_colorTransform.parent = transform;
			_colorTransform.name = "ColorTransform";
			
			_colorTransform.localPosition = new Vector3(color.r * 255, color.g * 255, color.b * 255);
			_colorTransform.localScale = new Vector3(color.a * 255, 1f, 1f);
			
			
			_lastLocalPosition = _colorTransform.localPosition;
			_lastLocalScale = _colorTransform.localScale;
		}

		// Only a moved or rescaled child overwrites color, so edits to the public color field stay
		// until the child changes.
		if(_lastLocalPosition != _colorTransform.localPosition || _lastLocalScale != _colorTransform.localScale)
		{
			
			color.r = _colorTransform.localPosition.x / 255;
			color.g = _colorTransform.localPosition.y / 255;
			color.b = _colorTransform.localPosition.z / 255;
			color.a = _colorTransform.localScale.x / 255;
			
			_lastLocalPosition = _colorTransform.localPosition;
			_lastLocalScale = _colorTransform.localScale;
		}
		
		if(mWidget == null) mWidget = GetComponent<UIWidget>();
		mWidget.color = color;
	}
}
