/*
 * Replaces the image's Source with a string property whose coerce callback converts each assigned
 * string into an ImageSource on the base Image. The string is tried in order as an embedded
 * resource, a non-file absolute URI, a local image file, then Base64 data, and the string itself
 * is returned unchanged.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Brasavia.Mobile.App.Common.Controls.Image
{
    public class CustomImage : Xamarin.Forms.Image
    {
        /// <summary>
        /// Conversion lives in the coerce callback, so it runs on every set, including from
        /// bindings.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create("Source", typeof(string), typeof(CustomImage), default, BindingMode.OneWay,
                null,
                null,
                null, SourceCoerceValue);

        public new string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        private static object SourceCoerceValue(BindableObject bindableObject, object value)
        {
            if (bindableObject is CustomImage self)
            {
                if (value == null)
                {
                    self.SetBaseSource(null);
                    return value;
                }

                if (value is string path && !string.IsNullOrWhiteSpace(path))
                {
                    if (path.StartsWith("resource://", StringComparison.OrdinalIgnoreCase))
                    {
                        //resource
                        self.SetBaseSource(ImageSource.FromResource(path.Substring(11), typeof(CustomImage).Assembly));
                        return value;
                    }

                    // File URIs are excluded here so absolute local paths reach the extension
                    // check below.
                    if (Uri.TryCreate(path, UriKind.Absolute, out var result) &&
                        result.Scheme != "file")
                    {
                        //Web resource
                        self.SetBaseSource(ImageSource.FromUri(result));
                        return value;
                    }

                    // EndsWith here is case-sensitive, so "photo.JPG" falls through to Base64
                    // decoding.
                    if (path.EndsWith(".jpg") || path.EndsWith(".png") || path.EndsWith(".svg"))
                    {
                        //Localfile 
                        self.SetBaseSource(ImageSource.FromFile(path));
                        return value;
                    }

                    //Base64, a bad Base64 string was crashing the app.
                    try
                    {
                        var byteArray = Convert.FromBase64String(path);
                        var stream = new MemoryStream(byteArray);
                        // The factory returns the same stream instance on each call.
                        var source = ImageSource.FromStream(() => stream);
                        self.SetBaseSource(source);
                        return value;
                    }
                    catch (Exception e) //Invalid data would crash the app.
                    {
                        ViewModelLocator.Logger.TrackError(e);
                        return value;
                    }

                    
                }
            }

            // Empty or whitespace strings leave the base Source as it was.
            return value;
        }

        private void SetBaseSource(ImageSource source)
        {
            // The inherited Source is hidden by the new string property, so it must be reached
            // through base.
            base.Source = source;
        }
    }
}
