/*
 * Records one difference found when two configurations are compared. It holds the kind of element
 * that differs, whether it was added, removed or changed, and how serious the difference is. It
 * also holds the path of node names leading to the element and, for changes, the old and new
 * values. The path is copied from the comparer's stack when the item is built, so later pushes and
 * pops on that stack leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MS.Services.Configuration
{
    public class MSCompareItem
    {
        public CompareType Type;
        public CompareAction Action;
        public ComparePriority Priority;

        public string[] NodeNames;

        public string OldValue;
        public string NewValue;

        public MSCompareItem(CompareType type, CompareAction action, ComparePriority priority, Stack<string> fields)
        {
            this.Type = type;
            // Stack<T>.ToArray returns items in pop order, so NodeNames starts with the innermost
            // name. For example, pushing "svc" and then "atom1" gives ["atom1", "svc"].
            this.NodeNames = fields.ToArray();
            this.Action = action;
            this.Priority = priority;
            // Add and remove items get empty strings rather than null, so ToString prints nothing
            // after the value labels.
            this.OldValue = "";
            this.NewValue = "";
        }

        public MSCompareItem(CompareType type, ComparePriority priority, Stack<string> fields, string oldValue, string newValue)
        {
            this.Type = type;
            this.NodeNames = fields.ToArray();
            this.Action = CompareAction.Change;
            this.Priority = priority;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public override string ToString()
        {
            StringBuilder resultado = new StringBuilder(6);

            resultado.Append("Type: ");
            resultado.Append(this.Type.ToString());
            resultado.Append(" Action: ");
            resultado.Append(this.Action.ToString());
            resultado.Append(" Priority: ");
            resultado.Append(this.Priority.ToString());
            resultado.Append(" Nodes [");
            resultado.Append(this.NodeNames.Length);
            resultado.Append("] : ");
            // Every name, the last one too, is followed by a slash, and names appear innermost
            // first as stored. For example, ["atom1", "svc"] prints as atom1/svc/.
            foreach (string node in this.NodeNames)
            {
                resultado.Append(node);
                resultado.Append("/");
            }
            resultado.Append(" OldValue: ");
            resultado.Append(this.OldValue);
            resultado.Append(" NewValue: ");
            resultado.Append(this.NewValue);

            return resultado.ToString();
        }
    }
}
