/*
 * Declares a furnace record that can be serialized through protobuf-net, CodeTitans JSON and .NET
 * binary serialization. Each field has a fixed protobuf member number, so fields can be reordered
 * freely, but changing a number breaks reading data written before.
 */
using System;
using CodeTitans.JSon;
using ProtoBuf;

using GameObject = UnityEngine.GameObject;
using Vector3 = UnityEngine.Vector3;
using Mathf = UnityEngine.Mathf;
using Application = UnityEngine.Application;
// just temp simulation
[ProtoContract]
[JSonSerializable]
[Serializable]
public class Furnace{
	[ProtoMember(1)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int id;
	[ProtoMember(2)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int[] membersId;
	[ProtoMember(3)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public FurnaceState state;
	[ProtoMember(4)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public float startTime;
	[ProtoMember(5)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int currentFormulation;
	[ProtoMember(6)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int duration;
	[ProtoMember(7)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int successRatio;
	[ProtoMember(8)]
	[JSonMember(SuppressThrowWhenMissing = true)]
	public int criticalRatio;
}
