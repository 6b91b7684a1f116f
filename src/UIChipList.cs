/*
 * Builds the chip grid from a prototype with one child per chip. It keeps two parallel lists, so
 * index i in the UI list matches chip i in the data list.
 */
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;

public class UIChipList : MonoBehaviour
{
    public UIGrid           m_chipGrid;
    public Transform        m_prototype;
    private Vector3         m_localPos;
	
    public List<UIChipInfo> m_uiChipInfoList = new List<UIChipInfo>();
    public List<ChipInfo>   m_chipInfoList = new List<ChipInfo>();
	
    void Awake()
    {
        // Remembered at startup so ResetPosition can spring the panel back to where it began.
        m_localPos = transform.localPosition;
    }
	
    public void SetChips(ChipInfo[] chips)
    {
        m_uiChipInfoList.Clear();
        m_chipInfoList.Clear();
        // A null array is treated as a count of 0, leaving the grid with no children.
        int count = chips != null ? chips.Length : 0;
		
        Transform grid = m_chipGrid.transform;
        grid.SetChildCount(m_prototype, count);
        for (int i = 0; i < count; ++i)
        {
            Transform child = grid.GetChild(i);
            child.gameObject.SetActive(true);
            var ui = child.GetComponent<UIChipInfo>();
            m_uiChipInfoList.Add(ui);
            var chip = chips[i];
            m_chipInfoList.Add(chip);
            ui.SetChipInfo(chip);
        }
        m_chipGrid.repositionNow = true;
    }
	
    public void ResetPosition()
    {
        SpringPanel.Begin(gameObject, m_localPos, 1000);
    }
}
