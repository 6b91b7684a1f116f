/*
 * Animates each unit's portrait scale between its card scale and an enlarged scale over duration,
 * driven by polling finished. A positive direction grows from the card scale, and any other value
 * shrinks back to it. The scale is interpolated on each poll and snapped to the end value once
 * time is up.
 */
using UnityEngine;

public class CR_StepInside : CoroutineReturn
{
	protected BUS_Replay[] m_unitStates;

	protected float m_duration;

	protected float m_timeStart;

	protected Vector3[] m_initScales;

	protected Vector3[] m_endScales;

	public CR_StepInside(BUS_Replay unitState, int direction, float duration = 0.1667f, float scale = 60f)
	{
		this.m_unitStates = new BUS_Replay[]
		{
			unitState
		};
		this.m_duration = duration;
		this.m_timeStart = Time.time;
		this.m_initScales = new Vector3[1];
		this.m_endScales = new Vector3[1];
		// Bottom-anchored units enlarge by 1.2 and others by 1.15; a card scale of (1,1,1) on the
		// bottom side grows to (1.2,1.2,1.2).
		float num = (this.m_unitStates[0].m_uiController.m_anchor.side != UIAnchor.Side.Bottom) ? 1.15f : 1.2f;
		if (direction > 0)
		{
			this.m_initScales[0] = this.m_unitStates[0].m_uiController.m_cardScale;
			this.m_endScales[0] = this.m_initScales[0] * num;
		}
		else
		{
			// A direction of 0 or below takes this branch, starting enlarged and ending at the
			// card scale.
			this.m_endScales[0] = this.m_unitStates[0].m_uiController.m_cardScale;
			this.m_initScales[0] = this.m_endScales[0] * num;
		}
	}

	public CR_StepInside(BUS_Replay[] unitStates, int direction, float duration = 0.1667f, float scale = 60f)
	{
		this.m_unitStates = unitStates;
		this.m_duration = duration;
		this.m_timeStart = Time.time;
		this.m_initScales = new Vector3[this.m_unitStates.Length];
		this.m_endScales = new Vector3[this.m_unitStates.Length];
		for (int i = 0; i < this.m_unitStates.Length; i++)
		{
			float num = (this.m_unitStates[i].m_uiController.m_anchor.side != UIAnchor.Side.Bottom) ? 1.15f : 1.2f;
			if (direction > 0)
			{
				this.m_initScales[i] = this.m_unitStates[i].m_uiController.m_cardScale;
				this.m_endScales[i] = this.m_initScales[i] * num;
			}
			else
			{
				this.m_endScales[i] = this.m_unitStates[i].m_uiController.m_cardScale;
				this.m_initScales[i] = this.m_endScales[i] * num;
			}
		}
	}

	public override bool finished
	{
		get
		{
			float num = Time.time;
			float num2 = num - this.m_timeStart;
			if (num2 < this.m_duration)
			{
				for (int i = 0; i < this.m_unitStates.Length; i++)
				{
					this.m_unitStates[i].m_uiController.m_maidTrans.localScale = Vector3.Slerp(this.m_initScales[i], this.m_endScales[i], num2 / this.m_duration);
				}
				return false;
			}
			// Setting the end scale exactly after time runs out keeps the last poll's partial
			// fraction from leaving the portrait slightly off size.
			for (int j = 0; j < this.m_unitStates.Length; j++)
			{
				this.m_unitStates[j].m_uiController.m_maidTrans.localScale = this.m_endScales[j];
			}
			return true;
		}
		set
		{
			base.finished = value;
		}
	}
}
