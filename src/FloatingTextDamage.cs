using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows damage or gain where it was spawned. The spawner sets damage and colorText straight after
/// Instantiate; the text then rises and removes itself after lifeTime seconds.
/// </summary>
public class FloatingTextDamage : MonoBehaviour
{
    public string damage;
    public Color colorText;
    public float riseSpeed = 1f;
    public float lifeTime = 1f;

    void Start()
    {
        TextMeshPro text = GetComponent<TextMeshPro>();
        text.SetText(damage);
        text.color = colorText;
        StartCoroutine(Kill(lifeTime));
    }

    void Update()
    {
        transform.position += Vector3.up * riseSpeed * Time.deltaTime;
    }

    private IEnumerator Kill(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
