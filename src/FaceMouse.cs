/*
 * Turns the object every frame so that its up axis points at the mouse cursor, which the main
 * camera converts into world space.
 */
using UnityEngine;

public class FaceMouse : MonoBehaviour
{

    void Update()
    {
        faceMouse();
    }

    private void faceMouse()
    {
        Vector3 mousePosition = Input.mousePosition;
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        Vector2 lookAtMouse = new Vector2(mousePosition.x - transform.position.x, mousePosition.y - transform.position.y);
        transform.up = lookAtMouse;
    }
}
