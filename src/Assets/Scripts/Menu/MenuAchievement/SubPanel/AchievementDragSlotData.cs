/*
 * Holds one achievement slot: its id, category and state, an optional goto action, and progress
 * against a threshold.
 */
namespace Assets.Scripts.Menu.MenuAchievement.SubPanel
{
	
	class AchievementDragSlotData
	{
		public enum State
		{
			NotAvailable,
			Available,
			Completed
		}

		public enum GotoActionType
		{
			NONE = 0,				//none
			A1_MONTHLY_STORE ,		//monthly store. 
			A2_PVE_MAP,				//map
			A3_MAID_SOULGIVE,		//recharge soul
			A4_MAID_SOULCOMBO ,		//soul combo 
			A5_PVP_CHIP ,			//daiyly pvp
			A6_PVP_HIGHLADDER ,		//high pvp
			A7_GOCHA_ROYAL ,		//gocha royale
			A8_PVE_SOCAILBOSS ,		//socal boss
			A9_PVE_CARRIAGE ,		//carriage
			A10_PVE_TOWER ,			//tower
			A11_ALCHEMY ,			//alchemy
			A12_PVE_MAP_EVENT ,		//map event
			A13_MAID_SOULUPGRADE ,	//soul upgrade
			A14_GACHA ,				//gacha
			MAX
		}

		/// <summary>
		/// This overload leaves GotoAction at its default, NONE.
		/// </summary>
		public AchievementDragSlotData(int id, int category, State state)
		{
			ID = id;
			DataState = state;
			Category = category;
		}

		public AchievementDragSlotData(int id, int category, State state,int gotoActionType)
		{
			ID = id;
			DataState = state;
			Category = category;
			// NONE is 0, A1 to A14 are 1 to 14 and MAX is 15, so 14 maps to A14_GACHA while 15 or
			// -1 falls back to NONE.
			if (gotoActionType >= (int)GotoActionType.MAX || gotoActionType <(int)GotoActionType.NONE)
			{
				gotoActionType = (int)GotoActionType.NONE;
			}
			GotoAction = (GotoActionType)gotoActionType;
		}

		public int ID;
		public State DataState;
		public int Category;
		public GotoActionType GotoAction;

		/// <summary>
		/// Neither constructor sets CurrentProcess or Threshold, so both stay 0 until assigned.
		/// </summary>
		public int CurrentProcess;
		public int Threshold;
	}
}
