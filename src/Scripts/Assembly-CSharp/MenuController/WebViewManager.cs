/*
 * Singleton wrapper around the native web view in WebMediator. ActivateWebView loads a URL and
 * fits the view to a fixed NGUI rectangle converted through MenuManager; DeactivateWebView hides
 * the view and loads about:blank. While the view is visible, each Update drains every pending
 * message from the page and turns it into a menu action. A /path_fun message with a fun_name
 * argument closes the announcement menu and may open a store page, the gacha, the world map or the
 * bank UI; /path_close unloads the announcement menu.
 */
using UnityEngine;

public class WebViewManager : MonoSingleton<WebViewManager>
{

		/// <summary>
		/// The rectangle's corners in NGUI coordinates are (-475, 258) and (475, -310). They are
		/// public static so other code can change them before activation.
		/// </summary>
		public static float mgleft = -475f;
		public static float mgtop = 258f;
		public static float mgright = 475f;
		public static float mgbottom = -310f;

		public void InstallWebView ()
		{
				WebMediator.Install ();
		}

		public void ActivateWebView (string url)
		{
				WebMediator.LoadUrl (url);
				Vector3 vec1 = MenuManager.ins.TransformFromNGUIToGUI (new Vector3 (mgleft, mgtop));
				Vector3 vec2 = MenuManager.ins.TransformFromNGUIToGUI (new Vector3 (mgright, mgbottom));
				Debug.Log ("vec1 = " + vec1 + ", vec2 = " + vec2);
				// Margins are insets from the screen edges: left and top come from the first
				// corner, and right and bottom are the screen size minus the second corner; e.g. a
				// width of 1024 and vec2.x of 900 give a right margin of 124.
				WebMediator.SetMargin ((int)vec1.x, (int)vec1.y, (int)(Screen.width - vec2.x), (int)(Screen.height - vec2.y));
				WebMediator.Show ();
		}

		public void DeactivateWebView ()
		{
				WebMediator.Hide ();
				WebMediator.LoadUrl ("about:blank");
		}

		public bool IsVisibilityWebView ()
		{
				return WebMediator.IsVisible ();
		}

		void Update ()
		{
				if (IsVisibilityWebView ()) {
						ProcessMessages ();
				}
		}

		void ProcessMessages ()
		{
				// Loops until PollMessage returns null, so every queued message is handled within
				// one frame.
				while (true) {
						WebMediator.WebMediatorMessage message = WebMediator.PollMessage ();
						if (null == message) {
								break;
						}

						// str only labels the action for the log line at the end; an unknown name
						// leaves it empty.
						string str = string.Empty;
						if (message.m_path.Equals ("/path_fun")) {
								if (message.m_args.ContainsKey ("fun_name")) {
										object fun_name = message.m_args ["fun_name"];
										// fun_name is typed object, so Equals matches by string
										// value only when the argument is a string.
										if (fun_name.Equals ("store_item")) {
												str = "store_item";
												Singleton<MenuAnnounce>.ins.Hide ();
												Singleton<MenuStore>.ins.Show (MenuStore.StorePage.BuyItem, null);
										} else if (fun_name.Equals ("store_gold")) {
												str = "store_gold";
												Singleton<MenuAnnounce>.ins.Hide ();
												Singleton<MenuStore>.ins.Show (MenuStore.StorePage.ExchangeGold, null);
										} else if (fun_name.Equals ("gacha")) {
												str = "gacha";	
												Singleton<MenuAnnounce>.ins.Hide ();
												Singleton<MenuGacha>.ins.Show (null);
										} else if (fun_name.Equals ("pvp")) {
												// pvp, alchemy, strength, breakthrough,
												// upgrade_star_level and the two ranking actions
												// only hide the announcement menu and open nothing
												// else.
												str = "pvp";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("adventure")) {
												str = "adventure";
												Singleton<MenuAnnounce>.ins.Hide ();
												Singleton<MenuWorldMap>.ins.Show (null);
										} else if (fun_name.Equals ("alchemy")) {
												str = "alchemy";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("strength")) {
												str = "strength";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("breakthrough")) {
												str = "breakthrough";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("upgrade_star_level")) {
												str = "upgrade_star_level";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("ranking_maid_score")) {
												str = "ranking_maid_score";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("ranking_ladder_score")) {
												str = "ranking_ladder_score";
												Singleton<MenuAnnounce>.ins.Hide ();
										} else if (fun_name.Equals ("store_vip")) {
												str = "store_vip";
												Singleton<MenuAnnounce>.ins.Hide ();
												Singleton<MenuStore>.ins.Show (MenuStore.StorePage.BuyVIP, null);
										} else if (fun_name.Equals ("recharge")) {
												str = "recharge";
												Singleton<MenuAnnounce>.ins.Hide ();
												// recharge opens the bank UI only when the MOBAGE
												// flag is set.
												if (Singleton<GameDefine>.ins.MOBAGE) {
														MobageClient.Instance.showBankUI ();
												}
										}
								}
						} else if (message.m_path.Equals ("/path_close")) {
								str = "close";
								// Closing unloads the announcement menu instead of just hiding it.
								Singleton<MenuAnnounce>.ins.Unload ();
						}
						Debug.Log ("str = " + str);
				}
		}
}
