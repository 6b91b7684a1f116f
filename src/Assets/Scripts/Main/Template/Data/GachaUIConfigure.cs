/*
 * Holds one gacha UI configuration row, which can be serialized through protobuf, the CodeTitans
 * JSON serializer or a column mapping. The begin and end times are kept as raw strings. Each read
 * of dtBegin or dtEnd parses its string again, and any parse failure becomes
 * ServerTime.CPP_TIME_0.
 */
using System;
using System.Globalization;
using CodeTitans.JSon;
using ProtoBuf;

[ProtoContract]
[CodeTitans.JSon.JSonSerializable]
public class GachaUIConfigure
{
    /// <summary>
    /// The protobuf tag numbers identify fields in serialized data, so renumbering or reusing a tag
    /// breaks reading data written with the old tags.
    /// </summary>
    [ProtoMember(1), JSonMember, Column("id")]
    public int id;
    [ProtoMember(2), JSonMember, Column("hunterID")]
    public int hunterID;
    [ProtoMember(3), JSonMember, Column("type")]
    public int type;
    [ProtoMember(4), JSonMember, Column("beginDateTime")]
    public string beginDateTime;
    [ProtoMember(5), JSonMember, Column("endDateTime")]
    public string endDateTime;
    [ProtoMember(6), JSonMember, Column("prefabName")]
    public string prefabName;
    [ProtoMember(7), JSonMember, Column("picture")]
    public string picture;
    [ProtoMember(8), JSonMember, Column("title")]
    public string title;
    [ProtoMember(9), JSonMember, Column("content")]
    public string content;
    [ProtoMember(10), JSonMember, Column("contentSize")]
    public int contentSize;

    public DateTime dtBegin
    {
        get
        {
            try
            {
                // The format must match exactly: four-digit year, two-digit month, day and hour
                // (24-hour), and slash and colon separators, so a single-digit month or hour
                // fails.
                return DateTime.ParseExact(beginDateTime, "yyyy/MM/dd HH:mm:ss", new CultureInfo("en-US"));
            }
            catch
            {
                // A null string or any mismatch is caught here, so callers cannot tell bad input
                // from a genuine CPP_TIME_0.
                return ServerTime.CPP_TIME_0;
            }
        }
    }

    public DateTime dtEnd
    {
        get
        {
            try
            {
                // Follows the same exact-format parsing and fallback as dtBegin.
                return DateTime.ParseExact(endDateTime, "yyyy/MM/dd HH:mm:ss", new CultureInfo("en-US"));
            }
            catch
            {
                return ServerTime.CPP_TIME_0;
            }
        }
    }
}
