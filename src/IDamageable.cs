/*
 * Lets any object accept damage as an integer amount plus an id.
 */
using UnityEngine;

public interface IDamageable
{
    void takeDamage(int damage, int id);
}
