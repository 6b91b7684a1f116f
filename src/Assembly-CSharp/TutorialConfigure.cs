/*
 * Holds one tutorial catalog row: chapter and section numbers and names, a cover picture with its
 * type, and an unlock level.
 */
using UnityEngine;
using ProtoBuf;
using CodeTitans.JSon;

[ProtoContract]
[JSonSerializable]
public class TutorialConfigure
{
	[Column("id"), ProtoMember(1), JSonMember]
	public int id = 0;
	[Column("chapter"), ProtoMember(2), JSonMember]
	public int chapter = 0;
	[Column("section"), ProtoMember(3), JSonMember]
	public int section = 0;
	/// <summary>
	/// Several column names differ from the field names: chapter_name maps to chapterName, name to
	/// sectionName, and cover_npc to picture.
	/// </summary>
	[Column("chapter_name"), ProtoMember(4), JSonMember]
	public string chapterName;
	[Column("name"), ProtoMember(5), JSonMember]
	public string sectionName;
	[Column("cover_npc"), ProtoMember(6), JSonMember]
	public string picture;
	[Column("cover_npc_type"), ProtoMember(7), JSonMember]
	public int pictureType = 0;
	[Column("unlockLv"), ProtoMember(8), JSonMember]
	public int unlockLv = 0;
}
