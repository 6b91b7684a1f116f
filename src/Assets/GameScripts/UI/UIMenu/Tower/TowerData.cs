/*
 * Builds a preview of everything one tower box would give and hands it to UIMenuTower for display.
 * PreviewBoxResult reads the level's configuration row for the chosen tower to find a box id. It
 * then walks every boxTowerConfig row carrying that id and reads each row's fifteen type/id/count
 * slots. Type 1 and type 2 slots are summed per id in two dictionaries, and any other nonzero type
 * becomes its own entry. The dictionaries are flattened after the scan, so the output holds the
 * other rewards first, then type 1, then type 2. Start must have run first, because it caches the
 * component that receives the result.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects UIMenuTower on the same GameObject. It keeps no reward state between calls, because each
/// preview builds fresh collections.
/// </summary>
public class TowerData : MonoBehaviour
{

    /// <summary>
    /// Receiver of the finished preview. It is null until Start runs, and stays null if the
    /// GameObject has no UIMenuTower, in which case PreviewBoxResult throws at its final call.
    /// </summary>
    private UIMenuTower m_menuTower;
    private SelectTowerData m_selectTowerData;

    // Use this for initialization
    void Start()
    {
        // Unity calls Start once before the component's first Update. A PreviewBoxResult call that
        // comes earlier, for instance from another object's Awake, finds m_menuTower still null.
        m_menuTower = gameObject.GetComponent<UIMenuTower>();
        m_selectTowerData = gameObject.GetComponent<SelectTowerData>();

    }
    /// <summary>
    /// Builds the preview for a 1-based level_ on tower 1 or 2: level 1 reads element 0. All
    /// matching box rows are merged into one BoxReward array, which is passed to
    /// UIMenuTower.OpenBoxResult. The method itself only reads StaticConfigure and writes nothing
    /// back to it.
    /// </summary>
    public void PreviewBoxResult(int level_, int towerId_)
    {
        // Maps type-1 ids to summed counts. A Dictionary is used so that the same id repeated
        // across slots and rows collapses into one entry.
        Dictionary<int, int> itemDic = new Dictionary<int, int>();
        // Same as itemDic but for type-2 slots. It is kept apart so that a type-1 and a type-2
        // reward sharing an id never merge into one count.
        Dictionary<int, int> equipDic = new Dictionary<int, int>();
        // The output list. Other reward types are appended to it during the scan, so they precede
        // everything flattened from the dictionaries afterwards.
        List<BoxReward> boxInfoList = new List<BoxReward>();
        // Stays 0 when neither tower branch applies, for example when towerId_ is 3 or type6 is
        // not 2. The scan then matches rows whose BoxId is 0, and if there are none an empty array
        // is shown.
        int itemBoxId = 0;
        // type6 is read before towerId_ is checked, so level_ - 1 must be a valid index into
        // towerConfigures for every towerId_. A level_ of 0 throws IndexOutOfRangeException. Only
        // a type6 of 2 makes state6 the box id.
        if (StaticConfigure.ins.towerConfigures[level_ - 1].type6 == 2 && towerId_ == 1)
        {
            itemBoxId = StaticConfigure.ins.towerConfigures[level_ - 1].state6;
        }else if (StaticConfigure.ins.towerConfigures2[level_ - 1].type6 == 2 && towerId_ == 2)
        {
            itemBoxId = StaticConfigure.ins.towerConfigures2[level_ - 1].state6;
        }
                    
        // A linear scan with no break, so every row whose BoxId equals itemBoxId contributes. A
        // box spread over several rows is therefore merged into one preview.
        for (int qi = 0; qi < StaticConfigure.ins.boxTowerConfig.Length; qi++)
        {
            if (StaticConfigure.ins.boxTowerConfig[qi].BoxId == itemBoxId)
            {
                // Each row carries fifteen numbered slots: itemType, itemID and itemCount 1 to 15.
                // They are handled one after another by identical blocks, so any change to the
                // merge rule has to be repeated in all fifteen.
                var itemBox = StaticConfigure.ins.boxTowerConfig[qi];
                // Type 1 goes to itemDic and type 2 to equipDic. Type 0 is skipped, and any other
                // type becomes its own BoxReward with id 0.
                if (itemBox.itemType1 == 1)
                {
                    // The scan below is a key lookup written out by hand. When the dictionary is
                    // empty the count is stored directly, which is the same result the not-found
                    // path gives.
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        // Keys are unique, so at most one pair can match this slot's id.
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID1)
                            {
                                // Plain int addition, so with default unchecked arithmetic a total
                                // past int.MaxValue wraps to a negative number. Example: a stored
                                // 3 from an earlier row plus an itemCount1 of 2 gives 5.
                                int num = pair.Value + itemBox.itemCount1;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                // Leaves the enumeration right after the value is replaced, so the
                                // loop never advances over the changed dictionary.
                                break;
                            }
                        }
                        // No earlier slot or row had this id, so this slot's count starts the
                        // entry.
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID1] = itemBox.itemCount1;
                        }
                    }
                    else
                    {
                        // First type-1 slot of the whole preview. The count is stored as it is,
                        // with zero and negative values included, because nothing filters them.
                        itemDic[itemBox.itemID1] = itemBox.itemCount1;
                    }
                }
                else if (itemBox.itemType1 == 2)
                {
                    // Mirror of the type-1 path, writing to equipDic instead. The same id can sit
                    // in both dictionaries without conflict.
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID1)
                            {
                                int num = pair.Value + itemBox.itemCount1;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // A new equipDic key. Its count is later emitted with type 2 and this
                            // key as id.
                            equipDic[itemBox.itemID1] = itemBox.itemCount1;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID1] = itemBox.itemCount1;
                    }
                }
                else
                {
                    // Type 0 marks an empty slot and adds nothing. Other types reach the list
                    // unmerged, so two slots of the same such type produce two entries rather than
                    // one summed entry.
                    if (itemBox.itemType1 != 0)
                    {
                        // id and mail are fixed at 0, so only type and count tell these entries
                        // apart.
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType1;
                        bReward.id = 0;
                        bReward.mail = 0;
                        // The count is copied unchanged; there is no accumulation for these types.
                        bReward.count = itemBox.itemCount1;
                        boxInfoList.Add(bReward);
                    }

                }

                // Slot 2 follows the same rules as slot 1 and can add to an id that slot 1 just
                // inserted. Example: itemType1 = 1, itemID1 = 501, itemCount1 = 3 together with
                // itemType2 = 1, itemID2 = 501, itemCount2 = 2 leave itemDic[501] = 5.
                if (itemBox.itemType2 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID2)
                            {
                                int num = pair.Value + itemBox.itemCount2;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID2] = itemBox.itemCount2;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID2] = itemBox.itemCount2;
                    }
                }
                else if (itemBox.itemType2 == 2)
                {
                    // For type 2 the Count check and the scan both read equipDic, so earlier
                    // type-1 entries have no effect here.
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID2)
                            {
                                int num = pair.Value + itemBox.itemCount2;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID2] = itemBox.itemCount2;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID2] = itemBox.itemCount2;
                    }
                }
                else
                {
                    // Slot 2's unmerged rewards are appended after slot 1's. List order therefore
                    // follows slot order within a row and row order across rows.
                    if (itemBox.itemType2 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType2;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount2;
                        boxInfoList.Add(bReward);
                    }

                }


                // Slot 3, with the same three-way split. Rows are visited in array order, so slot
                // 3 of the first matching row still runs before slot 1 of the next matching row.
                if (itemBox.itemType3 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID3)
                            {
                                // Adds to whatever slots 1 and 2, or earlier rows, stored under
                                // itemID3.
                                int num = pair.Value + itemBox.itemCount3;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID3] = itemBox.itemCount3;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID3] = itemBox.itemCount3;
                    }
                }
                else if (itemBox.itemType3 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID3)
                            {
                                int num = pair.Value + itemBox.itemCount3;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        // Reached only when equipDic already holds other keys but not itemID3.
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID3] = itemBox.itemCount3;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID3] = itemBox.itemCount3;
                    }
                }
                else
                {
                    if (itemBox.itemType3 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType3;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount3;
                        boxInfoList.Add(bReward);
                    }
                }



                // Slot 4. An id used as type 1 here and as type 2 in another slot lands in both
                // dictionaries, so it appears twice in the output, once per type.
                if (itemBox.itemType4 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID4)
                            {
                                int num = pair.Value + itemBox.itemCount4;
                                // Example: itemDic {12: 4} and itemID4 = 12 with itemCount4 = 6
                                // give itemDic {12: 10}.
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID4] = itemBox.itemCount4;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID4] = itemBox.itemCount4;
                    }
                }
                else if (itemBox.itemType4 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID4)
                            {
                                int num = pair.Value + itemBox.itemCount4;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID4] = itemBox.itemCount4;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID4] = itemBox.itemCount4;
                    }
                }
                else
                {
                    // Any value other than 0, 1 or 2 lands here. No upper bound is checked, so
                    // unknown types pass straight through to the display.
                    if (itemBox.itemType4 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType4;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount4;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 5. A type 1 or 2 slot with count 0 still creates a dictionary entry, so the
                // preview can list a reward with count 0.
                if (itemBox.itemType5 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID5)
                            {
                                int num = pair.Value + itemBox.itemCount5;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID5] = itemBox.itemCount5;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID5] = itemBox.itemCount5;
                    }
                }
                else if (itemBox.itemType5 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID5)
                            {
                                int num = pair.Value + itemBox.itemCount5;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID5] = itemBox.itemCount5;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID5] = itemBox.itemCount5;
                    }
                }
                else
                {
                    // Only the type is checked here. itemID5 is ignored for these rewards and
                    // never copied into the BoxReward.
                    if (itemBox.itemType5 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType5;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount5;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 6. It is separate from the type6 and state6 fields of the tower
                // configuration read earlier, which only chose the box id.
                if (itemBox.itemType6 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID6)
                            {
                                int num = pair.Value + itemBox.itemCount6;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID6] = itemBox.itemCount6;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID6] = itemBox.itemCount6;
                    }
                }
                else if (itemBox.itemType6 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID6)
                            {
                                int num = pair.Value + itemBox.itemCount6;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // Each distinct key stays in equipDic until the end, when it yields
                            // exactly one output entry.
                            equipDic[itemBox.itemID6] = itemBox.itemCount6;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID6] = itemBox.itemCount6;
                    }
                }
                else
                {
                    if (itemBox.itemType6 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType6;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount6;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 7. Repeated ids are summed in the order the slots are read, and the order
                // of addition does not change the totals.
                if (itemBox.itemType7 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID7)
                            {
                                int num = pair.Value + itemBox.itemCount7;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID7] = itemBox.itemCount7;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID7] = itemBox.itemCount7;
                    }
                }
                else if (itemBox.itemType7 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID7)
                            {
                                // Example: equipDic {7: 1} and itemID7 = 7 with itemCount7 = 2
                                // give {7: 3}.
                                int num = pair.Value + itemBox.itemCount7;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID7] = itemBox.itemCount7;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID7] = itemBox.itemCount7;
                    }
                }
                else
                {
                    if (itemBox.itemType7 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType7;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount7;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 8. Negative counts are added as they are, so they lower an existing total.
                if (itemBox.itemType8 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID8)
                            {
                                int num = pair.Value + itemBox.itemCount8;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID8] = itemBox.itemCount8;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID8] = itemBox.itemCount8;
                    }
                }
                else if (itemBox.itemType8 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID8)
                            {
                                int num = pair.Value + itemBox.itemCount8;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // The key is added only when the scan finds no match, so equipDic
                            // keeps one entry per id however many slots repeat it.
                            equipDic[itemBox.itemID8] = itemBox.itemCount8;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID8] = itemBox.itemCount8;
                    }
                }
                else
                {
                    if (itemBox.itemType8 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType8;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount8;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 9, same handling. The dictionaries only grow by distinct ids, so their
                // sizes set how many type-1 and type-2 entries the output will hold.
                if (itemBox.itemType9 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID9)
                            {
                                int num = pair.Value + itemBox.itemCount9;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID9] = itemBox.itemCount9;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID9] = itemBox.itemCount9;
                    }
                }
                else if (itemBox.itemType9 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            // Comparison is by exact int id. Two slots differing in id, even by
                            // one, stay separate entries.
                            if (pair.Key == itemBox.itemID9)
                            {
                                int num = pair.Value + itemBox.itemCount9;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID9] = itemBox.itemCount9;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID9] = itemBox.itemCount9;
                    }
                }
                else
                {
                    if (itemBox.itemType9 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType9;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount9;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 10. Every slot block runs for every matching row, so a row whose slots are
                // all type 0 adds nothing at all.
                if (itemBox.itemType10 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID10)
                            {
                                int num = pair.Value + itemBox.itemCount10;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // With three matching rows that each carry itemID10 = 9, itemCount10 =
                            // 1 and no other slot using id 9, itemDic[9] ends at 3.
                            itemDic[itemBox.itemID10] = itemBox.itemCount10;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID10] = itemBox.itemCount10;
                    }
                }
                else if (itemBox.itemType10 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID10)
                            {
                                int num = pair.Value + itemBox.itemCount10;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID10] = itemBox.itemCount10;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID10] = itemBox.itemCount10;
                    }
                }
                else
                {
                    if (itemBox.itemType10 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType10;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount10;
                        boxInfoList.Add(bReward);
                    }

                }


                // Slot 11. A type-1 slot changes only itemDic and a type-2 slot only equipDic,
                // never both.
                if (itemBox.itemType11 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID11)
                            {
                                int num = pair.Value + itemBox.itemCount11;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID11] = itemBox.itemCount11;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID11] = itemBox.itemCount11;
                    }
                }
                else if (itemBox.itemType11 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID11)
                            {
                                int num = pair.Value + itemBox.itemCount11;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // The first type-2 appearance of itemID11 sets its starting count;
                            // later slots add to it.
                            equipDic[itemBox.itemID11] = itemBox.itemCount11;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID11] = itemBox.itemCount11;
                    }
                }
                else
                {
                    if (itemBox.itemType11 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType11;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount11;
                        boxInfoList.Add(bReward);
                    }

                }


                // Slot 12, with the same dispatch on itemType12.
                if (itemBox.itemType12 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID12)
                            {
                                int num = pair.Value + itemBox.itemCount12;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID12] = itemBox.itemCount12;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID12] = itemBox.itemCount12;
                    }
                }
                else if (itemBox.itemType12 == 2)
                {
                    // Example: itemType12 = 2, itemID12 = 7, itemCount12 = 1 while equipDic
                    // already holds {7: 2} leave {7: 3}.
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID12)
                            {
                                int num = pair.Value + itemBox.itemCount12;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID12] = itemBox.itemCount12;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID12] = itemBox.itemCount12;
                    }
                }
                else
                {
                    // Types other than 0, 1 and 2 are kept as separate entries here too, so their
                    // totals are not combined with the same type from other slots.
                    if (itemBox.itemType12 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType12;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount12;
                        boxInfoList.Add(bReward);
                    }

                }


                // Slot 13. Only itemType13, itemID13 and itemCount13 are read here; the other
                // slots' values are untouched.
                if (itemBox.itemType13 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID13)
                            {
                                int num = pair.Value + itemBox.itemCount13;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID13] = itemBox.itemCount13;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID13] = itemBox.itemCount13;
                    }
                }
                else if (itemBox.itemType13 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID13)
                            {
                                int num = pair.Value + itemBox.itemCount13;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            // A fresh equipDic key from slot 13, reached when equipDic is
                            // non-empty and lacks this id.
                            equipDic[itemBox.itemID13] = itemBox.itemCount13;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID13] = itemBox.itemCount13;
                    }
                }
                else
                {
                    if (itemBox.itemType13 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType13;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount13;
                        boxInfoList.Add(bReward);
                    }

                }


                // Slot 14, the second to last. The running totals in both dictionaries include
                // everything read so far from this row and the earlier rows.
                if (itemBox.itemType14 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID14)
                            {
                                int num = pair.Value + itemBox.itemCount14;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID14] = itemBox.itemCount14;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID14] = itemBox.itemCount14;
                    }
                }
                else if (itemBox.itemType14 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID14)
                            {
                                int num = pair.Value + itemBox.itemCount14;
                                // Unchecked addition again, so several large counts under one id
                                // can overflow past int.MaxValue.
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID14] = itemBox.itemCount14;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID14] = itemBox.itemCount14;
                    }
                }
                else
                {
                    if (itemBox.itemType14 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType14;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount14;
                        boxInfoList.Add(bReward);
                    }
                }


                // Slot 15 is the last one read. Slots are accessed by field name, so the number
                // handled is fixed by these blocks.
                if (itemBox.itemType15 == 1)
                {
                    if (itemDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in itemDic)
                        {
                            if (pair.Key == itemBox.itemID15)
                            {
                                int num = pair.Value + itemBox.itemCount15;
                                itemDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            itemDic[itemBox.itemID15] = itemBox.itemCount15;
                        }
                    }
                    else
                    {
                        itemDic[itemBox.itemID15] = itemBox.itemCount15;
                    }
                }
                else if (itemBox.itemType15 == 2)
                {
                    if (equipDic.Count > 0)
                    {
                        bool findDicItem = false;
                        foreach (var pair in equipDic)
                        {
                            if (pair.Key == itemBox.itemID15)
                            {
                                int num = pair.Value + itemBox.itemCount15;
                                equipDic[pair.Key] = num;
                                findDicItem = true;
                                break;
                            }
                        }
                        if (!findDicItem)
                        {
                            equipDic[itemBox.itemID15] = itemBox.itemCount15;
                        }
                    }
                    else
                    {
                        equipDic[itemBox.itemID15] = itemBox.itemCount15;
                    }
                }
                else
                {
                    // The last append during the scan; everything added after this point comes
                    // from the dictionaries.
                    if (itemBox.itemType15 != 0)
                    {
                        BoxReward bReward = new BoxReward();
                        bReward.type = itemBox.itemType15;
                        bReward.id = 0;
                        bReward.mail = 0;
                        bReward.count = itemBox.itemCount15;
                        boxInfoList.Add(bReward);
                    }


                }
            }
        }
        // Flattening happens once after all rows, so each type-1 id gives exactly one entry
        // carrying its total. Dictionary enumeration order is not guaranteed, so the order among
        // these entries should not be relied on.
        foreach (var pair in itemDic)
        {
            BoxReward item = new BoxReward();
            // Type 1 is set again here because the dictionary keeps only id and count. Unlike the
            // id-0 entries added during the scan, the id comes from the key.
            item.type = 1;
            item.id = pair.Key;
            item.mail = 0;
            item.count = pair.Value;
            boxInfoList.Add(item);
        }
        // Type-2 entries come last, after all type-1 entries, each with its summed count.
        foreach (var pair in equipDic)
        {
            BoxReward equip = new BoxReward();
            // Set to 2 to match the branch that fed equipDic, so type-1 and type-2 entries with
            // the same id stay distinguishable.
            equip.type = 2;
            equip.id = pair.Key;
            equip.mail = 0;
            equip.count = pair.Value;
            boxInfoList.Add(equip);
        }
        // Passes the array with null as the second argument. An empty array is still passed when
        // nothing matched. If Start has not run or the component is missing, m_menuTower is null
        // and this throws NullReferenceException.
        m_menuTower.OpenBoxResult(boxInfoList.ToArray(), null);
    }
}
