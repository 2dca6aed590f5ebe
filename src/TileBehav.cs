/*
 * A tile's display: Set stores its score and shows the number, or for a joker hides the text and
 * shows the joker sprite instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TileBehav : MonoBehaviour 
{
	public bool IsJoker;
	public int ScoreVal;
	public Text Label;
	public Image ImageContainer;
	public Sprite JokerSprite;

	internal void Set(int val, bool isJoker)
	{
		// The value is kept even for a joker.
		ScoreVal = val;

		if (isJoker) 
		{
			Label.text = string.Empty;
			ImageContainer.gameObject.SetActive (true);
			ImageContainer.sprite = JokerSprite;
		} 
		else 
		{
			Label.text = val.ToString ();
			ImageContainer.gameObject.SetActive (false);
		}

		IsJoker = isJoker;
	}
}
