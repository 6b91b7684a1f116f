/*
 * Test entry point. It reads a BattleLog from m_srcPath, or from BattleLog.xml when that is empty,
 * optionally runs a new JFBattle from the log's m_init, and then plays the log through BattleView.
 */
using UnityEngine;

public class BattleTest : MonoBehaviour
{
	public enum E_BattleLogFormat
	{
		ProtoBuf,
		JSon,
		XML,
	}
	
	#region Inspector Settings.
	public string m_srcPath;

	public bool m_isNewBattle;
    public string m_newPath;
	#endregion

	// Use this for initialization
	void Start ()
    {
        string srcPath = string.IsNullOrEmpty(m_srcPath) ? "BattleLog.xml" : m_srcPath;
		BattleLog battleLog = BattleLog.Load(srcPath);
		if (m_isNewBattle)
		{
			// Create new one.
			var battle = new JFBattle();
			battle.Init(battleLog.m_init);
			battle.DoBattle(battleLog);

			string newPath = string.IsNullOrEmpty(m_newPath) ? "BattleLog_new.xml" : m_newPath;
		}

		// Play battle.
		BattleView.Play(battleLog, 0);
	}
}
