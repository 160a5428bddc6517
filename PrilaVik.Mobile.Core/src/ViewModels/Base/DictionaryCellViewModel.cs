/*
 * Cell showing a list of key/value string pairs; neither Data nor the pairs raise change
 * notifications.
 */
using System.Collections.Generic;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class KeyValueCellViewModel
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class DictionaryCellViewModel : BaseCellViewModel
    {
        public List<KeyValueCellViewModel> Data { get; set; }
    }
}
