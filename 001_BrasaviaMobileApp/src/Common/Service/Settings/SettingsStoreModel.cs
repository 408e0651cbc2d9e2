/*
 * Selected store as SettingsService serializes it to JSON in preferences.
 */
namespace Brasavia.Mobile.App.Common.Service.Settings
{
    public class SettingsStoreModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string OpeningHoursToday { get; set; }
    }
}
