/*
 * Connects the edit-profile page to its EditProfileViewModel through property paths that can be
 * read and written without reflection. The page loads its XAML layout at run time through
 * __InitComponentRuntime. Every binding path has a static getter that returns a pair: the value
 * and a flag that is true only when the whole path could be followed. Many paths also have a
 * setter that does nothing when an object on the path is null. Source methods return the object
 * that owns the property at each step of a path. PaymentCardItemTemplate builds one payment-card
 * control for each item in a list.
 */
using System;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Profile.Controls.PaymentsDetails;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    public partial class EditProfileView : BaseContentPage<EditProfileViewModel>
    {
        /// <summary>
        /// Builds the page's visual tree from its XAML at run time, so it must run before any named
        /// element or binding on the page is used.
        /// </summary>
        private void __InitComponentRuntime()
        {
            // The page type is named directly instead of calling GetType(), so a subclass still
            // loads this page's XAML and not its own.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Brasavia.Mobile.App.Features.Profile.Pages.EditProfile.EditProfileView));
        }
    }
}
namespace Brasavia.Mobile.App.Features.Profile.Pages.EditProfile
{
    /// <summary>Class holding all bindings for XML file Features\Profile\Pages\EditProfile\EditProfileView.xaml</summary>
    public partial class EditProfileView
    {
        #pragma warning disable 0169

        /// <summary>
        /// Returns (IsLoaded, true) when a view model is present and (false, false) when it is
        /// null. A caller can then tell a real false apart from a path that could not be read. For
        /// example, a null view model gives (false, false), while a loaded one with IsLoaded false
        /// gives (false, true).
        /// </summary>
        private static ValueTuple<bool, bool> GetIsLoaded(EditProfileViewModel a)
        {
            var value = a;
            bool item1;
            bool item2;
            if (value == null)
            {
                bool value2;
                // The chained assignment sets both items to false, so the "found" flag is false
                // whenever the view model is missing.
                item1 = (value2 = false);
                item2 = value2;
            }
            else
            {
                item1 = value.IsLoaded;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        /// <summary>
        /// Writes the value back only when a view model is present; with a null view model the
        /// value is dropped and no exception is raised.
        /// </summary>
        private static void SetIsLoaded(EditProfileViewModel a, bool b)
        {
            var value = a;
            if (value != null)
            {
                value.IsLoaded = b;
            }
        }
        /// <summary>
        /// The view model itself owns IsLoaded, so it is the object returned here; the other
        /// one-step Source methods below do the same.
        /// </summary>
        private static object IsLoadedSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Read-only path: Cards has a getter but no matching setter, so the view can read the card
        /// collection but never replace it.
        /// </summary>
        private static ValueTuple<ObservableRangeCollection<PaymentCardControlViewModel>, bool> GetCards(EditProfileViewModel a)
        {
            var value = a;
            ObservableRangeCollection<PaymentCardControlViewModel> item1;
            bool item2;
            if (value == null)
            {
                ObservableRangeCollection<PaymentCardControlViewModel> value2;
                item1 = value2 = null;
                // value2 has just been set to null, so this comparison is always false, which
                // gives (null, false) when the view model is missing.
                item2 = value2 != null;
            }
            else
            {
                item1 = value.Cards;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object CardsSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Also read-only: no setter exists, so the full name is only shown and cannot be edited
        /// through this path.
        /// </summary>
        private static ValueTuple<string, bool> GetFirstAndLastName(EditProfileViewModel a)
        {
            var value = a;
            string item1;
            bool item2;
            if (value == null)
            {
                string value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.FirstAndLastName;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object FirstAndLastNameSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Returns the view model's NavigateToUrl command. The Email, Phone and ZipCode navigate
        /// getters read the same property, so all four paths hand out one shared command and differ
        /// only in name.
        /// </summary>
        private static ValueTuple<global::Brasavia.Mobile.App.Common.Commands.TapCommand<string>, bool> GetNameNavigateToUrl(EditProfileViewModel a)
        {
            var value = a;
            global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> item1;
            bool item2;
            if (value == null)
            {
                global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.NavigateToUrl;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object NameNavigateToUrlSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Paired with SetEmail, so edits made in the view flow back into the view model's Email.
        /// </summary>
        private static ValueTuple<string, bool> GetEmail(EditProfileViewModel a)
        {
            var value = a;
            string item1;
            bool item2;
            if (value == null)
            {
                string value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.Email;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        /// <summary>
        /// Null view model: the typed email is dropped silently and nothing throws.
        /// </summary>
        private static void SetEmail(EditProfileViewModel a, string b)
        {
            var value = a;
            if (value != null)
            {
                value.Email = b;
            }
        }
        private static object EmailSource(EditProfileViewModel a)
        {
            return a;
        }

        private static ValueTuple<global::Brasavia.Mobile.App.Common.Commands.TapCommand<string>, bool> GetEmailNavigateToUrl(EditProfileViewModel a)
        {
            var value = a;
            global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> item1;
            bool item2;
            if (value == null)
            {
                global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.NavigateToUrl;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object EmailNavigateToUrlSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Phone works the same way as Email: a getter, a setter that skips a null view model, and
        /// a Source method.
        /// </summary>
        private static ValueTuple<string, bool> GetPhone(EditProfileViewModel a)
        {
            var value = a;
            string item1;
            bool item2;
            if (value == null)
            {
                string value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.Phone;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        private static void SetPhone(EditProfileViewModel a, string b)
        {
            var value = a;
            if (value != null)
            {
                value.Phone = b;
            }
        }
        private static object PhoneSource(EditProfileViewModel a)
        {
            return a;
        }

        private static ValueTuple<global::Brasavia.Mobile.App.Common.Commands.TapCommand<string>, bool> GetPhoneNavigateToUrl(EditProfileViewModel a)
        {
            var value = a;
            global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> item1;
            bool item2;
            if (value == null)
            {
                global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.NavigateToUrl;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object PhoneNavigateToUrlSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// ZipCode follows the same read/write pattern; the value stays a string and is not parsed
        /// or checked here.
        /// </summary>
        private static ValueTuple<string, bool> GetZipCode(EditProfileViewModel a)
        {
            var value = a;
            string item1;
            bool item2;
            if (value == null)
            {
                string value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.ZipCode;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        private static void SetZipCode(EditProfileViewModel a, string b)
        {
            var value = a;
            if (value != null)
            {
                value.ZipCode = b;
            }
        }
        private static object ZipCodeSource(EditProfileViewModel a)
        {
            return a;
        }

        private static ValueTuple<global::Brasavia.Mobile.App.Common.Commands.TapCommand<string>, bool> GetZipCodeNavigateToUrl(EditProfileViewModel a)
        {
            var value = a;
            global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> item1;
            bool item2;
            if (value == null)
            {
                global::Brasavia.Mobile.App.Common.Commands.TapCommand<string> value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.NavigateToUrl;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object ZipCodeNavigateToUrlSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Stores has a setter as well, so the view can assign a whole new collection to the view
        /// model as well as read it.
        /// </summary>
        private static ValueTuple<ObservableRangeCollection<Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel>, bool> GetStores(EditProfileViewModel a)
        {
            var value = a;
            ObservableRangeCollection<Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel> item1;
            bool item2;
            if (value == null)
            {
                ObservableRangeCollection<Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel> value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.Stores;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        private static void SetStores(EditProfileViewModel a, ObservableRangeCollection<Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel> b)
        {
            var value = a;
            if (value != null)
            {
                value.Stores = b;
            }
        }
        private static object StoresSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Returns the current store choice. A view model whose SelectedStore is null gives (null,
        /// true), because the path was followed and the value happens to be empty. A missing view
        /// model gives (null, false).
        /// </summary>
        private static ValueTuple<Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel, bool> GetSelectedStore(EditProfileViewModel a)
        {
            var value = a;
            Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel item1;
            bool item2;
            if (value == null)
            {
                Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.SelectedStore;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        /// <summary>
        /// Stores the store picked in the view; with a null view model the choice is lost.
        /// </summary>
        private static void SetSelectedStore(EditProfileViewModel a, Brasavia.Mobile.App.Business.Common.Service.Store.StoreModel b)
        {
            var value = a;
            if (value != null)
            {
                value.SelectedStore = b;
            }
        }
        private static object SelectedStoreSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Two-step path PaymentDetails.StoreBoxIsConnected. With the view model and PaymentDetails
        /// both present and the flag true, the result is (true, true). If PaymentDetails is null,
        /// the result is (false, false), and the same happens when the view model is null.
        /// </summary>
        private static ValueTuple<bool, bool> GetStoreBoxIsConnectedFirst(EditProfileViewModel a)
        {
            var value = a;
            bool value2;
            bool item1;
            bool item2;
            if (value != null)
            {
                var value21 = value.PaymentDetails;
                // The second step has its own null check, so a view model without payment details
                // reports "not found" and does not throw.
                if (value21 != null)
                {
                    item1 = value21.StoreBoxIsConnected;
                    value2 = true;
                    item2 = value2;
                }
                else
                {
                    bool value3;
                    item1 = (value3 = false);
                    item2 = value3;
                }
            }
            else
            {
                bool value4;
                item1 = (value4 = false);
                item2 = value4;
            }
            return ValueTuple.Create(item1, item2);
        }

        /// <summary>
        /// The write reaches StoreBoxIsConnected only when both the view model and its
        /// PaymentDetails are non-null; otherwise it is skipped.
        /// </summary>
        private static void SetStoreBoxIsConnectedFirst(EditProfileViewModel a, bool b)
        {
            var value = a;
            if (value != null)
            {
                var value2 = value.PaymentDetails;
                if (value2 != null)
                {
                    value2.StoreBoxIsConnected = b;
                }
            }
        }
        private static object StoreBoxIsConnectedFirstSource(EditProfileViewModel a)
        {
            return a;
        }
        /// <summary>
        /// Returns the object in the middle of the path, which owns StoreBoxIsConnected. The view
        /// model and the payment details are thus both available as separate owners along the path.
        /// </summary>
        private static object StoreBoxIsConnectedFirstPaymentDetailsSource(EditProfileViewModel a)
        {
            return a.PaymentDetails;
        }

        /// <summary>
        /// Reads and writes the same PaymentDetails.StoreBoxIsConnected as the First and Third
        /// sets. Three bindings therefore share one flag, and a change made through any of them is
        /// seen by the others.
        /// </summary>
        private static ValueTuple<bool, bool> GetStoreBoxIsConnectedSecond(EditProfileViewModel a)
        {
            var value = a;
            bool value2;
            bool item1;
            bool item2;
            if (value != null)
            {
                var value21 = value.PaymentDetails;
                if (value21 != null)
                {
                    item1 = value21.StoreBoxIsConnected;
                    value2 = true;
                    item2 = value2;
                }
                else
                {
                    bool value3;
                    item1 = (value3 = false);
                    item2 = value3;
                }
            }
            else
            {
                bool value4;
                item1 = (value4 = false);
                item2 = value4;
            }
            return ValueTuple.Create(item1, item2);
        }

        private static void SetStoreBoxIsConnectedSecond(EditProfileViewModel a, bool b)
        {
            var value = a;
            if (value != null)
            {
                var value2 = value.PaymentDetails;
                if (value2 != null)
                {
                    value2.StoreBoxIsConnected = b;
                }
            }
        }
        private static object StoreBoxIsConnectedSecondSource(EditProfileViewModel a)
        {
            return a;
        }
        private static object StoreBoxIsConnectedSecondPaymentDetailsSource(EditProfileViewModel a)
        {
            return a.PaymentDetails;
        }

        /// <summary>
        /// Third copy of the same two-step path; it behaves exactly like the First and Second
        /// getters and setters.
        /// </summary>
        private static ValueTuple<bool, bool> GetStoreBoxIsConnectedThird(EditProfileViewModel a)
        {
            var value = a;
            bool value2;
            bool item1;
            bool item2;
            if (value != null)
            {
                var value21 = value.PaymentDetails;
                if (value21 != null)
                {
                    item1 = value21.StoreBoxIsConnected;
                    value2 = true;
                    item2 = value2;
                }
                else
                {
                    bool value3;
                    item1 = (value3 = false);
                    item2 = value3;
                }
            }
            else
            {
                bool value4;
                item1 = (value4 = false);
                item2 = value4;
            }
            return ValueTuple.Create(item1, item2);
        }

        private static void SetStoreBoxIsConnectedThird(EditProfileViewModel a, bool b)
        {
            var value = a;
            if (value != null)
            {
                var value2 = value.PaymentDetails;
                if (value2 != null)
                {
                    value2.StoreBoxIsConnected = b;
                }
            }
        }
        private static object StoreBoxIsConnectedThirdSource(EditProfileViewModel a)
        {
            return a;
        }
        private static object StoreBoxIsConnectedThirdPaymentDetailsSource(EditProfileViewModel a)
        {
            return a.PaymentDetails;
        }

        /// <summary>
        /// Returns the payment-details object itself; there is no setter, so the view cannot swap
        /// it for another.
        /// </summary>
        private static ValueTuple<PaymentCardViewModel, bool> GetPaymentDetails(EditProfileViewModel a)
        {
            var value = a;
            PaymentCardViewModel item1;
            bool item2;
            if (value == null)
            {
                PaymentCardViewModel value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.PaymentDetails;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object PaymentDetailsSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Returns the DeleteCustomer command; the path is read-only, and a null view model gives
        /// (null, false).
        /// </summary>
        private static ValueTuple<global::Brasavia.Mobile.App.Common.Commands.TapCommand, bool> GetDeleteCustomer(EditProfileViewModel a)
        {
            var value = a;
            global::Brasavia.Mobile.App.Common.Commands.TapCommand item1;
            bool item2;
            if (value == null)
            {
                global::Brasavia.Mobile.App.Common.Commands.TapCommand value2;
                item1 = (value2 = null);
                item2 = value2 != null;
            }
            else
            {
                item1 = value.DeleteCustomer;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }
        private static object DeleteCustomerSource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// IsBusy uses the same (value, found) scheme as IsLoaded: a null view model gives (false,
        /// false).
        /// </summary>
        private static ValueTuple<bool, bool> GetIsBusy(EditProfileViewModel a)
        {
            var value = a;
            bool item1;
            bool item2;
            if (value == null)
            {
                bool value2;
                item1 = (value2 = false);
                item2 = value2;
            }
            else
            {
                item1 = value.IsBusy;
                item2 = true;
            }
            return ValueTuple.Create(item1, item2);
        }

        /// <summary>
        /// Lets the view write IsBusy back; the write is ignored when the view model is null.
        /// </summary>
        private static void SetIsBusy(EditProfileViewModel a, bool b)
        {
            var value = a;
            if (value != null)
            {
                value.IsBusy = b;
            }
        }
        private static object IsBusySource(EditProfileViewModel a)
        {
            return a;
        }

        /// <summary>
        /// Builds the content for each item of a payment-card list. Every call creates a separate
        /// control, so no two items share one.
        /// </summary>
        private sealed class PaymentCardItemTemplate
        {
            internal object[] parentValues;
            internal EditProfileView root;
            internal object LoadDataTemplate()
            {
                // A new PaymentCardControl on each call; a shared instance could sit in only one
                // place in the visual tree.
                var ___xfCore_generated_t = new PaymentCardControl();
                // Records the XAML file and the position of this element for visual diagnostics
                // tools.
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(___xfCore_generated_t, new global::System.Uri("Features\\Profile\\Pages\\EditProfile\\EditProfileView.xaml" + ";assembly=" + "Brasavia.Mobile.App", global::System.UriKind.RelativeOrAbsolute), 110, 34);
                // A fresh NameScope for each card keeps names inside one card from clashing with
                // the page or with other cards.
                NameScope.SetNameScope(___xfCore_generated_t, new NameScope());
                return ___xfCore_generated_t;
            }
        }
        #pragma warning restore 0169

    }
}
