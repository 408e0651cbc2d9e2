/*
 * Holds fixed names for tracking events, grouped by app area, as get-only static strings set once
 * when the class is first used, so every reader gets the same text. Callers receive the value
 * text, not the property name, so editing a value changes what they get, while renaming a property
 * does not. AccessToken and SelectedStore are different: they have setters and no initial value,
 * so they are mutable state shared across the app and stay null until some code assigns them.
 */
namespace Brasavia.Mobile.App.Features.Information.Pages.Tracking
{
    public static class InformationTrackingClickEvents
    {
        #region General events

        /// <summary>
        /// Values in this group are lowercase hyphenated keys, except
        /// ApplicationProblemsMyBrasavia, which is a phrase with spaces and capitals.
        /// </summary>
        public static string ApplicationProblems { get; } = "digitalkvitto-felrapport";
        public static string ApplicationProblemsProject { get; } = "appfel-projektering";
        public static string ApplicationProblemsStore { get; } = "appfel-butik";
        public static string ApplicationProblemsMyBrasavia { get; } = "Felrapport Mitt Brasavia";

        public static string JourneyReceipt { get; } = "digitalkvitto-jmf";
        /// <summary>
        /// Its value differs from JourneyReceipt's by one letter, so the two must stay distinct
        /// strings.
        /// </summary>
        public static string JourneyReceipts { get; } = "digitalakvitto-jmf";
        public static string BonusPurchases { get; } = "bonus-egenskap";
        public static string SupportHelp { get; } = "mer-hjalp";

        #endregion

        #region My Brasavia events
        public static string ChangeAccount { get; } = "Byt kontouppgifter";
        public static string RetailPartnerOffers { get; } = "Partneranbud";
        public static string SignOut { get; } = "Logga ut";
        public static string Signup { get; } = "Skapa konto";
        public static string Login { get; } = "Logga in";
        public static string MyBrasavia { get; } = "Mitt Brasavia";

        #endregion

        #region Receipts events

        public static string BuyAgainSingleProduct { get; } = "Köp igen vy kvitto (Enstaka produkt)";
        public static string BuyAll { get; } = "Köp igen vy kvitto (Alla produkter)";
        public static string CopyOrEmailImage { get; } = "Kopiera som bild / E-post";
        public static string SearchItem { get; } = "Sök artikel";
        public static string MyReceipt { get; } = "Mina kvitton";

        #endregion

        #region Restock events
        public static string SentRestockRequest { get; } = "Varan ska beställas";
        public static string CancelRestockRequest { get; } = "Avbryt beställning";
        #endregion

        #region Datascanner events

        /// <summary>
        /// These are lowercase English keys, unlike the phrases in the groups around them.
        /// </summary>
        public static string DatascannerQRCode { get; } = "qr_code";
        public static string DatascannerBarCode { get; } = "barcode";
        public static string ScanningEvent { get; } = "scanning";

        #endregion

        #region Journey page events

        public static string OpenInformationPage { get; } = "Öppna kundinformation";
        public static string CloseInformationPage { get; } = "Stäng kundinformation";
        public static string OpenQuestionPage { get; } = "Öppna vanliga frågor";
        public static string CloseQuestionPage { get; } = "Stäng vanliga frågor";
        public static string OpenHelpPage { get; } = "Öppna behöver du hjälp";
        public static string CloseHelpPage { get; } = "Stäng behöver du hjälp";

        #endregion

        #region Sidebar menu events

        public static string OpenSideMenu { get; } = "Öppna sidomeny";
        public static string CloseSideMenu { get; } = "Stäng sidomeny";
        public static string ShowTrackingInformation { get; } = "Visa information om spårning";
        public static string Help { get; } = "Mer hjälp";
        /// <summary>
        /// Settable and null until assigned. A single value is shared by every reader in the
        /// process.
        /// </summary>
        public static string AccessToken { get; set; }

        #endregion

        #region Store events

        public static string UpdateStore { get; } = "Uppdatera butik";
        public static string DiscardAssortmentStoreUpdate { get; } = "Avbryt uppdatera aktuell butik";
        public static string DiscardCurrentStore { get; } = "Avbryt ändring av butik";
        /// <summary>
        /// Same shape as AccessToken: settable, null at start, one value shared across the app.
        /// </summary>
        public static string SelectedStore { get; set; }

        #endregion

        #region My payments
        public static string MyPayments { get; } = "Mina betalningar";
        #endregion

        #region Support

        public static string OpenLinkEvent { get; } = "Öppna länk";
        /// <summary>
        /// The iOS and Android call events have separate values.
        /// </summary>
        public static string IosCallCustomerCareEvent { get; } = "Gå till iOS ringer";
        public static string AndroidCallCustomerCareEvent { get; } = "Gå till telefon";
        public static string CloseCallPage { get; } = "Avbryt ringning";
        #endregion
    }
}
