/*
 * Sends events and the user id to Firebase Analytics, converting a .NET parameter dictionary into
 * an Android Bundle. PutToBundle maps each value by its runtime type. It recurses for sequences of
 * dictionaries, which become an array list of nested bundles. An unsupported type, including a
 * null value, throws ArgumentOutOfRangeException, so one bad entry stops the whole event from
 * being logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.OS;
using Firebase.Analytics;
using Java.Lang;
using Plugin.CurrentActivity;
using Xamarin.Forms.Internals;
using Math = System.Math;

namespace Brasavia.Mobile.App.Droid.Services
{
    [Preserve(AllMembers = true)]
    public class FirebaseAnalyticsService : Common.Service.Logging.IFirebaseAnalyticsService
    {
        public void LogEvent(string name, IDictionary<string, object> parameters)
        {
            // Null parameters send the event with a null bundle, i.e. with no parameters.
            Bundle bundle = null;
            if (!(parameters is null))
            {
                bundle = new Bundle();
                foreach (var (key, value) in parameters)
                    PutToBundle(bundle, key, value);
            }

            var firebaseAnalytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            firebaseAnalytics.LogEvent(name, bundle);
        }

        public void SetUserId(string userId)
        {
            FirebaseAnalytics instance = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);
            instance.SetUserId(userId);
        }

        private void PutToBundle(Bundle bundle, string name, object value)
        {
            switch (value)
            {
                case bool v:
                    bundle.PutBoolean(name, v);
                    break;

                // Bundle's byte type is signed, so a .NET byte is widened to short to keep values
                // such as 200 intact.
                case byte v:
                    bundle.PutShort(name, v);
                    break;

                case sbyte v:
                    bundle.PutByte(name, v);
                    break;

                case short v:
                    bundle.PutShort(name, v);
                    break;

                // Each unsigned type moves up one signed size so large values keep their sign,
                // e.g. uint 3000000000 is stored as a long.
                case ushort v:
                    bundle.PutInt(name, v);
                    break;

                case int v:
                    bundle.PutInt(name, v);
                    break;

                case uint v:
                    bundle.PutLong(name, v);
                    break;

                case long v:
                    bundle.PutLong(name, v);
                    break;

                case ulong v:
                    // ulong has no larger Bundle type, so values above long.MaxValue, e.g. 2^63,
                    // throw instead of wrapping negative.
                    if (v > long.MaxValue)
                        throw new OverflowException();
                    bundle.PutLong(name, (long)v);
                    break;

                case float v:
                    bundle.PutFloat(name, v);
                    break;

                case double v:
                    bundle.PutDouble(name, v);
                    break;

                case decimal v:
                    // Converting decimal to double can lose digits beyond about 15 to 17
                    // significant figures.
                    bundle.PutDouble(name, (double)v);
                    break;

                case string v:
                    bundle.PutString(name, v);
                    break;

                // Strings are matched by the case before this one. Here each dictionary becomes
                // its own Bundle, e.g. two dictionaries give a two-item list under the key.
                case IEnumerable<IDictionary<string, object>> v:
                    Android.Runtime.JavaList<IParcelable> parcelables = new Android.Runtime.JavaList<IParcelable>();
                    foreach (var dictionary in v)
                    {
                        var parameterBundle = new Bundle();
                        foreach (var (key, value2) in dictionary)
                            PutToBundle(parameterBundle, key, value2);
                        parcelables.Add(parameterBundle);
                    }
                    bundle.PutParcelableArrayList(name, parcelables);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(value), $"{value?.GetType().FullName ?? "null"} is not supported");
            }
        }
    }
}
