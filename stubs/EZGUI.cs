// Stand-in for the EZ GUI asset's controls, which no registry serves: only the members that the game's
// scripts call, plus the host's side (Tap, AddItem).
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public string Text = string.Empty;
    public float maxWidth;
    public Color color = Color.white;

    public void SetColor(Color c)
    {
        color = c;
    }

    /// <summary>
    /// Takes the text off the screen.
    /// </summary>
    public void Delete()
    {
        Text = string.Empty;
    }
}

public class UIButton : MonoBehaviour
{
    public bool controlIsEnabled = true;
    public Color color = Color.white;
    public SpriteText spriteText;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;

    public void SetColor(Color c)
    {
        color = c;
    }

    /// <summary>
    /// A tap, from the host: calls methodToInvoke by name on scriptWithMethodToInvoke while the button
    /// is active and enabled.
    /// </summary>
    public virtual void Tap()
    {
        if (gameObject.active && controlIsEnabled && null != scriptWithMethodToInvoke)
            Host.Send(scriptWithMethodToInvoke, methodToInvoke);
    }
}

public interface IUIListObject
{
    int Index { get; }
}

public class UIListItem : UIButton, IUIListObject
{
    internal UIScrollList m_list;

    public int Index { get; internal set; }

    /// <summary>
    /// A tap selects the item in its list.
    /// </summary>
    public override void Tap()
    {
        if (gameObject.active && controlIsEnabled)
            m_list.Select(this);
    }
}

public class UIScrollList : MonoBehaviour
{
    private List<UIListItem> m_items = new List<UIListItem>();
    private Action<IUIListObject> m_itemSnapped;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;

    public IUIListObject SelectedItem { get; private set; }
    public IUIListObject SnappedItem { get; private set; }

    /// <summary>
    /// The host's side: items take their index in the order they are added.
    /// </summary>
    public void AddItem(UIListItem item)
    {
        item.Index = m_items.Count;
        item.m_list = this;
        m_items.Add(item);
    }

    public void AddItemSnappedDelegate(Action<IUIListObject> del)
    {
        m_itemSnapped += del;
    }

    /// <summary>
    /// Snaps at once to the item, kept within the list's ends.
    /// </summary>
    public void ScrollToItem(int index, float scrollTime)
    {
        SnappedItem = m_items[Math.Max(0, Math.Min(index, m_items.Count - 1))];
        m_itemSnapped?.Invoke(SnappedItem);
    }

    internal void Select(UIListItem item)
    {
        SelectedItem = item;
        if (null != scriptWithMethodToInvoke)
            Host.Send(scriptWithMethodToInvoke, methodToInvoke);
    }
}

public class EZScreenPlacement : MonoBehaviour
{
    public Vector3 screenPos;

    public void PositionOnScreen()
    {
        transform.position = screenPos;
    }
}
