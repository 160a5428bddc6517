/*
 * Describes a titled menu of items that the platform service can show; Select takes an item index,
 * and a handler is held for dismissal.
 */
using System;
using System.Collections.Generic;

namespace PrilaVik.Mobile.Core.Helpers
{
    public interface IToolMenu
    {
        string Title { get; set; }

        IList<IToolMenuItem> Items { get; set; }
        
        void Select(int index);

        IToolMenuItem Selected { get; set; }

        Action OnDismissHandler { get; set; }
    }
}
