using UnityEngine;

public class spawnSprite : MonoBehaviour
{
    public GameObject[] sprites;
    private GameObject splatPrefab;


/// <summary>
/// Spawns a random splatter sprite at this object with random rotation, tinted and scaled three
/// times.
/// </summary>
public void splashPrefab(float scale,Color color) {
// Selecting a random sprite
int random=Random.Range(0,sprites.Length);
splatPrefab=sprites[random];

// Spawning the blood :
float randRot=Random.Range(-360f,360f);
GameObject splatPrefabInstance = Instantiate(splatPrefab, transform.position, Quaternion.Euler(0f, 0f, randRot));
splatPrefabInstance.GetComponent<SpriteRenderer>().color=color;
splatPrefabInstance.GetComponent<Transform>().localScale=new Vector3(scale*3f,scale*3f,scale*3f);
}

public void splashPrefab(float scale,Color color,Collider2D hitCollider) {
// Selecting a random sprite
int random=Random.Range(0,sprites.Length);
splatPrefab=sprites[random];

// Spawning the blood :
float randRot=Random.Range(-360f,360f);
// Parented to the hit collider; dividing by the parent's world scale keeps the on-screen size the
// same as the unparented version.
GameObject splatPrefabInstance = Instantiate(splatPrefab, transform.position, Quaternion.Euler(0f, 0f, randRot),hitCollider.transform);
splatPrefabInstance.GetComponent<SpriteRenderer>().color=color;
splatPrefabInstance.GetComponent<Transform>().localScale=new Vector3(scale*3f/hitCollider.transform.lossyScale.x,scale*3f/hitCollider.transform.lossyScale.y,scale*3f);
}

}
