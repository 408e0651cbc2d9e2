/*
 * Implements a collapsible section view with an optional header, title, expand icon, bottom border
 * and hosted body content. Each bindable property registers a coerce callback that, as a value is
 * set, pushes it straight into named elements from the XAML part (grid rows, label, body
 * container) and returns the value unchanged. Setting Expanded, directly or through a tap, runs
 * ShowSection. The first such set shows or hides the body instantly; later ones animate the icon
 * and fade the body in, executing ExpandCommand when opening. IsExpandable only takes effect on
 * Android.
 */
using Brasavia.Mobile.App.Common.Controls.Svg;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Common.Controls
{
		[XamlCompilation(XamlCompilationOptions.Compile)]
		public partial class SectionControl : ContentView
		{
				public static readonly BindableProperty BodyContentProperty =
						BindableProperty.Create(
								propertyName: nameof(BodyContent),
								returnType: typeof(ContentView),
								declaringType: typeof(SectionControl),
								defaultValue: null, 
								propertyChanged: null, 
								coerceValue: BodyContentCoerceValue);

				public ContentView BodyContent
				{
						get { return (ContentView)GetValue(BodyContentProperty); }
						set { SetValue(BodyContentProperty, value); }
				}

				/// <summary>
				/// Runs on each set of BodyContent. A ContentView value replaces BodyView's
				/// content, while null or any other type leaves the previous content in place. The
				/// value is returned unchanged, so coercion never alters what is stored.
				/// </summary>
				static object BodyContentCoerceValue(BindableObject bindableObject, object value)
				{
						if (bindableObject != null)
						{
								if ((value as ContentView) != null)
								{
										SectionControl SectionControl = (SectionControl)bindableObject;

										SectionControl.BodyView.Content = (View)value;
								}
						}

						return value;
				}

				public static readonly BindableProperty ShowBorderProperty =
						BindableProperty.Create(
								propertyName: nameof(ShowBorder),
								returnType: typeof(bool),
								declaringType: typeof(SectionControl),
								defaultValue: true, 
								propertyChanged: null, 
								coerceValue: ShowBorderCoerceValue);

				public bool ShowBorder
				{
						get { return (bool)GetValue(ShowBorderProperty); }
						set { SetValue(ShowBorderProperty, value); }
				}

				/// <summary>
				/// True gives the border row a height of 1 and shows the border control. False
				/// collapses the row to 0 and hides the control, so no empty space remains.
				/// </summary>
				static object ShowBorderCoerceValue(BindableObject bindableObject, object value)
				{
						if (bindableObject != null)
						{
								if (value is bool)
								{
										bool visible = (bool)value;

										SectionControl sc = (SectionControl)bindableObject;

										if (visible)
										{
												sc.BorderRowInstance.Height = new GridLength(1);
												sc.BorderControlInstance.IsVisible = true;
										}
										else
										{
												sc.BorderRowInstance.Height = new GridLength(0);
												sc.BorderControlInstance.IsVisible = false;
										}

								}
						}
						return value;
				}

				public static readonly BindableProperty ExpandCommandProperty =
						BindableProperty.Create(
								propertyName: nameof(ExpandCommand),
								returnType: typeof(RelayCommand),
								declaringType: typeof(SectionControl),
								defaultValue: null, 
								propertyChanged: null);

				public RelayCommand ExpandCommand
				{
						get { return (RelayCommand)GetValue(ExpandCommandProperty); }
						set { SetValue(ExpandCommandProperty, value); }
				}

				public static readonly BindableProperty TitleProperty =
						BindableProperty.Create(
								propertyName: nameof(Title),
								returnType: typeof(string),
								declaringType: typeof(SectionControl),
								defaultValue: null, 
								propertyChanged: null, 
								coerceValue: TitleCoerceValue);
				public string Title
				{
						get { return (string)GetValue(TitleProperty); }
						set { SetValue(TitleProperty, value); }
				}

				/// <summary>
				/// A null title leaves SubjectLabel's text as it was.
				/// </summary>
				static object TitleCoerceValue(BindableObject bindableObject, object value)
				{
						if (bindableObject != null)
						{
								if ((value as string) != null)
								{
										((SectionControl)bindableObject).SubjectLabel.Text = value.ToString();
								}
						}
						return value;
				}

				public static readonly BindableProperty ExpandedProperty =
						BindableProperty.Create(
								propertyName: nameof(Expanded),
								returnType: typeof(bool),
								declaringType: typeof(SectionControl),
								defaultValue: null, 
								propertyChanged: null, 
								coerceValue: ExpandedCoerceValue);
				public bool Expanded
				{
						get
						{ return (bool)GetValue(ExpandedProperty); }
						set
						{
								SetValue(ExpandedProperty, value);
						}
				}

				/// <summary>
				/// Starts false, so the first Expanded set is instant. The Expanded coerce callback
				/// sets it true after every ShowSection call, and from then on animation and
				/// ExpandCommand are enabled.
				/// </summary>
				public bool NotFirstTimeExpanded { get; set; }

				static object ExpandedCoerceValue(BindableObject bindableObject, object value)
				{
						if (bindableObject != null)
						{
								if (value is bool)
								{
										SectionControl sc = ((SectionControl)bindableObject);

										// ShowSection must run before the flag is set, so that it
										// still sees the first-time state.
										sc.ShowSection((bool)value);

										sc.NotFirstTimeExpanded = true;
								}
						}
						return value;
				}

				public static readonly BindableProperty IsExpandableProperty =
						BindableProperty.Create(
								propertyName: nameof(IsExpandable),
								returnType: typeof(bool),
								declaringType: typeof(SectionControl),
								defaultValue: true, 
								propertyChanged: null, 
								coerceValue: IsExpandableCoerceValue);

				public bool IsExpandable
				{
						get { return (bool)GetValue(IsExpandableProperty); }
						set { SetValue(IsExpandableProperty, value); }
				}

				/// <summary>
				/// Only on Android does this show or hide the expand icon; other platforms keep the
				/// icon as laid out.
				/// </summary>
				static object IsExpandableCoerceValue(BindableObject bindableObject, object value)
				{
						if (Device.RuntimePlatform == Device.Android && bindableObject != null)
						{
								if (value is bool)
								{
										((SectionControl)bindableObject).ExpandIconControl.IsVisible = (bool)value;
								}
						}
						return value;
				}



				public static readonly BindableProperty ShowHeaderProperty =
									BindableProperty.Create(
											propertyName: nameof(ShowHeader),
											returnType: typeof(bool),
											declaringType: typeof(SectionControl),
											defaultValue: true, 
											propertyChanged: null, 
											coerceValue: ShowHeaderCoerceValue);

				public bool ShowHeader
				{
						get { return (bool)GetValue(ShowHeaderProperty); }
						set { SetValue(ShowHeaderProperty, value); }
				}

				/// <summary>
				/// True sets the header row to a fixed height of 48 and false sets it to 0, which
				/// hides the header without removing it.
				/// </summary>
				static object ShowHeaderCoerceValue(BindableObject bindableObject, object value)
				{
						if (bindableObject != null)
						{
								if (value is bool)
								{
										bool visible = (bool)value;

										SectionControl sc = (SectionControl)bindableObject;

										if (visible)
										{
												sc.HeaderRowInstance.Height = new GridLength(48);

										}
										else
										{
												sc.HeaderRowInstance.Height = new GridLength(0);

										}

								}
						}
						return value;
				}
				public SectionControl()
				{
						InitializeComponent();
				}

				/// <summary>
				/// Expanding after the first time executes ExpandCommand, rotates the icon to 0
				/// degrees over 100 ms, and fades the body from opacity 0 to 1 over 250 ms. The
				/// first expansion only makes the body visible. Collapsing rotates the icon to -90
				/// degrees (0 ms the first time, 100 ms afterwards) and hides the body at once.
				/// </summary>
				public void ShowSection(bool show)
				{
						uint animateDuration = NotFirstTimeExpanded ? (uint)100 : (uint)0;

						if (show == true)
						{
								if (NotFirstTimeExpanded)
								{
										ExpandCommand?.Execute(null);
										ExpandIconControl.RotateTo(0, animateDuration);
										// Opacity is zeroed before the body is made visible so the
										// fade starts from transparent instead of briefly showing
										// it fully opaque.
										BodyView.Opacity = 0;
										BodyView.IsVisible = true;
										BodyView.FadeTo(1, 250);
								}
								else
								{
										BodyView.IsVisible = true;
								}
						}
						else
						{
								ExpandIconControl.RotateTo(-90, animateDuration);
								BodyView.IsVisible = false;
						}

				 }

				void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
				{
						// On Android a non-expandable section ignores taps. On other platforms
						// every tap toggles Expanded, regardless of IsExpandable.
						if (Device.RuntimePlatform == Device.Android && !IsExpandable)
						{
								return;
						}


						// The toggled value always differs from the current one, so the setter's
						// coerce callback runs and calls ShowSection.
						Expanded = !Expanded;
				}
		}



}
