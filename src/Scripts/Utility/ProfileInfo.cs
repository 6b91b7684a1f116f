/*
 * Holds a player's serialized profile and derives the values shown from it. Stamina-style pools
 * (AP, BP, SP and sweep points) are stored as the amount at the last spend plus the time of that
 * spend. Current amounts, caps and recovery times are computed on each read from StaticConfigure
 * settings. Times are serialized as integers through properties that convert to and from the
 * DateTime fields, and guideFlag packs two tutorial fields into one int. VIP and alchemy levels
 * come from configuration tables, and a collection bitmap records which maid forms have been
 * obtained, two bits per entry.
 */
using System;

using CodeTitans.JSon;
using ProtoBuf;
using UnityEngine;

[JSonSerializable]
[ProtoContract]
public class ProfileInfo
{
	[ProtoMember(1)]
	[JSonMember]
	public string name;
	[JSonMember]
	[ProtoMember(2)]
	public int lv;
	/// <summary>
	/// Amount at the last spend, not the live value; CurAP adds recovery since then.
	/// </summary>
	[JSonMember]
	[ProtoMember(3)]
	public int AP = 0;
	[JSonMember]
	[ProtoMember(4)]
	public int BP = 0;
	[ProtoMember(5)]
	[JSonMember]
	public int CP = 0;
	[JSonMember]
	[ProtoMember(6)]
	public int FP = 0;
	[JSonMember]
	[ProtoMember(7)]
	public int exp = 0;
	[ProtoMember(8)]
	[JSonMember]
	public int Aexp = 0;
	[JSonMember]
	[ProtoMember(9)]
	public int money = 0;
	[JSonMember]
	[ProtoMember(10)]
	public int gold = 0;
	[ProtoMember(11)]
	[JSonMember]
	public int gachaticket = 0;
	[ProtoMember(12)]
	[JSonMember]
	public long[] formation = new long[12];
	[ProtoMember(13)]
	[JSonMember]
	public int[] itemformation = null;
	[JSonMember]
	[ProtoMember(14)]
	public long[] alchemyformation = null;
	[ProtoMember(15)]
	[JSonMember]
	public long captain = 0;
	[JSonMember]
	[ProtoMember(16)]
	public int missionId = 0;
	[JSonMember]
	[ProtoMember(17)]
	public int missionState = 0;
	/// <summary>
	/// Serialized as an integer time that ServerTime converts to and from dtUseAPTime. useBPTime,
	/// lastSCTime, lastSweepTime and useSPTime follow the same pattern.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(18)]
	public int useAPTime {
		get {
			return ServerTime.DateTime2CPPTime(dtUseAPTime);
		}
		set {
			dtUseAPTime = ServerTime.CPPTime2DateTime(value);
		}
	}
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(19)]
	public int useBPTime {
		get {
			return ServerTime.DateTime2CPPTime(dtUseBPTime);
		}
		set {
			dtUseBPTime = ServerTime.CPPTime2DateTime(value);
		}
	}
	[JSonMember]
	[ProtoMember(20)]
	public int career = 0;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(21)]
	public int notify = 0;
	[JSonMember]
	[ProtoMember(23)]
	public int pkWin = 0;
	[JSonMember]
	[ProtoMember(24)]
	public int pkLose = 0;
	[JSonMember]
	[ProtoMember(22)]
	public int lastSCTime {
		get {
			return ServerTime.DateTime2CPPTime(dtLastSCTime);
		}
		set {
			dtLastSCTime = ServerTime.CPPTime2DateTime(value);
		}
	}
	[ProtoMember(25)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int dailyFlag = 0;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(26)]
	public int alchemyAssistCount = 0;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(27)]
	public int sayHelloCount = 0;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(29)]
	public int missionChapter = 0;
	[ProtoMember(30)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int guideFlag {
		get {
			// tutorialFlag sits in the high 16 bits and tutorialIndex in the low 16. Flag 2 and
			// index 5 give 131077, and setting 131077 restores flag 2 and index 5.
			return (tutorialFlag << 16) + (tutorialIndex & 0xffff);
		}
		set {
			tutorialIndex = value & 0xffff;
			tutorialFlag = value >> 16;
		}
	}
	[ProtoMember(31)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int lastMysteryGachaTime = 0;
	[ProtoMember(32)]
	[JSonMember(SuppressThrowWhenMissing = true)]
  	public uint[] collection = null;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(34)]
	public int sweepPoint = 0;
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(35)]
	public int lastSweepTime {
		get {
			return ServerTime.DateTime2CPPTime(dtUseSweepPointTime);
		}
		set {
			dtUseSweepPointTime = ServerTime.CPPTime2DateTime(value);
		}
	}
	[JSonMember(SuppressThrowWhenMissing = true)]
	[ProtoMember(36)]
	public int additiveMaidSlot = 0;
	public int MaxMaidCount
	{
		get {
			// A negative additiveMaidSlot counts as zero.
			return StaticConfigure.ins.playerAttr.maxMaidCount + (additiveMaidSlot > 0? additiveMaidSlot : 0);
		}
	}
	[ProtoMember(37)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int monthly = 0;
	[ProtoMember(38)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int vip = 0;
	public int vipLv
	{
		get {
			return (vip > MaxVIPLevel)?(MaxVIPLevel):(vip);
		}
	}
	public int VipLVExp
	{
		get {
			// Reads the entry at index vip, clamped to MaxVIPLevel - 1, so vip 0 reads the first
			// entry.
			int key = vip;
			if(key >= MaxVIPLevel)
			{
				key = MaxVIPLevel - 1;
			}
			return StaticConfigure.ins.vipConfigures[key].Recharge;
		}
	}
	[ProtoMember(39)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int goldrealin = 0;
	[ProtoMember(40)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public long tower_captain;
	[ProtoMember(41)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public long[] tower_formation = new long[12];
	[ProtoMember(42)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int SP;
	[ProtoMember(43)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int useSPTime {
		get {
			return ServerTime.DateTime2CPPTime(dtUseSPTime);
		}
		set {
			dtUseSPTime = ServerTime.CPPTime2DateTime(value);
		}
	}
	[ProtoMember(44)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int soulCrystal;
	[ProtoMember(45)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int achievementFlag0;
	[ProtoMember(46)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int achievementFlag1;
	[ProtoMember(47)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int monthlyShineFlag;
	[ProtoMember(48)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int socBossFRTimes;
	public int vipExp
	{
		get {
			return goldrealin;
		}
	}
	public bool IsMonthlyPlayer
	{
		get{
			// monthly holds the subscription end as an integer time. The player counts as monthly
			// while that moment is still ahead, and MonthlyCountdown turns negative once it has
			// passed.
			return ServerTime.CPPTime2DateTime(monthly) > ServerTime.Now;
		}
	}
	public TimeSpan MonthlyCountdown
	{
		get{
			return (ServerTime.CPPTime2DateTime(monthly) - ServerTime.Now);
		}
	}
	public int tutorialIndex = 0;
	public int tutorialFlag = 0;
	public DateTime dtUseAPTime = new DateTime();
	public DateTime dtUseBPTime = new DateTime();
	public DateTime dtLastSCTime = new DateTime();
	public DateTime dtUseSweepPointTime = new DateTime();
	public DateTime dtUseSPTime = new DateTime();

	public int GetAexp()
	{
		// Caps Aexp at the NextExp of the last alchemyExp entry.
		var maxAexp = StaticConfigure.ins.alchemyExp[StaticConfigure.ins.alchemyExp.Length - 1].NextExp;
		return Aexp > maxAexp ? maxAexp : Aexp;
	}

	/// <summary>
	/// AP、BP、SweepPoint等恢复若干AP后的剩余恢复时间只和恢复时的体力值有关。
	/// </summary>
	/// <param name="curAP">curAP</param>
	/// <param name="maxAP">maxAP</param>
	/// <param name="useAPTime">useAPTime</param>
	/// <param name="recoverAPTime">recoverAPTime</param>
	/// <returns></returns>
	private static int GetCurAP(int curAP, int maxAP, DateTime useAPTime, int recoverAPTime) {
		// Adds one point for each full recoverAPTime seconds since the last spend, capped at
		// maxAP, and a spend time in the future counts as no elapsed time. With 3 stored, max 10,
		// 60-second recovery and 250 seconds elapsed, the result is 3 + 4 = 7.
		if (curAP >= maxAP)
			return maxAP;
		var now = ServerTime.Now;
		var lastSecs = (now - useAPTime).TotalSeconds;
		if (lastSecs < 0)
			lastSecs = 0;
		curAP += (int)(lastSecs / recoverAPTime);
		return (curAP > maxAP) ? maxAP : curAP;
	}
	public int CurAP {
		get {
			return GetCurAP(AP, MaxAP, dtUseAPTime, StaticConfigure.ins.playerAttr.APRecovery);
		}
	}
	public int CurBP {
		get {
			return GetCurAP(BP, MaxBP, dtUseBPTime, StaticConfigure.ins.playerAttr.BPRecovery);
		}
	}
	public int CurSP {
		get {
			return GetCurAP(SP, MaxSP, dtUseSPTime, StaticConfigure.ins.playerAttr.aSPRecovery);
		}
	}
	public int CurSweepPoint {
		get {
			// Outside "CN", sweep points recover like AP. In "CN" they return to the maximum once
			// a full day has passed since dtUseSweepPointTime and otherwise stay at the stored
			// value.
			if(StaticConfigure.APP_REAGION != "CN")
				return GetCurAP(sweepPoint, MaxSweepPoint, dtUseSweepPointTime, StaticConfigure.ins.playerAttr.SweepPointRecovery);
			
			else
				return ServerTime.Now < dtUseSweepPointTime.AddDays(1.0) ? sweepPoint : MaxSweepPoint;
		}
	}
	public int MaxAP {
		get {
			// Outside "CN", the cap is playerAttr.maxAP plus the current VIP entry's AdditiveAP.
			// In "CN", playerAPs is scanned from the last entry back, and the first entry whose
			// VIP or player-level unlock is met supplies apPlus. If no entry is met, nothing is
			// added.
			if (StaticConfigure.APP_REAGION != "CN")
			{
				VIPConfigure curConf = GetVIPConfigure();
				int addtion = StaticConfigure.ins.playerAttr.maxAP;
				return curConf == null ? addtion : addtion + curConf.AdditiveAP;
			}
			else
			{
				var plusAP = 0;
				for (var i = StaticConfigure.ins.playerAPs.Length - 1; i >=0 ; i--)
				{
					var playerAP = StaticConfigure.ins.playerAPs[i];
					if (vipLv >= playerAP.unlockVIPLv || lv >= playerAP.unlockLv)
					{
						plusAP = playerAP.apPlus;
						break;
					}
				}
				return StaticConfigure.ins.playerAttr.maxAP + plusAP;
			}
		}
	}
	public int MaxBP {
		get {
			return StaticConfigure.ins.playerAttr.maxBP;
		}
	}
	public int MaxSweepPoint {
		get {
			// VIP level n adds vipConfigures[n - 1].SweepTime to the base cap, and VIP 0 gets the
			// base cap only.
			return vipLv > 0 ?
				StaticConfigure.ins.vipConfigures[vipLv - 1].SweepTime + StaticConfigure.ins.playerAttr.maxSweepPoint
				: StaticConfigure.ins.playerAttr.maxSweepPoint;
		}
	}
	public int MaxSP {
		get {
			return StaticConfigure.ins.playerAttr.maxASP;
		}
	}
	/// <summary>
	/// 判断AP是否达到上限。
	/// </summary>
	/// <param name="nextRecoverTime">如果没有达到上限，这个参数返回下一次恢复AP的时间。</param>
	/// <param name="fullRecoverTime">如果没有达到上限，这个参数返回全部恢复AP需要的时间点。</param>
	/// <returns></returns>
	public bool IsAPFull(ref DateTime nextRecoverTime, ref DateTime fullRecoverTime) {
		// Full means GetNextAPRecoverTime reports nothing pending. The ref times are written only
		// when the pool is not full, so otherwise callers keep their old values.
		return GetNextAPRecoverTime(AP, MaxAP, dtUseAPTime
			, StaticConfigure.ins.playerAttr.APRecovery, ref nextRecoverTime
			, ref fullRecoverTime) == false;
	}
	public bool IsBPFull(ref DateTime nextRecoverTime, ref DateTime fullRecoverTime)
	{
		return GetNextAPRecoverTime(BP, MaxBP, dtUseBPTime
			, StaticConfigure.ins.playerAttr.BPRecovery, ref nextRecoverTime
			, ref fullRecoverTime) == false;
	}
	public bool IsSPFull(ref DateTime nextRecoverTime, ref DateTime fullRecoverTime)
	{
		return GetNextAPRecoverTime(SP, MaxSP, dtUseSPTime
			, StaticConfigure.ins.playerAttr.aSPRecovery, ref nextRecoverTime
			, ref fullRecoverTime) == false;
	}
	public bool IsSweepPointFull(ref DateTime nextRecoverTime, ref DateTime fullRecoverTime)
	{
		if (StaticConfigure.APP_REAGION != "CN")
			return GetNextAPRecoverTime(sweepPoint, MaxSweepPoint, dtUseSweepPointTime
			                           , StaticConfigure.ins.playerAttr.SweepPointRecovery, ref nextRecoverTime
			                           , ref fullRecoverTime) == false;
		else
		{
			// In "CN", recovery happens all at once, so when the pool is not full the next and
			// full recovery times are both one day after dtUseSweepPointTime.
			if (CurSweepPoint == MaxSweepPoint)
			{
				return true;
			}
			else
			{
				nextRecoverTime = dtUseSweepPointTime.AddDays(1.0f);
				fullRecoverTime = nextRecoverTime;
				return false;
			}
		}
	}
	/// <summary>
	/// 试图使用AP，可能失败。
	/// </summary>
	/// <param name="consume">消耗的AP数量。</param>
	/// <returns>False表示AP不足不可使用。</returns>
	public bool UseAP(int consume) {
		return TryUseAP(ref AP, MaxAP, ref dtUseAPTime
			, StaticConfigure.ins.playerAttr.APRecovery, consume);
	}
	public bool UseBP(int consume)
	{
		return TryUseAP(ref BP, MaxBP, ref dtUseBPTime
			, StaticConfigure.ins.playerAttr.BPRecovery, consume);
	}
	public bool UseSP(int consume)
	{
		return TryUseAP(ref SP, MaxSP, ref dtUseSPTime
			, StaticConfigure.ins.playerAttr.aSPRecovery, consume);
	}
	public bool UseSweepPoint(int consume)
	{
		if (StaticConfigure.APP_REAGION == "CN")
		{
			// In "CN", the daily clock restarts only on a spend from a full pool, so later spends
			// that day keep the reset time set by the first.
			var cur = CurSweepPoint;
			if (cur < consume)
				return false;
			if (cur == MaxSweepPoint)
				dtUseSweepPointTime = ServerTime.Now;
			sweepPoint = cur - consume;
			return true;
		}
		return TryUseAP(ref sweepPoint, MaxSweepPoint, ref dtUseSweepPointTime
			, StaticConfigure.ins.playerAttr.SweepPointRecovery, consume);

	}
	/// <summary>
	/// 试图消耗AP/BP，不足时返回false。
	/// </summary>
	private static bool TryUseAP(ref int curAP, int maxAP, ref DateTime useAPTime, int recoverAPTime, int consume) {
		// Folds recovered points into the stored amount before subtracting. From a full pool the
		// clock restarts at now. Otherwise it moves to now minus the leftover partial seconds, so
		// progress toward the next point is kept. With 3 stored, 60-second recovery and 250
		// seconds elapsed the pool is 7; spending 2 leaves 5 with useAPTime 10 seconds ago, so the
		// next point arrives in 50 seconds.
		var pAP = GetCurAP(curAP, maxAP, useAPTime, recoverAPTime);
		// 现有AP查出来都不够用。
		if (pAP < consume)
			return false;
		// 先矫正当前的AP到consume之后的值。
		if (pAP == maxAP)
			useAPTime = ServerTime.Now;
		else {
			// 否则计算时间差。
			var now = ServerTime.Now;
			var result = (now - useAPTime).TotalSeconds;
			var plusSecond = result % recoverAPTime;
			useAPTime = now.AddSeconds(-plusSecond);
		}
		curAP = pAP - consume;
		return true;
	}
	/// <summary>
	/// 查询AP/BP距离下一次恢复的时间。参数AP和之前看到的可能不一样。返回true表示尚未满。
	/// </summary>
	private static bool GetNextAPRecoverTime(int curAP, int maxAP, DateTime useAPTime
		, int recoverAPTime, ref DateTime nextRecoverTime, ref DateTime fullRecoverTime) {
		// 已经满了。
		if (curAP >= maxAP)
			return false;
		// 计算已经流逝的时间。
		var now = ServerTime.Now;
		var result = (now - useAPTime).TotalSeconds;
		// 加上之前恢复的，看看是否满了。
		curAP = curAP + (int)(result / recoverAPTime);
		if (curAP >= maxAP)
			return false;
		// 下一次恢复的时间点。
		nextRecoverTime = now.AddSeconds(recoverAPTime - result % recoverAPTime);
		// 恢复完的时间点，恢复时间*(最大AP-当前AP-1)
		fullRecoverTime = nextRecoverTime.AddSeconds(recoverAPTime * (maxAP - curAP - 1));
		return true;
	}

	public int MaxVIPLevel
	{
		get {
			// Id of the last vipConfigures entry, used as the VIP cap.
			return StaticConfigure.ins.vipConfigures[StaticConfigure.ins.vipConfigures.Length - 1].Id;
		}
	}
	public VIPConfigure GetVIPConfigure()
	{
		// VIP 0 has no entry and gives null; higher levels are matched by Id.
		if (vipLv < 1)
			return null;
		var vipCopy = (vipLv > MaxVIPLevel) ? (MaxVIPLevel) : (vipLv);
		return StaticConfigure.ins.vipConfigures.Find (x=>x.Id == vipCopy);
	}

	public int GetPotIndexByMaidID(long maidID) {
        // alchemyformation is read in groups of four, one group per pot, so index 9 maps to pot 2;
        // a maid not found gives -1.
        int idx = alchemyformation.IndexOf<long>(maidID);

        // Player does not own this maid.
        if (idx == -1) return -1;

        return idx / 4;
    }

	/// <summary>
	/// 返回下一级炼金术等级经验信息
	/// </summary>
	/// <returns></returns>
	public int NextAlchemyLevelExp()
	{
		// Below the top level this is the NextExp of the next level's entry. At
		// Global.ALCHEMY_LEVEL_MAX it is the current level's own NextExp, and level 0 gives 0.
		int nextAlchemyExp = 0;
		int curLevel = AlchemyLevel ();
		if(curLevel >= 1 && curLevel < Global.ALCHEMY_LEVEL_MAX)
			nextAlchemyExp =  StaticConfigure.ins.alchemyExp.Find(delegate(AlchemyLevelNeedExp x) { return x.Level == (AlchemyLevel() + 1); }).NextExp;
		else if(curLevel == Global.ALCHEMY_LEVEL_MAX)
			nextAlchemyExp = StaticConfigure.ins.alchemyExp.Find(delegate(AlchemyLevelNeedExp x) { return x.Level == (AlchemyLevel()); }).NextExp;

		return nextAlchemyExp;
	}

    public int AlchemyLevel()
    {
        // Walks consecutive entry pairs of the DataCenter table and returns the level of the
        // highest threshold not above the capped exp. With thresholds 0, 100, 300 for levels 1, 2,
        // 3, exp 150 gives 2 and exp 300 gives 3. Exp below the first threshold leaves 0.
        int level = 0;
		AlchemyLevelNeedExp[] confs = SingletonProvider<DataCenter>.Instance.AlchemyLevelNeedExp;
		AlchemyLevelNeedExp curAEXP, nextAEXP;
		for (int i = 0; i < confs.Length - 1; i++)
		{
			curAEXP = confs[i];
			nextAEXP = confs[i+1];
			if (GetAexp() == curAEXP.NextExp)
			{
				level = curAEXP.Level;
				break;
			}
			else if (GetAexp() > curAEXP.NextExp && GetAexp() < nextAEXP.NextExp)
			{
				level = curAEXP.Level;
				break;
			}
			else if (GetAexp() == nextAEXP.NextExp)
			{
				level = nextAEXP.Level;
				break;
			}
		}
        return level;
    }

	private void EnsureCollectionLength(int arrayIndex)
	{
		// Grows collection to at least arrayIndex + 1 elements, copying existing values and
		// leaving new ones zero; it never shrinks.
		if (collection == null)
		{
			collection = new uint[arrayIndex + 1];
		}
		else if (arrayIndex >= collection.Length)
		{
			uint[] newlySized = new uint[arrayIndex + 1];
			for (int i = 0; i < collection.Length; i++)
				newlySized[i] = collection[i];
			collection = newlySized;
		}
	}
	
	public void SetCollection(MaidConfigure maidConf, int form)
	{
		if (maidConf == null || maidConf.collectId <= 0)
			return;
		// Each collectId owns two bits, sixteen per uint, storing form + 1 so that 0 means not
		// collected. collectId 20 gives index 19, element 1, bit offset 6. The stored value only
		// rises, so a lower form never overwrites a higher one, and forms 0 to 2 fit in the two
		// bits.
		var staticIndex = maidConf.collectId - 1;
		var arrayIndex = staticIndex / 16;
		var indexInElement = (staticIndex % 16) * 2;
		EnsureCollectionLength(arrayIndex);
		uint stu = (collection[arrayIndex] & (0x3u << indexInElement)) >> indexInElement;
		if (stu < form + 1)
		{
			collection[arrayIndex] = (collection[arrayIndex] & ~(0x3u << indexInElement)) |
				((uint)(form + 1) << indexInElement);
		}
	}
	public uint GetCollection(MaidConfigure maidConf)
	{
		// A missing config or a collectId of 0 or less reports 3, the highest state, so
		// IsCollected is true for forms 0 to 2. Reading can also grow the collection array.
		if (maidConf == null || maidConf.collectId <= 0)
			return 0x3u;
		var staticIndex = maidConf.collectId - 1;
		var arrayIndex = staticIndex / 16;
		var indexInElement = (staticIndex % 16) * 2;
		EnsureCollectionLength(arrayIndex);
		return (collection[arrayIndex] & (0x3u << indexInElement)) >> indexInElement;
	}
	/// <returns><c>true</c> if this instance is collected the specified maidConf form; otherwise, <c>false</c>.</returns>
	/// <param name="maidConf">Maid conf.</param>
	/// <param name="form">Form.</param>
	public bool IsCollected(MaidConfigure maidConf, int form)
	{
		var st = GetCollection(maidConf);
		// Since the stored state is form + 1, form f counts as collected when that form or any
		// higher one was recorded.
		return st > form;
	}
}
