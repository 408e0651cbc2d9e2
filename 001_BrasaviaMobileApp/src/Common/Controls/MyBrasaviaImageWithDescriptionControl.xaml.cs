/*
 * Holds a language-dependent image name, its width and a description as bindable properties on a
 * StackLayout. The image and width defaults are read from the selected language code once, when
 * the static fields initialize. After that, each change to BrasaviaImage makes OnPropertyChanged
 * replace the width with the value for the language selected at that moment.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brasavia.Mobile.App;
using Brasavia.Mobile.App.Common.Controls.Svg;

namespace Brasavia.Mobile.App.Common.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBrasaviaImageWithDescriptionControl : StackLayout
    {
        public MyBrasaviaImageWithDescriptionControl()
        {
            // Builds the children declared in the compiled XAML, so it must run before they are
            // used.
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            // The base call raises PropertyChanged for the changed property first, so a width
            // change below is announced separately afterwards.
            base.OnPropertyChanged(propertyName);

            // Any width set earlier is overwritten whenever the image changes. The new width comes
            // from the current language, not from the image assigned. The string must match the
            // name registered for BrasaviaImageProperty.
            if (propertyName == "BrasaviaImage")
            {
                BrasaviaImageWidth = AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(ViewModelLocator.Settings.SelectedLanguageCode);
            }
        }

        /// <summary>
        /// A default value does not raise OnPropertyChanged, so a control that never sets the image
        /// keeps the default width from type initialization.
        /// </summary>
        public static readonly BindableProperty BrasaviaImageProperty = BindableProperty.Create("BrasaviaImage", typeof(string), typeof(MyBrasaviaImageWithDescriptionControl), AssetsHelper.GetMyBrasaviaBlueInlineImage(ViewModelLocator.Settings.SelectedLanguageCode), BindingMode.TwoWay);
        public string BrasaviaImage
        {
            get { return (string)GetValue(BrasaviaImageProperty); }
            set { SetValue(BrasaviaImageProperty, value); }
        }

        /// <summary>
        /// Pages that set BrasaviaImage after the width lose their width.
        /// </summary>
        public static readonly BindableProperty BrasaviaImageWidthProperty = BindableProperty.Create("BrasaviaImageWidth", typeof(Double), typeof(MyBrasaviaImageWithDescriptionControl), AssetsHelper.GetMyBrasaviaBlueInlineImageWidth(ViewModelLocator.Settings.SelectedLanguageCode), BindingMode.TwoWay);
        public Double BrasaviaImageWidth
        {
            get { return (Double)GetValue(BrasaviaImageWidthProperty); }
            set { SetValue(BrasaviaImageWidthProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create("Description", typeof(string), typeof(MyBrasaviaImageWithDescriptionControl), string.Empty, BindingMode.TwoWay);
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
    }
}
