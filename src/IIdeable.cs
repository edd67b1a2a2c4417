/*
 * Requires implementers to expose a readable and writable integer id.
 */
using UnityEngine;

public interface IIdeable
{
    int id { get; set;}

}
