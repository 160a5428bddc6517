/*
 * A general menu whose selection, by item or by in-range index, runs the newly selected item's
 * action; other indexes are ignored.
 */
using System;
using System.Collections.Generic;

namespace PrilaVik.Mobile.Core.Helpers
{
    public class ToolMenu : IToolMenu
    {
        private IToolMenuItem selected;

        public string Title { get; set; }

        public Action OnDismissHandler { get; set; }

        public void Select(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return;
            }

            Selected = Items[index];
        }

        public IToolMenuItem Selected
        {
            get => selected;
            set
            {
                // Compares by reference, so reassigning the current item does not rerun its
                // action; null clears the selection without running anything.
                if (value != selected)
                {
                    selected = value;
                    selected?.Action?.Invoke();
                }
            }
        }

        public IList<IToolMenuItem> Items { get; set; } = new List<IToolMenuItem>();
    }
}
