/*
 * Implements an on-screen joystick. Pointer down and drag convert the pointer position within the
 * background image into a direction clamped to length 1 on the XZ plane and move the knob image to
 * match, and pointer up resets both. Horizontal and Vertical return that direction's x and z,
 * falling back to the standard input axes when a component is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Stick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Image bgImage;
    private Image stick;
    private Vector3 direction;

    private void Awake()
    {
        bgImage = GetComponent<Image>();
        // The knob must be the first child and carry an Image.
        stick = transform.GetChild(0).GetComponent<Image>();
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector2 pos;
        if(RectTransformUtility.ScreenPointToLocalPointInRectangle(bgImage.rectTransform,
            eventData.position, eventData.pressEventCamera, out pos))
        {
            // Divides the local point by the background size, so a centred pivot yields -0.5 to
            // 0.5; doubling that maps it to -1 to 1. For example, (50, 0) in a 200x200 background
            // gives an x of 0.5.
            pos.x = pos.x / bgImage.rectTransform.sizeDelta.x;
            pos.y = pos.y / bgImage.rectTransform.sizeDelta.y;

            direction = new Vector3(pos.x * 2, 0, pos.y * 2);
            // Only lengths above 1 are clamped: a corner at (1, 1) becomes about (0.707, 0.707).
            direction = direction.magnitude > 1 ? direction.normalized : direction;

            // Offsets the knob by up to half of its own size in each direction.
            stick.rectTransform.anchoredPosition =
                new Vector3(direction.x * (stick.rectTransform.sizeDelta.x / 2),
                            direction.z * (stick.rectTransform.sizeDelta.y / 2));
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // Handles the press like a drag, so a tap without movement still sets a direction.
        OnDrag(eventData);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        direction = Vector3.zero;
        stick.rectTransform.anchoredPosition = Vector3.zero;
    }

    public float Horizontal()
    {
        // A zero component, such as after pointer up, lets keyboard or controller input through.
        if (direction.x != 0)
            return direction.x;
        else
            return Input.GetAxis("Horizontal");
    }

    public float Vertical()
    {
        if (direction.z != 0)
            return direction.z;
        else
            return Input.GetAxis("Vertical");
    }


}
