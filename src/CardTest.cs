/*
 * Flips the assigned card face down on start, then shows a button that flips it to the opposite
 * side each time it is pressed.
 */
using UnityEngine;
using Engine;

public class CardTest : MonoBehaviour {
	public PlayingCard Card;
	
	void Start () {
		Card.FlipTo(false, () =>
		{
			// empty
		}, true, 0.5f);
	}
	
	void OnGUI()
	{
		// Both width and height come from screen height, so the button stays square at a tenth of
		// that height.
		if (GUILayout.Button("Flip", GUILayout.Height(Screen.height / 10), GUILayout.Width(Screen.height / 10)))
		{
			if (Card.FaceUp)
			{
				Card.FlipTo(false, () =>
				{
					// empty
				}, false, 5f );
			}
			else
			{
				Card.FlipTo(true, () =>
				{
					// empty
				}, false, 5f );
			}
		}
	}
}
