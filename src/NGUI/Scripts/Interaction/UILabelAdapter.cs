/*
 * Runs in edit mode too, setting this object's local scale each frame from its label's printed
 * size times the label's scale, plus m_offset, then clamping each axis between m_minScale and
 * m_maxScale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelAdapter : MonoBehaviour {

	public	UILabel		m_label;

	public Vector3 m_offset;

	public Vector3 m_minScale;
    public Vector3 m_maxScale;

	Transform	m_trans;

	void Awake()
	{
		m_trans = transform;
	}

	// Update is called once per frame
	void Update () {

        if (m_label == null || m_label.font == null)
		{
			return;
		}

		Vector3		offset		= m_offset;

        Vector3 scale = m_label.transform.localScale;
		Vector2		size = m_label.font.CalculatePrintedSize(m_label.text, m_label.supportEncoding, m_label.symbolStyle, m_label.spacingX, m_label.spacingY);
		
		// A relativeSize.y of 1 uses the printed size; above 1, it caps at relativeSize once the
		// printed width exceeds relativeSize.x; below 1, only m_offset counts. Example: size (3,
		// 1) at scale (20, 20, 1) adds (60, 20, 1).
		if (m_label.relativeSize.y == 1)
		{
			offset		+= new Vector3(size.x*scale.x, size.y*scale.y, scale.z);
		}
		else if (m_label.relativeSize.y > 1)
		{
			if (size.x > m_label.relativeSize.x)
			{
				offset	+= new Vector3(m_label.relativeSize.x*scale.x, m_label.relativeSize.y*scale.y, scale.z);
			}
			else
			{
                offset += new Vector3(size.x * scale.x, size.y * scale.y, scale.z);
			}
		}
		
		offset = Vector3.Max(offset, m_minScale);
        offset = Vector3.Min(offset, m_maxScale);
		
		m_trans.localScale	= offset;		
	}
}
