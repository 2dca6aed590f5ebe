/*
 * Sweeps a shine image leftward across its own rect: DoShine schedules one sweep, StartShining
 * repeats it every interval, and Update moves the image by Lerp over AnimationTime, then snaps it
 * back.
 */
using UnityEngine;

public class ShineView : MonoBehaviour 
{
	public RectTransform ShineRectTransform;

	private Vector2 _originalShineAnchoredPos;
	private Vector2 _targetShineAnchoredPos;

	private float _startTime;
	private bool _busy;

	public float AnimationTime;
	private float _interval;

	private void Start()
	{
		_originalShineAnchoredPos = ShineRectTransform.anchoredPosition;
		// The target is four widths of this rect to the left of the start.
		_targetShineAnchoredPos = new Vector2 (
											_originalShineAnchoredPos.x - this.gameObject.GetComponent<RectTransform>().rect.width*4,
											_originalShineAnchoredPos.y);
	}

	internal void StartShining(float interval, float delay = 0f)
	{
		_interval = interval;
		DoShine (delay);
	}

	internal void StopShining()
	{
		_interval = 0f;
	}

	internal void DoShine(float delay = 0f)
	{
		_startTime = Time.time + delay;
		_busy = true;
	}

	/// <summary>
	/// Moving the start time into the past ends the sweep on the next Update.
	/// </summary>
	internal void CancelShine()
	{
		_startTime = -AnimationTime;
	}

	private void Update()
	{
		if (!_busy && Time.time > _startTime && Time.time < _startTime + AnimationTime) 
		{
			_busy = true;
		}

		if (_busy) 
		{
			float dur = Time.time - _startTime;

			// While a delay is pending, dur is negative and Vector2.Lerp clamps t, so the image
			// stays at the start.
			if (dur <= AnimationTime) 
			{
				ShineRectTransform.anchoredPosition = Vector2.Lerp (_originalShineAnchoredPos, _targetShineAnchoredPos, dur / AnimationTime);
			} else 
			{
				_busy = false;
				ShineRectTransform.anchoredPosition = _originalShineAnchoredPos;
				if (_interval > 0f) 
				{
					// Example: AnimationTime 1 and interval 3 starting at 10 sweep during 10–11
					// and 13–14; the first check in Update re-arms _busy.
					_startTime += _interval;
				}
			}
		}
	}
}
