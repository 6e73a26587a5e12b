/*
 * Holds display nodes and parses a nested COS array into them, recursing for deeper arrays. Adding
 * a node that is already present is silently ignored. ToCosArray concatenates each node's own
 * entries into one array, which is how node output is spliced into its parent's level.
 */
using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    public class PdfOptionalContentDisplayTreeNodeCollection : Collection<PdfOptionalContentDisplayTreeNode>
    {
        public PdfOptionalContentDisplayTreeNodeCollection()
        { }

        internal PdfOptionalContentDisplayTreeNodeCollection(PdfCosArray cosArray, PdfOptionalContentGroupList groupList)
        {
            // currentCollection starts as this list but is redirected into a label node's children
            // when the array opens with a string, so later entries land under that label.
            PdfOptionalContentDisplayTreeNodeCollection currentCollection = this;
            PdfOptionalContentDisplayTreeNode previousNode = null;

            int itemCount = cosArray.Length;
            for (int i = 0; i < itemCount; i++)
            {
                PdfCosDictionaryContainer sourceDictionary = cosArray[i] as PdfCosDictionaryContainer;
                if (sourceDictionary != null)
                {
                    PdfOptionalContentGroup group = groupList.GetOptionalContentGroupForCosObject(sourceDictionary);
                    if (group != null)
                    {
                        previousNode = new PdfOptionalContentDisplayTreeNode(group);
                        currentCollection.Add(previousNode);
                    }
                }

                PdfCosString label = cosArray[i] as PdfCosString;
                if (label != null)
                {
                    previousNode = new PdfOptionalContentDisplayTreeNode(label.Value);
                    currentCollection.Add(previousNode);
                    // Only a string at position 0 acts as the list's heading; a string later on is
                    // just a sibling label node. For example, ["A" g1] gives one node A with child
                    // g1, while [g1 "A"] gives two siblings.
                    if (i == 0)
                    {
                        currentCollection = previousNode.Nodes;
                    }
                }

                PdfCosArray bookmarkArray = cosArray[i] as PdfCosArray;
                // A nested array that starts with a label is a labelled list beside the node before
                // it; any other becomes the children of that node, and with no preceding node is
                // dropped.
                if (bookmarkArray != null && bookmarkArray.Length > 0 && bookmarkArray[0] is PdfCosString)
                {
                    // The recursive parse of a labelled array yields one label node, and item 0 is
                    // that node with its children already attached.
                    currentCollection.Add(new PdfOptionalContentDisplayTreeNodeCollection(bookmarkArray, groupList)[0]);
                }
                else if (bookmarkArray != null && previousNode != null)
                {
                    previousNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(bookmarkArray, groupList);
                }
            }
        }

        protected override void InsertItem(int index, PdfOptionalContentDisplayTreeNode newItem)
        {
            // The node type does not override Equals, so this compares references, and a second
            // Add of the same node does nothing.
            if (base.IndexOf(newItem) == -1)
            {
                base.InsertItem(index, newItem);
            }
        }

        protected override void SetItem(int index, PdfOptionalContentDisplayTreeNode newItem)
        {
            // Replacing through the indexer passes straight to the base without the duplicate
            // check.
            base.SetItem(index, newItem);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
        }

        internal PdfCosArray ToCosArray()
        {
            // For example, a group node g1 with child g2 followed by a bare label "B" gives [g1
            // [g2] "B"].
            PdfCosArray retArray = new PdfCosArray();
            int itemCount = base.Count;
            for (int i = 0; i < itemCount; i++)
            {
                PdfCosArray nodeArray = base[i].ToCosArray();
                int nodeLength = nodeArray.Length;
                for (int j = 0; j < nodeLength; j++)
                {
                    retArray.Add(nodeArray[j]);
                }
            }

            return retArray;
        }
    }
}
