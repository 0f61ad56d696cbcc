/*
 * Serializable pair of a prefab and a count, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ObjectEntry
{
    public GameObject prefab;
    public int count;
}
