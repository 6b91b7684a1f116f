//
struct PlotSectionInfo
{
	public int sId;
	public string background;
	//
	public PlotSectionInfo(int pSId, string pBackground)
	{
		sId = pSId;
		background = pBackground;
	}
}
//
struct TalkContentInfo
{
	public int tId;
	public int tNPCId;
	public string content;
	//
	public TalkContentInfo(int pTId, int pTNPCId, string pContent)
	{
		tId = pTId;
		tNPCId = pTNPCId;
		content = pContent;
	}
}
//
public class NPC
{
	/// <summary>
	/// The n identifier.
	/// </summary>
	public int nId;

	private string name;

	private string photo;
	/// <summary>
	/// 0 = none 1 = left 2 = right 
	/// </summary>
	public int toward;
	/// <summary>
	/// 0:none 1:right 2:left
	/// </summary>
	public int mDialogueFrameToward;

	public bool mIsMaid;

	public NPC()
	{
	}

	public string Name
	{
		get
		{
			// Ids 101 to 150 stand for the player, so the stored name is ignored and the profile
			// name is returned.
			if (nId > 100 && nId < 151)//player in plot
			{
				return SingletonProvider<DataCenter>.Instance.PlayerInfo.profile.name;
			}
			else
			{
				return name;
			}
		}
		set
		{
			name = value;
		}
	}
	public string Photo
	{
		get
		{
			if (nId > 100 && nId < 151)//player in plot
			{
				// For the same ids, an underscore and the player's career are appended, e.g.
				// stored photo hero with career 2 gives hero_2.
				return photo + "_" + SingletonProvider<DataCenter>.Instance.PlayerInfo.profile.career;
			}
			else
			{
				return photo;
			}
		}
		set
		{
			photo = value;
		}
	}
	/// <summary>
	/// The cache configure.
	/// </summary>
	/// <value>The cache configure.</value>
	public NPCInfoConf CacheConfigure
	{
		get
		{
			// Not cached: each read asks NPCFactory again for the configuration of nId.
			return NPCFactory.Instance().GetNPCInfoAccId(nId);
		}
	}
}
//
public class GuideNPC : NPC
{
	public bool mIsPlayer;
	//
	public GuideNPC() : base()
	{
	}
}
//
public class AnnounceNPC : NPC
{
	//
	public AnnounceNPC() : base()
	{
	}
}
//
public struct Player
{
	public string name;
	//
	public Player(string pName)
	{
		name = pName;
	}
}
//
public struct Role
{
	public RoleId rId;
	public string photo;
	public string description;
	//
	public Role(RoleId pId, string pPhoto, string pDescription)
	{
		rId = pId;
		photo = pPhoto;
		description = pDescription;
	}
}
