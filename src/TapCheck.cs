/*
 * Forwards pointer press and release on this UI object to the two UnityEvents set in the
 * Inspector, without passing on the event data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TapCheck : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private UnityEvent pointerDown = new UnityEvent();
    [SerializeField]
    private UnityEvent pointerUp = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerUp.Invoke();
    }
}
