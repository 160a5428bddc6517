/*
 * Holds one sort menu entry: its title, selection flag, action, and the pair of sort orders it
 * switches between.
 */
using System;


namespace PrilaVik.Mobile.Core.Helpers
{
    public class DisplayOption<T> : IToolMenuItem where T : struct
    {
        public bool IsSelected { get; set; }
        public string Title { get; set; }
        public Action Action { get; set; }
        public T? SortOrder { get; set; }
        public T? OppositeSortOrder { get; set; }
    }
}
