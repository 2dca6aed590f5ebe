/*
 * Main menu screen: MainFlow calls Init and PlayMenuAnimation at startup, and the other methods
 * are button handlers that toggle the about and more-games popups or open store pages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour 
{
	private const string IOS_APP_STORE_FREEMIUM_URL = "itms://itunes.apple.com/us/app/tile-timer/id0000000001";
	private const string ANDROID_GOOGLE_PLAY_FREEMIUM_URL = "market://details?id=com.example.tiletimerfree";
	private const string ANDROID_PREMIUM_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.tiletimer";
	private const string IOS_PREMIUM_STORE_URL = "itms://itunes.apple.com/us/app/tile-timer/id0000000002";
	private const string ANDROID_JUNIOR_STORE_URL = "https://play.google.com/store/apps/details?id=com.example.tiletimerjunior";
	private const string IOS_JUNIOR_STORE_URL = "itms://itunes.apple.com/us/app/tile-timer-jr/id0000000003";


	public MainFlow MainFlowRef;
	public GameObject AboutPopup;
	public GameObject MoreGamesPopup;
	public Text VersionText;
	public GameObject PremiumAppButtonContainer;

	/// <summary>
	/// Shows the premium-app button container unconditionally.
	/// </summary>
	internal void Init()
	{
		PremiumAppButtonContainer.SetActive (true);
	}

	public void OpenMoreGamesPopup()
	{
		MoreGamesPopup.SetActive (true);
	}

	public void CloseMoreGamesPopup()
	{
		MoreGamesPopup.SetActive (false);
	}

	/// <summary>
	/// Plays the menu-loaded sound through the static SoundMaster, which MainFlow.Start initialises
	/// before calling this.
	/// </summary>
	public void PlayMenuAnimation()
	{
		SoundMaster.PlaySound(SoundMaster.SoundName.MenuLoaded);
	}

	/// <summary>
	/// The version text is refreshed from Application.version each time the popup opens.
	/// </summary>
	public void OpenAboutPopup()
	{
		VersionText.text = "Version: " + Application.version;
		AboutPopup.SetActive (true);
	}

	public void CloseAboutPopup()
	{
		AboutPopup.SetActive (false);
	}

	/// <summary>
	/// Each store button opens its page through Application.OpenURL and then closes the more-games
	/// popup.
	/// </summary>
	public void FreemiumButtonClicked()
	{
		Application.OpenURL(ANDROID_GOOGLE_PLAY_FREEMIUM_URL);

		CloseMoreGamesPopup();
	}

	public void PremiumButtonClicked()
	{
		Application.OpenURL(ANDROID_PREMIUM_STORE_URL);
		CloseMoreGamesPopup();
	}

	public void JuniorButtonClicked()
	{
		Application.OpenURL(ANDROID_JUNIOR_STORE_URL);
		CloseMoreGamesPopup();
	}
}
