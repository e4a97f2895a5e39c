/*
 * Holds a deck identifier string set on this button component.
 */
using UnityEngine;

public class deckselectionButton : MonoBehaviour {

	public string deckidentifier;

}
