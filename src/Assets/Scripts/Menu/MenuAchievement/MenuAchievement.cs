/*
 * Holds the achievement server response and opens, closes and reloads the achievement menu. Each
 * member of JsonResponseOfAchievement is marked so that a missing JSON member does not throw, so
 * absent counters stay at 0. MenuAchievement.Show stores the close callback, shows the base menu,
 * then hands control to the UIAchievementController it finds. Close runs that callback and unloads
 * the menu, and Reload forwards to the controller.
 */
using Assets.Scripts.Menu.MenuAchievement;
using Assets.Scripts.Menu.MenuAchievement.SubPanel;
using CodeTitans.JSon;
using UnityEngine;

namespace Assets.Scripts.Menu.MenuAchievement
{
	#region json classes.

	[JSonSerializable]
	public class JsonResponseOfAchievement
	{
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyAlchemyTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyAnyGachaTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyCarriageTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyFinishActivityStage = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyFinishStage = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyGachaTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyPVPChipTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyPVPLadderTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailySocBossTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailySoulUpgradeTimes = 0;
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public int dailyTowerLevel = 0;
		/// <summary>
		/// Unlike the int counters, flags has no initializer, so it stays null when the member is
		/// absent.
		/// </summary>
		[JSonMemberAttribute(SuppressThrowWhenMissing = true)]
		public string flags;
	}

	#endregion
	public class MenuAchievement : MenuBase<MenuAchievement>
	{
		/// <summary>
		/// Replaced on every Show and invoked by Close before the menu unloads.
		/// </summary>
		System.Action _onCloseAction;

		internal UIAchievementController MenuCtrl { get; private set; }

		public void Show(System.Action onClose = null)
		{
			_onCloseAction = onClose;

			base.Show(true);
			// Controller is read after base.Show(true); if it is some other type, MenuCtrl stays
			// null, the controller's Show is skipped and Reload does nothing.
			this.MenuCtrl = Controller as UIAchievementController;
			if (MenuCtrl == null) return;
			MenuCtrl.Show();
		}

		public void Close()
		{
			if (_onCloseAction != null)
			{
				_onCloseAction();
			}
			// The callback runs while the menu is still loaded, because Unload comes after it.
			this.Unload();
		}

		public void Reload()
		{
			if (MenuCtrl == null) return;
			MenuCtrl.ReloadCurrentAchievement();
		}
	}
}
