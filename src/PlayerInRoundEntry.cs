/*
 * One player's score cell in a round row; winners get a larger font, 62 against 42, and a visible
 * indicator.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerInRoundEntry : MonoBehaviour 
{
	public Text ScoreFld;
	public Image WinnerIndicator;

	internal void Fill(int score, bool isWinner)
	{
		ScoreFld.text = score.ToString ();
		ScoreFld.fontSize = isWinner ? 62 : 42;
		WinnerIndicator.gameObject.SetActive (isWinner);
	}

	internal void Empty()
	{
		ScoreFld.text = string.Empty;
		WinnerIndicator.gameObject.SetActive (false);
	}
}
