/*
 * Defines the data shapes of server responses, such as player-state changes, broadcast notices,
 * ladder records and activity states. Every field is marked for both protobuf-net and CodeTitans
 * JSON, so one class can be filled from either wire format. Nested arrays in RespPlayerChange
 * group per-entity changes into add, modify and delete lists. Most scalar fields start at -1 and
 * carry SuppressThrowWhenMissing, so a JSON message that leaves a member out still parses and
 * keeps -1. The one piece of logic, RequestGetBroadcastResp.Content, rewrites a '#'-delimited
 * broadcast string into display text using static configuration and localization.
 */
using System;
using ProtoBuf;
using CodeTitans.JSon;

#region PB_MESSAGE
/// <summary>
/// Groups one change set for a player. ProtoMember numbers are the wire identifiers, so renumbering
/// or reusing a tag breaks compatibility with already-encoded messages; the tags here skip 1, 16
/// and 17.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespPlayerChange
{
	/// <summary>
	/// uid and id lack SuppressThrowWhenMissing, so the JSON reader treats them as required; every
	/// other member may be absent.
	/// </summary>
	[JSonMember][ProtoMember(2)]
	public long	uid;
	[JSonMember][ProtoMember(3)]
	public long	id;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(4)]
	public RespProfileChange profile;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(5)]
	public RespMaidChange[] maids_add;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(6)]
	public RespMaidChange[] maids_mod;
	/// <summary>
	/// Deletions carry bare keys rather than change objects: long maid ids here, matching
	/// RespMaidChange.id, and int config ids in items_del and chips_del, matching the configid keys
	/// of the item and chip records.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(7)]
	public long[] maids_del;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(8)]
	public RespItemChange[] items_add;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(9)]
	public RespItemChange[] items_mod;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(10)]
	public int[] items_del;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(11)]
	public RespPotChange[] pots;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(12)]
	public RespChipChange[] chips_add;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(13)]
	public RespChipChange[] chips_mod;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(14)]
	public int[] chips_del;
	/// <summary>
	/// Starts at -1 like the profile scalars, so a message without this member leaves -1 rather
	/// than 0.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(15)]
	public int pvp_score = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(18)]
	public CarriageInfo[] carriage;
}

/// <summary>
/// Holds profile fields for a player. Each scalar keeps -1 when the message omits it, and each
/// array stays null. Members are declared out of tag order; only the ProtoMember number decides
/// encoding.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespProfileChange
{
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(1)]
	public string	name		= string.Empty;		// 名称
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(2)]
	public int		lv			= -1;						// 等级
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(3)]
	public int		AP			= -1;						// 体力
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(4)]
	public int		BP			= -1;						// 脑力
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(5)]
	public int		CP			= -1;						// 芯片点数
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(6)]
	public int		FP			= -1;						// 友情点数
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(7)]
	public int		exp			= -1;						// 经验
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(8)]
	public int		Aexp		= -1;						// 附加经验
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(9)]
	public int		money		= -1;						// 金钱
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(10)]
	public int		gold		= -1;						// 金币
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(11)]
	public int		gachaticket	= -1;						// 抽卡券
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(15)]
	public long		captain		= -1;						// 队长ID
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(16)]
	public int		missionId	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(17)]
	public int		missionState = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(18)]
	public int		useAPTime	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(19)]
	public int		useBPTime	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(20)]
	public int		career		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(21)]
	public int		notify		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(22)]
	public int		lastSCTime	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(23)]
	public int		pkWin		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(24)]
	public int		pkLose		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(25)]
	public int		dailyFlag	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(26)]
	public int		alchemyAssistCount	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(27)]
	public int		sayHelloCount	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(29)]
	public int		missionChapter	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(30)]
	public int		guideFlag	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(31)]
	public int		lastMysteryGachaTime = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(34)]
	public int sweepPoint = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(35)]
	public int lastSweepTime = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(36)]
	public int additiveMaidSlot = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(37)]
	public int monthly = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(38)]
	public int vip = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(39)]
	public int goldrealin = -1;
	/// <summary>
	/// Tag 40 sits with the tower fields; tags 12 to 14 for the formation arrays follow further
	/// down, and declaration order has no effect on the wire.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(40)]
	public long		tower_captain		= -1;						// 爬塔队长ID
	
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(41)]
	public long[]	tower_formation;								// 塔阵容
	
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(12)]
	public long[]	formation;								// 阵容
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(13)]
	public int[]	itemformation;							// 道具配置
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(14)]
	public long[]	alchemyformation;						// 炼金阵容
	
	/// <summary>
	/// Declared as unsigned ints, unlike the signed id arrays around it.
	/// </summary>
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(32)]
	public uint[]	collection;								// 图鉴
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(42)]
	public int SP = -1; //Spirit点数
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(43)]
	public int useSPTime = -1; //上次使用时间
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(44)]
	public int soulCrystal = -1; // 灵魂水晶
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(45)]
	public int achievementFlag0 = -1; // 第一组成就完成标记
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(46)]
	public int achievementFlag1 = -1; // 下一组成就完成标记 
	[JSonMember(SuppressThrowWhenMissing=true)][ProtoMember(47)]
	public int monthlyShineFlag = -1; // 是否领取月卡登陆奖励
	[JSonMember(SuppressThrowWhenMissing=true)][ProtoMember(48)]
	public int socBossFRTimes = -1; // 工会boss花元宝刷新次数
}

/// <summary>
/// id is required in JSON and identifies the maid; the remaining stats keep -1 when omitted.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespMaidChange
{
	[JSonMember][ProtoMember(1)]
	public long	id;				
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(2)]
	public int	configid	= -1;	
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(3)]
	public int	lv			= -1;	
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(4)]
	public int	form		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(5)]
	public int	SGCount		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(6)]
	public int exp = -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(7)]
	public int	SCCount		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(8)]
	public int	towerDead	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(9)]
	public int		ATKEnhanced		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(10)]
	public int		DEFEnhanced		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(11)]
	public int		HPEnhanced		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(12)]
	public int		ALCEnhanced		= -1;
}

/// <summary>
/// configid is required and names the item; amount keeps -1 when the message has no amount.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespItemChange
{
	[JSonMember][ProtoMember(1)]
	public int configid;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(2)]
	public int amount = -1;
}

/// <summary>
/// Same shape as RespItemChange; attribute order on amount differs but has no effect.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespChipChange
{
	[JSonMember][ProtoMember(1)]
	public int configid;
	[ProtoMember(2)][JSonMember(SuppressThrowWhenMissing = true)]
	public int		amount		= -1;
}

/// <summary>
/// id is required; state, formulation and end time keep -1 when omitted.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespPotChange
{
	[JSonMember][ProtoMember(1)]
	public int		id;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(2)]
	public int		potState		= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(3)]
	public int		currentFormulation	= -1;
	[JSonMember(SuppressThrowWhenMissing = true)][ProtoMember(4)]
	public int		endTime	= -1;
}


/// <summary>
/// Holds one broadcast notice; all six members are required in JSON and none has a -1 default.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RequestGetBroadcastResp
{
	
	[JSonMember][ProtoMember(1)]
	public int starttime;
	[JSonMember][ProtoMember(2)]
	public int duration;
	[JSonMember][ProtoMember(3)]
	public int priority;
	[JSonMember][ProtoMember(4)]
	public int interval;
	[JSonMember][ProtoMember(5)]
	public int repeat;
	[JSonMember][ProtoMember(6)]
	public string content;
	
	/// <summary>
	/// Builds display text from content by splitting on '#', which drops every '#' from the result.
	/// For example "A#TYPE:2#ITEM_ID:5#B" yields segments A, TYPE:2, ITEM_ID:5 and B, then becomes
	/// "A" + name of item 5 + "B".
	/// </summary>
	public string Content
	{
		get
		{
			string newContent = string.Empty;
			
			var sArray = content.Split('#');
			// 解析内容类型
			int nType = 0;
			// Every TYPE segment is parsed, so a later one overwrites nType. A failed parse sets
			// nType to 0 through TryParse, and that disables all substitution.
			for (int i = 0; i < sArray.Length; i++)
			{
				string temp = sArray[i];
				if (temp.StartsWith("TYPE"))
				{
					var ss = temp.Split(':');
					// Only a segment with exactly one ':' is used; "TYPE:1:2" splits into three
					// parts and is left as it is.
					if (ss != null && ss.Length == 2)
					{
						string ntype = ss[1];
						int.TryParse(ntype, out nType);
						// 不打印类型本身
						if (nType > 0)
						{
							// The TYPE segment is blanked only for a positive type, so "TYPE:0"
							// stays in the output text.
							sArray[i] = string.Empty;
						}
					}
				}
			}
			// 文本解析
			int nId = 0;
			// Type 1 swaps each MAID_ID:n segment for the localized name of the maid whose id is
			// n. If no maid matches, the raw "MAID_ID:n" text stays in the output.
			if (nType == 1)		// 出产女仆
			{
				for (int i = 0; i < sArray.Length; i++)
				{
					string temp = sArray[i];
					if (temp.StartsWith("MAID_ID"))
					{
						var ss = temp.Split(':');
						if (ss != null && ss.Length == 2)
						{
							string ntype = ss[1];
							int.TryParse(ntype, out nId);
							// nId keeps the value from the last parse, and a failed parse sets it
							// to 0, so the lookup then searches for id 0.
							var maid = StaticConfigure.ins.maids.Find(x => x.id == nId);
							if (null != maid)
							{
								sArray[i] = Localization.instance.Get(maid.name);
							}
						}
					}
				}
			}
			else if (nType == 2)		// 出产道具
			{
				// Type 2 does the same for ITEM_ID:n segments, using ItemName directly with no
				// localization call. Any other type leaves every segment except the TYPE segment
				// unchanged.
				for (int i = 0; i < sArray.Length; i++)
				{
					string temp = sArray[i];
					if (temp.StartsWith("ITEM_ID"))
					{
						var ss = temp.Split(':');
						if (ss != null && ss.Length == 2)
						{
							string ntype = ss[1];
							int.TryParse(ntype, out nId);
							var item = StaticConfigure.ins.items.Find(x => x.ItemId == nId);
							if (null != item)
							{
								sArray[i] = item.ItemName;
							}
						}
					}
				}
			}
			
			// Joins the segments with no separator, so blanked segments vanish from the result.
			foreach (string s in sArray)
			{
				newContent += s;
			}
			
			return newContent;
		}
	}
}

/// <summary>
/// Holds ladder stats for a player; all six members are required in JSON.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespLadderInfo
{
	[JSonMember][ProtoMember(1)]
	public int win;
	[JSonMember][ProtoMember(2)]
	public int lose;
	[JSonMember][ProtoMember(3)]
	public int score;
	[JSonMember][ProtoMember(4)]
	public int times;						// 剩余次数
	[JSonMember][ProtoMember(5)]
	public int worship;						// 已膜拜次数
	[JSonMember][ProtoMember(6)]
	public int wsflag;						// 时间戳
}

/// <summary>
/// Gives one activity's id, state and end time; all three members are required.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespActivityState
{
	[JSonMember][ProtoMember(1)]
	public int nID;          //活动ID
    [JSonMember][ProtoMember(2)]
	public int nState;       //活动状态
    [JSonMember][ProtoMember(3)]
	public int nEndTime;    	//结束时间
}

/// <summary>
/// Wraps the list of broadcast notices; each element's Content property gives its display text.
/// </summary>
[ProtoContract]
[JSonSerializable]
public class RespGetBroadcast
{
	[JSonMember][ProtoMember(1)]
	public RequestGetBroadcastResp[] content;
}
#endregion
