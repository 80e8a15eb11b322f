/*
 * Holds an Id string and a GameObject; one static instance is shared.
 */
using UnityEngine;

public class UniqueIdentifier
{
    public static UniqueIdentifier identifier;
    public string Id;
    public GameObject gameObject;
}
