/*
 * Base for list-row view models: an MvvmCross view model whose only own state is a plain TestLabel
 * string that raises no change notification.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using PrilaVik.Mobile.API.Services.Interfaces;
using PrilaVik.Mobile.API.Services.Messages;
using PrilaVik.Mobile.Core.Services.Interfaces;
using PrilaVik.Mobile.Utils;

namespace PrilaVik.Mobile.Core.ViewModels.Base
{
    public class BaseCellViewModel : MvxViewModel
    {
        public string TestLabel { get; set; }
    }
}
