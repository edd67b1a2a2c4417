/*
 * Fills an energy counter at multi units per second up to maxMana and shows it rounded in a label.
 * getCount returns the unrounded value.
 */
using UnityEngine;
using TMPro;
public class Mana : MonoBehaviour
{
    public TextMeshProUGUI mana;
    public float count;
    public float maxMana;
    public float multi;

    int countInt;


    void Update()
    {
        count += Time.deltaTime * multi;
        countInt = Mathf.RoundToInt(count);

        if (count >= maxMana)
        {
            count = maxMana;
        }


        mana.SetText("Energy : " + countInt);
    }

    public float getCount()
    {
        return this.count;
    }
}
