namespace Brasavia.Mobile.App.Features.Profile.Controls
{
    /// <summary>
    /// A settings row showing a header and its value; the value can be set from code (edit profile).
    /// </summary>
    public class SettingsRowEditable : SettingsRowWithValue
    {
    }
}
