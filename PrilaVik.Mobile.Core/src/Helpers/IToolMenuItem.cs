/*
 * Defines one tool menu entry: its title, its selection flag and the action it holds.
 */
using System;

namespace PrilaVik.Mobile.Core.Helpers
{
    public interface IToolMenuItem
    {
        string Title { get; set; }

        bool IsSelected { get; set; }

        Action Action { get; set; }
    }
}
