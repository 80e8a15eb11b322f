/*
 * A MonoBehaviour type with no members of its own.
 */
using UnityEngine;

public class ShopOpponentsPage : MonoBehaviour {
}
