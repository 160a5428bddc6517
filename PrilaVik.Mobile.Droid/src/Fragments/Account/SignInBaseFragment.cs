/*
 * Base class for sign-in screens, generic over any view model derived from SignInViewModelBase.
 * OnViewCreated first wires the sign-in toolbar (title, cancel text and cancel command), then
 * binds four view-model properties to write-only properties on the fragment. The InformationText
 * setter rebuilds a centered information text in which the privacy-policy and terms-of-use phrases
 * are tappable links that run the matching view-model commands. Each change of IsLoading dismisses
 * the keyboard. Subclasses can override HasBackButton, which feeds the toolbar.
 */
using System;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Widget;
using PrilaVik.Mobile.Core;
using PrilaVik.Mobile.Core.ViewModels.Account;
using PrilaVik.Mobile.Droid.Fragments.Base;
using PrilaVik.Mobile.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace PrilaVik.Mobile.Droid.Fragments.Account
{
    public abstract class SignInBaseFragment<TViewModel> : BaseFragment<TViewModel> where TViewModel : SignInViewModelBase
    {
        /// <summary>
        /// Last bound values. SetupInformationText reads all three, so the privacy and terms texts
        /// need values before a non-empty information text arrives.
        /// </summary>
        string informationText;
        string privacyPolicyText;
        string termsOfUseText;

        protected override bool HasBackButton => false;

        protected override ImageButton OverflowMenuButton => null;

        /// <summary>
        /// Write-only binding targets: OnViewCreated binds to them by name string, so renaming one
        /// means changing those strings too.
        /// </summary>
        public string InformationText { set => SetInformationText(value); }

        public string PrivacyPolicyText { set => SetPrivacyPolicyText(value); }

        public string TermsOfUseText { set => SetTermsOfUseText(value); }

        /// <summary>
        /// The bound value is ignored, so every change of the view model's IsLoading, true or
        /// false, dismisses the keyboard.
        /// </summary>
        public string IsLoading
        {
            set => DismissKeyboard();
        }

        #region Life Cycle

        public override void OnViewCreated(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            SetupToolbar();

            // The set is typed to SignInViewModelBase, so these bindings work for every
            // TViewModel.
            var set = this.CreateBindingSet<SignInBaseFragment<TViewModel>, SignInViewModelBase>();

            set.Bind(this).For("IsLoading").To(vm => vm.IsLoading);

            set.Bind(this).For("PrivacyPolicyText").To(vm => vm.PrivacyPolicyText);
            set.Bind(this).For("TermsOfUseText").To(vm => vm.TermsOfUseText);
            set.Bind(this).For("InformationText").To(vm => vm.InformationText);

            set.Apply();
        }
        #endregion

        #region Event Handlers
        void SetupToolbar()
        {
            // The cast fails if the toolbar id belongs to another view type; a layout without that
            // id gives null and skips all toolbar setup.
            var toolbar = (SignInToolbar)View.FindViewById(Resource.Id.toolbar);
            if (toolbar != null)
            {
                toolbar.HasBackButton = HasBackButton;
                // Cancel is always shown. The back button follows HasBackButton, which is false
                // unless a subclass overrides it.
                toolbar.HasCancelButton = true;

                var set = this.CreateBindingSet<SignInBaseFragment<TViewModel>, SignInViewModelBase>();

                set.Bind(toolbar.cancelButton).To(vm => vm.CancelCommand);

                set.Bind(toolbar).For(v => v.ToolBarTitle).To(vm => vm.Title);
                set.Bind(toolbar).For(v => v.CancelButtonTitle).To(vm => vm.CancelButtonText);

                set.Apply();
            }
        }

        void SetupInformationText()
        {
            var privacyPolicyClickableSpan = new SignInClickableSpan
            {
                Click = new Action(OnPrivacyPolicySelected)
            };

            var termsOfUseClickableSpan = new SignInClickableSpan
            {
                Click = new Action(OnTermsOfUseSelected)
            };

            var spannable = new SpannableStringBuilder(informationText);

            // The match ignores case and covers the first occurrence only. Example: "Read our
            // Privacy Policy" with the phrase "privacy policy" gives start 9 and end 9 + 14 = 23.
            spannable.SetSpan(privacyPolicyClickableSpan, informationText.IndexOf(privacyPolicyText, StringComparison.OrdinalIgnoreCase), informationText.IndexOf(privacyPolicyText, StringComparison.OrdinalIgnoreCase) + privacyPolicyText.Length, SpanTypes.ExclusiveExclusive);
            spannable.SetSpan(termsOfUseClickableSpan, informationText.IndexOf(termsOfUseText, StringComparison.OrdinalIgnoreCase), informationText.IndexOf(termsOfUseText, StringComparison.OrdinalIgnoreCase) + termsOfUseText.Length, SpanTypes.ExclusiveExclusive);
            // This centers the whole text. ExclusiveExclusive keeps text inserted at a span's
            // edges out of that span.
            spannable.SetSpan(new AlignmentSpanStandard(Android.Text.Layout.Alignment.AlignCenter), 0, informationText.Length, SpanTypes.ExclusiveExclusive);

            // The link spans take taps only through a link movement method.
            var informationTextView = View?.FindViewById<TextView>(Resource.Id.informationText);
            if (informationTextView != null)
            {
                informationTextView.TextFormatted = spannable;
                informationTextView.MovementMethod = LinkMovementMethod.Instance;
            }
        }

        void OnPrivacyPolicySelected()
        {
            ViewModel.PrivacyPolicyCommand.Execute();
        }

        void OnTermsOfUseSelected()
        {
            ViewModel.TermsOfUseCommand.Execute();
        }

        /// <summary>
        /// Draws its range in the app's primary color without an underline, and a tap invokes the
        /// Click delegate.
        /// </summary>
        class SignInClickableSpan : ClickableSpan
        {
            public override void OnClick(Android.Views.View widget)
            {
                Click();
            }

            public override void UpdateDrawState(TextPaint ds)
            {
                base.UpdateDrawState(ds);
                ds.Color = AppColors.PrimaryColor.ToNativeColor();
                ds.UnderlineText = false;
            }

            public Action Click;
        }

        void SetInformationText(string value)
        {
            informationText = value;

            // A null or empty value is only stored, and the text view keeps whatever it showed
            // before.
            if (!string.IsNullOrEmpty(value))
            {
                SetupInformationText();
            }
        }

        void SetPrivacyPolicyText(string value)
        {
            privacyPolicyText = value;
        }

        void SetTermsOfUseText(string value)
        {
            termsOfUseText = value;
        }
        #endregion
    }
}
