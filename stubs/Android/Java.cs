// Stands in for the Java runtime bindings of Mono.Android (Java.Lang, Java.Util, Java.Math, Java.Interop),
// Android.Runtime, Xamarin.Android.Net and the part of Mono.Android's base library that netstandard2.0 lacks:
// plain .NET objects with the members the Android head calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Java.Interop
{
    public interface IJavaPeerable : IDisposable { }
}

namespace Java.Lang
{
    public class Object : global::Android.Runtime.IJavaObject, Java.Interop.IJavaPeerable
    {
        internal object Value;
        public Object() { }
        internal Object(object value) { Value = value; }
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); IsDisposed = true; }
        protected virtual void Dispose(bool disposing) { }
        public override string ToString() => Value?.ToString() ?? base.ToString();
        public static implicit operator Object(string value) => value == null ? null : new Object(value);
    }

    public sealed class Class : Object
    {
        public Type Type { get; private set; }
        public static Class FromType(Type type) => new Class { Type = type };
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string name;
        Locale(string name) { this.name = name; }
        // The device's locale is this machine's culture, written the Java way (en_US).
        public static Locale Default
        {
            get
            {
                var n = CultureInfo.CurrentCulture.Name;
                return new Locale(string.IsNullOrEmpty(n) ? "en_US" : n.Replace('-', '_'));
            }
        }
        public override string ToString() => name;
    }

    public class Currency : Java.Lang.Object
    {
        public string CurrencyCode { get; private set; }
        public static Currency GetInstance(string currencyCode)
        {
            if (currencyCode == null)
                throw new ArgumentNullException(nameof(currencyCode));
            if (!Regex.IsMatch(currencyCode, "^[A-Z]{3}$"))
                throw new ArgumentException("Not an ISO 4217 currency code: " + currencyCode);
            return new Currency { CurrencyCode = currencyCode };
        }
        public override string ToString() => CurrencyCode;
    }
}

namespace Java.Math
{
    public class BigDecimal : Java.Lang.Object
    {
        public double DoubleValue { get; private set; }
        public static BigDecimal ValueOf(double value) => new BigDecimal { DoubleValue = value };
        public override string ToString() => DoubleValue.ToString(CultureInfo.InvariantCulture);
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // What the runtime does with an exception that reaches Java code: offers it to the handlers.
        public static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }

    public class JavaList<T> : List<T> { }
}

namespace System.Collections.Generic
{
    // Mono.Android's base library has KeyValuePair<TKey, TValue>.Deconstruct, which netstandard2.0 lacks.
    public static class KeyValuePairDeconstruction
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}

namespace Xamarin.Android.Net
{
    // The Android TLS stack; on this machine the runtime's own handler does the work.
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler { }
}
