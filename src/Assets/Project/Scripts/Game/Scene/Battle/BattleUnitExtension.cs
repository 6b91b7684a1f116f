/*
 * Extension methods on a list of BattleUnit that look up units by guid or by player and position
 * and return their typed state. They also convert between the list and a BattleFormation.
 * GetFormation writes the current positions out, and TryApplyFormation reads a formation back in.
 * TryApplyFormation checks every node before moving any unit. Both identify NPC units by card id
 * and other units by guid, through MatchesNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BattleUnitExtension
{
    public static T GetState<T>(this List<BattleUnit> units, long majouID) where T : BattleUnitState
    {
        BattleUnit u = units.Find(x => x.m_guid == majouID);
        // Only the first unit with the guid is used; with no match the result is null, the default
        // of the class-constrained T.
        return u == null ? default(T) : u.GetState<T>();
    }

    public static T GetState<T>(this List<BattleUnit> units, long playerID, int position) where T : BattleUnitState
    {
        BattleUnit u = units.Find(x => x.m_playerID== playerID && x.m_position ==position);
        return u == null ? default(T) : u.GetState<T>();
    }

    public static T[] GetStates<T>(this List<BattleUnit> units, long[] majouIDs) where T : BattleUnitState
    {
        List<T> list = new List<T>();
        // A null id array gives an empty array, and ids with no matching unit are skipped, so the
        // result can be shorter than the input.
        if (majouIDs != null)
        {
            for (int i = 0; i < majouIDs.Length; i++)
            {
                BattleUnit u = units.Find(x => x.m_guid == majouIDs[i]);
                if (u != null) list.Add(u.GetState<T>());
            }
        }
        return list.ToArray();
    }

    public static T[] GetStates<T>(this List<BattleUnit> units, long playerID, int[] positions) where T : BattleUnitState
    {
        List<T> list = new List<T>();
        // Missing positions are skipped, so the results follow the order of positions but may be
        // fewer.
        for (int i = 0; i < positions.Length; i++)
        {
            BattleUnit u = units.Find(x => x.m_playerID == playerID && x.m_position == positions[i]);
            if (u != null) list.Add(u.GetState<T>());
        }
        return list.ToArray();
    }

    public static T[] GetStates<T>(this List<BattleUnit> units) where T : BattleUnitState
    {
        // One entry per unit in list order, with nothing filtered out.
        T[] result = new T[units.Count];
        for (int i = 0; i < units.Count; i++)
        {
            result[i] = units[i].GetState<T>();
        }
        return result;
    }

    public static BattleFormation GetFormation(this List<BattleUnit> units)
    {
        BattleFormation tmp = new BattleFormation();
        tmp.formation = new BattleFormation.Node[units.Count];
        int count = 0;
        foreach (BattleUnit u in units)
        {
            // A unit whose player differs from its owner is not stored as a node: type becomes 1
            // and its position goes to pos, with the last such unit winning.
            if (u.m_playerID != u.m_ownerID)
            {
                tmp.type = 1;
                tmp.pos = u.m_position;
            }
            else
            {
                long id = u.HasAttribute(E_BattleUnitType.NPC) ? u.m_cardID : u.m_guid;
                tmp.formation[count] = new BattleFormation.Node()
                {
                    maidid = id,
                    pos = u.m_position
                };
                count++;
            }
        }
        // Trims unused slots, e.g. 5 units with one foreign unit leave 4 nodes.
        Array.Resize(ref tmp.formation, count);
        return tmp;
    }

    public static int[] GetSeatArray(this List<BattleUnit> units)
    {
        List<int> list = new List<int>();
        foreach (BattleUnit u in units)
        {
            // Seats are positions shifted down by one, so position 1 becomes seat 0.
            list.Add(u.m_position-1);
        }
        return list.ToArray();
    }

    public static bool TryApplyFormation(this List<BattleUnit> units, BattleFormation formation)
    {
        if (units == null || formation == null) return false;
        List<BattleFormation.Node> nodes = new List<BattleFormation.Node>();
        nodes.AddRange(formation.formation);
        // A pos other than -1 adds a node with maidid -1 at that pos, which must still match a
        // unit through MatchesNode.
        if (formation.pos != -1)
        {
            nodes.Add(new BattleFormation.Node() { maidid = -1, pos = formation.pos });
        }
        // E.g. 3 nodes plus a pos make 4, so exactly 4 units are required.
        if (units.Count != nodes.Count)
        {
            return false;
        }
        // Every node is checked before any position changes, so a failed match returns false with
        // no unit moved.
        foreach (BattleFormation.Node node in nodes)
        {
            if(!units.Exists(x=>MatchesNode(x, node))) return false;
        }
        foreach (BattleFormation.Node node in nodes)
        {
            units.Find(x => MatchesNode(x, node)).m_position = node.pos;
        }
        return true;
    }

    /// <summary>
    /// Uses the same id choice as GetFormation, so a formation it wrote can be applied back.
    /// </summary>
    private static bool MatchesNode(BattleUnit x, BattleFormation.Node node)
    {
        if (x.HasAttribute(E_BattleUnitType.NPC)) return x.m_cardID == node.maidid;
        return x.m_guid == node.maidid;
    }
}
