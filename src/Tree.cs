using System.Collections.Generic;

/// <summary>
/// The four links an item needs to sit in a Tree. GRItem implements them as properties.
/// </summary>
public interface TreeItem
{
    int iParent { get; set; }
    int iId { get; set; }
    int iNumChildren { get; set; }
    int iLevel { get; set; }
}

/// <summary>
/// Flat list of items linked by parent index. Items are only appended, so an index never moves
/// and a parent always stands before its children.
/// </summary>
public class Tree
{
    private List<TreeItem> Items = new List<TreeItem>();

    public int Count
    {
        get { return Items.Count; }
    }

    public TreeItem this[int i]
    {
        get { return Items[i]; }
        set { Items[i] = value; }
    }

    public int AddItem(TreeItem Item, int iParent)
    {
        Item.iParent = iParent;
        if (iParent == -1)
            Item.iLevel = 0;
        else
        {
            Item.iLevel = Items[iParent].iLevel + 1;
            Items[iParent].iNumChildren++;
        }
        Items.Add(Item);
        return Items.Count - 1;
    }

    public int GetFirstChildren(int iItem)
    {
        for (int i = 0; i < Items.Count; i++)
            if (Items[i].iParent == iItem)
                return i;
        return -1;
    }

    /// <summary>
    /// The next item with the same parent, or the item itself when it is the last one.
    /// </summary>
    public int GetNextSibling(int iItem)
    {
        for (int i = iItem + 1; i < Items.Count; i++)
            if (Items[i].iParent == Items[iItem].iParent)
                return i;
        return iItem;
    }

    public int GetPreviousSibling(int iItem)
    {
        for (int i = iItem - 1; i >= 0; i--)
            if (Items[i].iParent == Items[iItem].iParent)
                return i;
        return iItem;
    }

    /// <summary>
    /// True for a top item and for the children of the selected item or of one of its ancestors:
    /// the open chain and the columns beside it.
    /// </summary>
    public bool IsRelatedBranch(int iItem, int iSelected)
    {
        int iParent = Items[iItem].iParent;
        if (iParent == -1)
            return true;
        for (int i = iSelected; i != -1; i = Items[i].iParent)
            if (i == iParent)
                return true;
        return false;
    }

    /// <summary>
    /// True when the item is the selected item or one of its ancestors.
    /// </summary>
    public bool IsDirectChildren(int iItem, int iSelected)
    {
        for (int i = iSelected; i != -1; i = Items[i].iParent)
            if (i == iItem)
                return true;
        return false;
    }
}
