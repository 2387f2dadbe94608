/*
 * Extension helpers for WinForms lists: bulk-setting check states in a CheckedListBox, and placing
 * a SplitContainer's splitter from the row height of the tallest of several list boxes.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace JalriVex.UI.UserControls
{
    internal static class FilteringControlExt
    {
        internal static void CheckAll(this CheckedListBox checkedListBox, bool check)
        {
            for (int i = 0; i < checkedListBox.Items.Count; i++)
            {
                checkedListBox.SetItemChecked(i, check);
            }
        }

        /// <summary>
        /// Items are matched by their ToString text, and every unmatched item gets the opposite
        /// state, so afterwards only the named items carry the requested state.
        /// </summary>
        internal static void CheckItems(this CheckedListBox checkedListBox, string[] items, bool check = true)
        {
            for (int i = 0; i < checkedListBox.Items.Count; i++)
            {
                if (items.Contains(checkedListBox.Items[i].ToString()))
                {
                    checkedListBox.SetItemChecked(i, check);
                }
                else
                {
                    checkedListBox.SetItemChecked(i, !check);
                }
            }
        }

        private static int getOptimalHeight(this ListBox box)
        {
            // Reserves one row beyond the item count; for example, 4 items of height 13 give 65.
            return (1 + box.Items.Count) * box.ItemHeight;
        }

        private static int getOptimalHeightMax(ListBox[] boxes)
        {
            int result = 0;
            foreach (ListBox box in boxes)
            {
                result = Math.Max(result, getOptimalHeight(box));
            }

            return result;
        }

        internal static void AdjustSplitterDistance(this SplitContainer splitContainer, ListBox[] boxes)
        {
            // Adds a fixed 160 to the tallest box's height; an empty array gives 160.
            splitContainer.SplitterDistance = 160 + getOptimalHeightMax(boxes);
        }
    }
}
