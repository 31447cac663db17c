/*
 * Pool of LevelListItem controls, taken once from the container's existing children; the pool
 * never creates or destroys any. Idle controls sit on a stack parked at the hide position.
 * CreateItem pops one, or returns null when none is idle, and DeleteItem pushes one back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// Game List화면 리스트 아이템을 재활용한다.
public class ListItemRecycler
{
    List<LevelListItem> m_lstAllItem = new List<LevelListItem>();
    Stack<LevelListItem> m_stIdleItem = new Stack<LevelListItem>();
    Vector3 m_vHidePosition;
    GameObject m_container;
    public ListItemRecycler(GameObject container, Vector3 vHidePosition)
    {
        m_container = container;
        m_vHidePosition = vHidePosition;

        // make m_lstAllItem
        for (int i = 0; i < container.transform.childCount; i++)
        {
            // The pool size is fixed at the child count at construction time.
            m_lstAllItem.Add(container.transform.GetChild(i).GetComponent<LevelListItem>());
        }
        // set all item do not use
        HideAllItems();
    }
    // all items do not uses..    
    public void HideAllItems()
    {
        // Clearing first lets each control be pushed exactly once per call. Without this, repeated
        // calls would stack duplicates and the same control could be handed out to two entries.
        m_stIdleItem.Clear();
        for (int i = 0; i < m_lstAllItem.Count; i++)
        {
            // Colors are reset on every control when the whole pool is hidden.
            m_lstAllItem[i].RecoverColorFromPrefab();
            DeleteItem(m_lstAllItem[i]);
        }
    }

    // return is null when do not use item.        
    public LevelListItem CreateItem()
    {
        if (m_stIdleItem.Count <= 0)
        {
            return null;
        }
        LevelListItem item = m_stIdleItem.Pop();
        // Resets colors only when they were flagged as changed, then clears the flag.
        if (item.colorModified == true)
        {
            item.RecoverColorFromPrefab();
            item.colorModified = false;
        }
        return item;
    }

    // do not use item..        
    public void DeleteItem(LevelListItem item)
    {
        // A null item is ignored.
        if (item != null)
        {
            m_stIdleItem.Push(item);
            item.transform.localPosition = m_vHidePosition;
        }
    }
}
