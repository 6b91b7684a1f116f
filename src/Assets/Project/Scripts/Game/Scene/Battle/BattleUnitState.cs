/*
 * Base type for the states that GetState returns; it holds a BattleUnit reference.
 */
using UnityEngine;

public class BattleUnitState
{
    public BattleUnit m_unit;
}
