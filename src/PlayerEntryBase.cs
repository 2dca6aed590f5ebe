/*
 * Base for player rows: Fill copies a Player's name and image URL into PlayerData and shows them,
 * or hides the row for a null player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

	public class PlayerEntryBase : MonoBehaviour 
	{
		public class BasePlayerData
		{
			public string PlayerName;
			public string PlayerImageURL;
		}

		public enum ScoreTtype { None, RoundScore, GameScore }

		public Text NameFld;
		public Image PlayerImage;
		internal BasePlayerData PlayerData = new BasePlayerData();

		internal virtual void Fill(MainFlow.Player player, bool isOn, ScoreTtype scoreTtype)
		{
			if(player!=null)
			{	
				PlayerData.PlayerName = player.PlayerName;
				PlayerData.PlayerImageURL = player.ImageURL;
				gameObject.SetActive (true);
				NameFld.text = player.PlayerName;
				ImageLoaderUtil.SetImageByURL(PlayerImage, player.ImageURL);
			}
			else 
			{
				gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Sets the text and image without changing whether the row is active.
		/// </summary>
		internal void FillNameAndImageOnly(String name, String url)
		{
			PlayerData.PlayerName = name;
			PlayerData.PlayerImageURL = url;
			NameFld.text = name;
			ImageLoaderUtil.SetImageByURL (PlayerImage, url);
		}
	}
