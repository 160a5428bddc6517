/*
 * A plain menu entry with a title, a selection flag and an action to run.
 */
using System;


namespace PrilaVik.Mobile.Core.Helpers
{
    public class ToolMenuItem : IToolMenuItem
    {
        public string Title { get; set; }
        public bool IsSelected { get; set; }
        public Action Action { get; set; }
    }
}
