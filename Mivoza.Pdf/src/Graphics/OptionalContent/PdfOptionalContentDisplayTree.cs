/*
 * Builds a tree of display nodes from a COS array and writes it back with ToCosArray. Each group
 * dictionary, label string or nested array becomes a node in turn, with groups looked up in the
 * supplied group list so nodes share the group objects that list holds. Nested arrays are parsed
 * by the node collection's own constructor, which handles the deeper levels.
 */
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    public class PdfOptionalContentDisplayTree
    {
        private PdfOptionalContentDisplayTreeNodeCollection nodes;

        public PdfOptionalContentDisplayTree()
        {
            this.nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }

        internal PdfOptionalContentDisplayTree(PdfCosArray cosArray, PdfOptionalContentGroupList groupList)
            : this()
        {
            // previousNode tracks the last node added at this level, so a following nested array
            // can become its children.
            PdfOptionalContentDisplayTreeNode previousNode = null;
            int itemCount = cosArray.Length;
            for (int i = 0; i < itemCount; i++)
            {
                PdfCosDictionaryContainer sourceDictionary = cosArray[i] as PdfCosDictionaryContainer;
                if (sourceDictionary != null)
                {
                    // A dictionary that is not in the group list returns null and is skipped
                    // without changing previousNode.
                    PdfOptionalContentGroup group = groupList.GetOptionalContentGroupForCosObject(sourceDictionary);
                    if (group != null)
                    {
                        previousNode = new PdfOptionalContentDisplayTreeNode(group);
                        this.nodes.Add(previousNode);
                    }
                }

                PdfCosString label = cosArray[i] as PdfCosString;
                if (label != null)
                {
                    previousNode = new PdfOptionalContentDisplayTreeNode(label.Value);
                    this.nodes.Add(previousNode);
                }

                // A nested array that starts with a label is a labelled list beside the node before
                // it; any other attaches as children of the node just before it, replacing any
                // children it already had.
                PdfCosArray bookmarkArray = cosArray[i] as PdfCosArray;
                if (bookmarkArray != null)
                {
                    if (previousNode != null && !(bookmarkArray.Length > 0 && bookmarkArray[0] is PdfCosString))
                    {
                        previousNode.Nodes = new PdfOptionalContentDisplayTreeNodeCollection(bookmarkArray, groupList);
                    }
                    else
                    {
                        PdfOptionalContentDisplayTreeNodeCollection childNodes = new PdfOptionalContentDisplayTreeNodeCollection(bookmarkArray, groupList);
                        // For a labelled array, the nested collection holds a single label node
                        // whose children are the remaining entries, so taking item 0 adds it
                        // whole; for example, ["Layers" g1 g2] yields one node "Layers" with
                        // children g1 and g2.
                        if (childNodes.Count > 0)
                        {
                            this.nodes.Add(childNodes[0]);
                        }
                    }
                }
            }
        }

        public PdfOptionalContentDisplayTreeNodeCollection Nodes
        {
            get { return this.nodes; }
        }

        /// <summary>
        /// Each top-level node's entries are flattened into one array, the same layout the
        /// constructor reads.
        /// </summary>
        internal PdfCosArray ToCosArray()
        {
            return this.nodes.ToCosArray();
        }
    }
}
