/*
 * Gives a Button or Toggle a pressed look by moving its first child down while the pointer is
 * held, and plays a click sound unless muted. Awake caches the child's rest and pressed positions
 * and the Selectable. It then wires pointer down, up, enter and exit through an EventTrigger.
 * SetInteractable runs the same setup itself if no Selectable is cached yet. A press is ignored
 * when the Selectable, or a present CanvasGroup, is not interactable, and disabling the object
 * releases the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonUtil : MonoBehaviour
{
    public bool MuteClickSound;

    private bool _isPointerDown;

    private RectTransform _firstChild;
    private Vector2 _firstChildOriginalPosition;
    private Vector2 _firstChildDownPosition;

    public float MoveDownDistance = 10;

    private Selectable _button;
    /// <summary>
    /// Casts the cached Selectable, so it is only valid when the object holds a Button; Toggle
    /// below is only valid when it holds a Toggle.
    /// </summary>
    internal Button Button
    {
        get { return (Button)_button; }
    }

    internal Toggle Toggle
    {
        get { return (Toggle)_button; }
    }

    private CanvasGroup _canvasGroup;
    internal CanvasGroup CanvasGroup;

    private void Awake()
    {
        Init();
    }

    private void OnDisable()
    {
        // Releasing on disable stops the child from staying shifted down if the object is hidden
        // in the middle of a press.
        OnPointerUp();
    }

    private void Init()
    {
        // Requires a first child with a RectTransform. The pressed position is the rest position
        // lowered by MoveDownDistance, so rest (0, 5) with distance 10 gives (0, -5).
        _firstChild = transform.GetChild(0).GetComponent<RectTransform>();
        _firstChildOriginalPosition = _firstChild.anchoredPosition;
        _firstChildDownPosition = new Vector2(_firstChild.anchoredPosition.x, _firstChild.anchoredPosition.y - MoveDownDistance);

        _button = gameObject.GetComponent<Button>();
        // Falls back to a Toggle so the same script serves both kinds of selectable.
        if (_button == null)
        {
            _button = gameObject.GetComponent<Toggle>();
        }

        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        CanvasGroup = _canvasGroup;

        EventTrigger eventTrigger = gameObject.GetComponent<EventTrigger>();
        // Reuses an existing EventTrigger and appends entries to its list, leaving any triggers
        // already on it in place.
        if (eventTrigger == null)
        {
            eventTrigger = gameObject.AddComponent<EventTrigger>();
        }
        AddEventTriggerListener(eventTrigger, EventTriggerType.PointerDown, OnPointerDown);
        AddEventTriggerListener(eventTrigger, EventTriggerType.PointerUp, OnPointerUp);
        AddEventTriggerListener(eventTrigger, EventTriggerType.PointerEnter, OnPointerEnter);
        AddEventTriggerListener(eventTrigger, EventTriggerType.PointerExit, OnPointerExit);
    }

    public void OnPointerDown()
    {
        if (!_button.interactable)
            return;

        // Without a CanvasGroup only the Selectable's interactable flag gates the press; with one,
        // both flags must be interactable.
        if (_canvasGroup == null)
        {
            _isPointerDown = true;
            _firstChild.anchoredPosition = _firstChildDownPosition;
            if (!MuteClickSound)
            {
                SoundMaster.PlayClick();
            }
        }
        else if (_canvasGroup.interactable)
        {
            _isPointerDown = true;
            _firstChild.anchoredPosition = _firstChildDownPosition;
            if (!MuteClickSound)
            {
                SoundMaster.PlayClick();
            }

        }
    }

    public void OnPointerUp()
    {
        if (!_button.interactable)
            return;

        _isPointerDown = false;
        _firstChild.anchoredPosition = _firstChildOriginalPosition;
    }

    public void OnPointerEnter()
    {
        // Coming back over the control while still held runs the press again, which lowers the
        // child and replays the click unless muted.
        if (_isPointerDown)
        {
            OnPointerDown();
        }
    }

    public void OnPointerExit()
    {
        // Leaving while held restores the rest position but keeps _isPointerDown set, so
        // re-entering presses it again.
        if (_isPointerDown)
        {
            _firstChild.anchoredPosition = _firstChildOriginalPosition;
        }
    }

    private void AddEventTriggerListener(EventTrigger trigger, EventTriggerType eventType, System.Action callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback = new EventTrigger.TriggerEvent();
        // The wrapper discards the event data so that parameterless methods can act as listeners.
        entry.callback.AddListener((eventData) =>
        {
            callback();
        });
        trigger.triggers.Add(entry);
    }

    public void SetInteractable(bool value, bool changeChildPosition = true)
    {
        // A null _button means Init has not run yet, so it runs here first.
        if (_button == null)
        {
            Init();
        }
        _button.interactable = value;
        if (_canvasGroup != null)
        {
            _canvasGroup.interactable = value;
        }
        if (changeChildPosition)
        {
            // A non-interactable control is shown in the pressed-down position, and enabling it
            // returns the child to rest.
            if (value)
            {
                _firstChild.anchoredPosition = _firstChildOriginalPosition;
            }
            else
            {
                _firstChild.anchoredPosition = _firstChildDownPosition;
            }
        }
    }
}
