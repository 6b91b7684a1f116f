/*
 * Defines one tutorial step and the wrapper that serializes it. Picture, bubble, text, click-area,
 * drop-area and reserved vectors are not serialized directly. Properties pack them into float
 * arrays through MonoUtil and unpack them again. Each setter ignores input that decodes to too few
 * vectors, so the defaults or current values stay in place.
 */
using UnityEngine;
using System;
using CodeTitans.JSon;
using ProtoBuf;
using PureMVC.Interfaces;

[Serializable]
[ProtoContract, JSonSerializable]
public class TutorialCommandData
{
	[ProtoMember(1)]
	[JSonMember]
	public string m_id = string.Empty;
	/// <summary>
	/// Protobuf stores the enum directly, while JSON goes through m_iType.
	/// </summary>
	[ProtoMember(2)]
	public E_TutorialType m_type;
	/// <summary>
	/// Casts between the enum and int for JSON. Unknown numbers are kept as raw enum values.
	/// </summary>
	[JSonMember]
	public int m_iType {
		get { return (int)m_type; }
		set { m_type = (E_TutorialType)value; }
	}
	[ProtoMember(3)]
	[JSonMember]
	public bool m_extendDetails = false;
	[ProtoMember(4), JSonMember]
	public string m_prefab = string.Empty;
	/// <summary>
	/// Vector3 fields without attributes reach saved data only through the PRS properties below.
	/// </summary>
	public Vector3 m_pictureRot;
	[ProtoMember(5), JSonMember]
	public string m_picture = "npc_fira_1";
	public Vector3 m_picturePos = new Vector3(-150f, 0f, 0f);
	public Vector3 m_pictureScl = new Vector3(512f, 512f, 1f);
	/// <summary>
	/// Packs position, rotation and scale in that order. The setter needs at least three vectors.
	/// </summary>
	[ProtoMember(6), JSonMember]
	public float[] m_picturePRS {
		get { return MonoUtil.Vector3ToArray(m_picturePos, m_pictureRot, m_pictureScl); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 3) {
				m_picturePos = prsv3a[0];
				m_pictureRot = prsv3a[1];
				m_pictureScl = prsv3a[2];
			}
		}
	}
	[ProtoMember(7), JSonMember]
	public string m_bubble = string.Empty;
	public Vector3 m_bubbleRot;
	public Vector3 m_bubblePos = new Vector3(0f, -160f, 0f);
	public Vector3 m_bubbleScl = new Vector3(500f, 140f, 1f);
	[ProtoMember(8), JSonMember]
	public float[] m_bubblePRS {
		get { return MonoUtil.Vector3ToArray(m_bubblePos, m_bubbleRot, m_bubbleScl); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 3) {
				m_bubblePos = prsv3a[0];
				m_bubbleRot = prsv3a[1];
				m_bubbleScl = prsv3a[2];
			}
		}
	}
	[ProtoMember(9), JSonMember]
	public string m_text = "Please touch the screen.";
	public Vector3 m_textScl = new Vector3(24f, 24f, 1f); 
	/// <summary>
	/// Carries only the text scale, so it needs at least one vector.
	/// </summary>
	[ProtoMember(10), JSonMember]
	public float[] m_textPRS {
		get { return MonoUtil.Vector3ToArray(m_textScl); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 1) {
				m_textScl = prsv3a[0];
			}
		}
	}
	[ProtoMember(11), JSonMember]
	public int m_textLength = 400;
	/// <summary>
	/// Packs position then scale, with no rotation. The setter needs at least two vectors.
	/// </summary>
	[ProtoMember(12), JSonMember]
	public float[] m_clickAreaPRS {
		get { return MonoUtil.Vector3ToArray(m_clickAreaPos, m_clickAreaScl); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 2) {
				m_clickAreaPos = prsv3a[0];
				m_clickAreaScl = prsv3a[1];
			}
		}
	}
	public Vector3 m_clickAreaPos;
	public Vector3 m_clickAreaScl = new Vector3(100f, 100f, 1f);
	[ProtoMember(13), JSonMember]
	public float[] m_dropAreaPRS {
		get { return MonoUtil.Vector3ToArray(m_dropAreaPos, m_dropAreaScl); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 2) {
				m_dropAreaPos = prsv3a[0];
				m_dropAreaScl = prsv3a[1];
			}
		}
	}
	public Vector3 m_dropAreaPos = new Vector3(0f, -100f, 0f);
	public Vector3 m_dropAreaScl = new Vector3(100f, 100f, 1f);
	public Vector3 m_reservedV3a;
	public Vector3 m_reservedV3b;
	/// <summary>
	/// Two spare vectors stored under the same two-vector rule.
	/// </summary>
	[ProtoMember(14), JSonMember]
	public float[] m_reservedV3Array {
		get { return MonoUtil.Vector3ToArray(m_reservedV3a, m_reservedV3b); }
		set {
			Vector3[] prsv3a = MonoUtil.ArrayToVector3(value);
			if (prsv3a != null && prsv3a.Length >= 2) {
				m_reservedV3a = prsv3a[0];
				m_reservedV3b = prsv3a[1];
			}
		}
	}
}

/// <summary>
/// Wraps one TutorialCommandData. SuppressThrowWhenMissing lets JSON without m_data load without
/// throwing, leaving the default instance in place.
/// </summary>
[Serializable]
[ProtoContract, JSonSerializable]
public class TutorialCommand
{
	[ProtoMember(1)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public TutorialCommandData m_data = new TutorialCommandData();
}
