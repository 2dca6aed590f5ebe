/*
 * Presents a toggle by swapping on and off images and shifting a RectTransform down by
 * MoveDownDistance while on. The resting position is captured lazily on the first SetToggleValue,
 * before any shift. A click sounds only on a false-to-true change, and since _lastValue starts
 * false, a first call with true clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleUtil : MonoBehaviour 
{
	public Image ToggleOnImage;
	public Image ToggleOffImage;
	public float MoveDownDistance = 10;
	private bool _lastValue;

	public RectTransform TransformToMove;
	
	private Vector2 _firstChildOriginalPosition;
	private Vector2 _firstChildDownPosition;
	
	
	private bool _inited;
	void Init()
	{
		if (_inited)
		{
			return;
		}
		_firstChildOriginalPosition = TransformToMove.anchoredPosition;
		_firstChildDownPosition =
			new Vector2(TransformToMove.anchoredPosition.x,
				TransformToMove.anchoredPosition.y - MoveDownDistance);
		_inited = true;
	}
	
	public void SetToggleValue(bool value)
	{	
		Init();
		TransformToMove.anchoredPosition = value ? _firstChildDownPosition : _firstChildOriginalPosition;
		ToggleOnImage.gameObject.SetActive(value);
		ToggleOffImage.gameObject.SetActive(!value);
	    if (_lastValue == false && value)
	    {
	        SoundMaster.PlayClick();
	    }
		_lastValue = value;
	}
	
}
