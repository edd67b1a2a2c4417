/*
 * Moves the object in a straight line at a fixed speed toward a random point and destroys it 40
 * seconds after Start. Start fixes the direction once, and FixedUpdate only applies it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Bat : MonoBehaviour
{
    public Transform bat;
    private float maxX = 7;
    private float minX = -7;
    private float maxY = -4;
    private float minY = 4;
    Vector3 movementVector = Vector3.zero;
    public float moveSpeed = 2.5f;
    float x;
    float y;
    // Start is called before the first frame update
    void Start()
    {
        x = Random.Range(minX, maxX);
        y = Random.Range(minY, maxY);
        // Both points use z = 1, so the direction stays flat. Normalizing and then scaling makes
        // the speed moveSpeed per second however far away the target point is.
        movementVector = (new Vector3(x, y, 1) - new Vector3(transform.position.x, transform.position.y, 1)).normalized * moveSpeed;
        StartCoroutine(Kill(40));
    }

    void FixedUpdate()
    {
        transform.position += movementVector * Time.deltaTime;

    }
    private IEnumerator Kill(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
