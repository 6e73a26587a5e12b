/*
 * A display node is either a labelled heading or a reference to an optional content group, never
 * both: each property setter rejects null and clears the other field. Child nodes hang off Nodes,
 * which the parsers replace through its internal setter. ToCosArray turns the node into the
 * entries its parent collection splices into its own array.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent
{
    public class PdfOptionalContentDisplayTreeNode
    {
        private string label;

        private PdfOptionalContentGroup group;

        private PdfOptionalContentDisplayTreeNodeCollection nodes;

        public PdfOptionalContentDisplayTreeNode(PdfOptionalContentGroup group)
        {
            // Going through the property rather than the field means a null group throws
            // ArgumentNullException here.
            this.Group = group;
            this.label = null;
            this.nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }

        public PdfOptionalContentDisplayTreeNode(string label)
        {
            this.Label = label;
            this.group = null;
            this.nodes = new PdfOptionalContentDisplayTreeNodeCollection();
        }

        public string Label
        {
            get { return this.label; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Label");
                }

                this.label = value;
                this.group = null;
            }
        }

        public PdfOptionalContentGroup Group
        {
            get { return this.group; }
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Group");
                }

                this.group = value;
                this.label = null;
            }
        }

        public PdfOptionalContentDisplayTreeNodeCollection Nodes
        {
            get { return this.nodes; }
            // Replacing the collection drops any children the node already had.
            internal set { this.nodes = value; }
        }

        /// <summary>
        /// The result is a list of entries, not the node's own array: a group node gives [g] or [g
        /// [children]], a label node with children gives [["A" child...]], and a bare label gives
        /// ["A"].
        /// </summary>
        internal PdfCosArray ToCosArray()
        {
            PdfCosArray retArray = new PdfCosArray();
            if (this.group != null)
            {
                retArray.Add(this.group.CosDictionary);
                if (this.nodes.Count > 0)
                {
                    retArray.Add(this.nodes.ToCosArray());
                }
            }
            else 
            {
                if (this.nodes.Count > 0)
                {
                    // Children of a label go inside the same array after the label string, which
                    // is the layout the readers treat as a labelled list.
                    PdfCosArray bookmarkArray = new PdfCosArray();
                    bookmarkArray.Add(new PdfCosString(this.label));
                    PdfCosArray childNodes = this.nodes.ToCosArray();
                    int itemCount = childNodes.Length;
                    for (int i = 0; i < itemCount; i++)
                    {
                        bookmarkArray.Add(childNodes[i]);
                    }
                    retArray.Add(bookmarkArray);
                }
                else
                {
                    retArray.Add(new PdfCosString(this.label));
                }
            }

            return retArray;
        }
    }
}
