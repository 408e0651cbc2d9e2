/*
 * Backs a profile section that shows the app version and a debug flag, and offers two tap
 * commands: one wipes user settings, secure user settings and then the user account cache; the
 * other clears the local machine cache. The title stays empty, even after a language change.
 */
using System;
using System.Reactive.Linq;
using Brasavia.Mobile.App.Common.Commands;
using Brasavia.Mobile.App.Common.Dev;
using Brasavia.Mobile.App.Common.Service.Cache;
using Brasavia.Mobile.App.Common.Service.Cache.User;
using Xamarin.Essentials;

namespace Brasavia.Mobile.App.Features.Profile.Sections
{
    public class AppInfoSectionViewModel : ProfileSectionBase
    {
        private readonly ILocalMachineCache _cache;
        private readonly IUserAccountCache _userCache;

        private TapCommand _clearUserData;
        private TapCommand _clearCache;

        public AppInfoSectionViewModel(ILocalMachineCache cache, IUserAccountCache userCache)
        {
            _cache = cache;
            _userCache = userCache;

            Title = string.Empty;
        }

        public string VersionNumberLabel => AppInfo.VersionString;
 
        public bool IsDebugMode => DeveloperTool.DebugMode;

        /// <summary>
        /// The command is built on first read and then reused, so the getter returns the same
        /// instance each time. Both settings calls run before the cache wipe is awaited.
        /// </summary>
        public TapCommand ClearUserData => _clearUserData ?? (_clearUserData = new TapCommand(async () =>
        {
            Settings.ClearUserSettings();
            Settings.ClearSecureUserSettings();
            await _userCache.ClearAllAsync();

        }));
        
        public TapCommand ClearCache => _clearCache ?? (_clearCache = new TapCommand(async () =>
        {
            await _cache.ClearAsync();
        }));

        /// <summary>
        /// Mirrors the constructor so a language change never leaves a non-empty title.
        /// </summary>
        protected override void InternalOnLanguageChanged()
        {
            Title = string.Empty;
        }
    }
}
