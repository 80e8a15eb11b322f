/*
 * MonoBehaviour holding two public fields: a character index and an opponent name.
 */
using UnityEngine;

public class ConfigureStats : MonoBehaviour 
{
	public int currentChar;
	
	public string currentOpponent;
}
