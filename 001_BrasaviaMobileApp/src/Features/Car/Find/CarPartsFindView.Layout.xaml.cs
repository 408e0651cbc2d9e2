/*
 * Builds the car-parts search page in code. It binds the page to the "CarPartsFind" entry of the
 * application "Locator" resource and adds styles and five row templates to the page resources. The
 * templates go into a CarPartItemDataTemplateSelector, which serves as the item template of a list
 * bound to "Items". Taps on rows run the "Select" command. The list header holds an information
 * banner and car info, both visible only while IsMainView is true. Both category row kinds come
 * from one method, whose flag switches between a name-plus-service-text layout and a name-only
 * layout.
 */
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Common.Behaviors;
using Brasavia.Mobile.App.Common.Controls;
using Brasavia.Mobile.App.Common.Controls.Car;
using Brasavia.Mobile.App.Common.Controls.Image;
using Brasavia.Mobile.App.Common.Controls.Navigation;
using Brasavia.Mobile.App.Common.Controls.Svg;
using Brasavia.Mobile.App.Common.Service.Localization;
using Brasavia.Mobile.App.Features.Car.Find.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brasavia.Mobile.App.Features.Car.Find
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarPartsFindView : LorderenBaseContentPage<CarPartsFindViewModel>
	{
		public CarPartsFindView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// CreateCategoryRow looks up CircleImageStyle and LorderenTopCategoryLabelStyle by the
		/// keys registered here, so a key renamed here must be renamed there too.
		/// </summary>
		private void InitializeComponent()
		{
			var appResources = Application.Current.Resources;

			@this = this;

			SetBinding(BindingContextProperty, new Binding("CarPartsFind", source: appResources["Locator"]));
			Style = (Style)appResources["BasePageStyle"];

			var topCategoryLabelStyle = new Style(typeof(Label))
			{
				BasedOn = (Style)appResources["MyriadProSemiboldLabelStyle"]
			};
			topCategoryLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 20d });
			Resources.Add("LorderenTopCategoryLabelStyle", topCategoryLabelStyle);

			var circleImageFrameStyle = new Style(typeof(Frame));
			circleImageFrameStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(4d) });
			circleImageFrameStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 50d });
			circleImageFrameStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d });
			circleImageFrameStyle.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 25f });
			circleImageFrameStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
			circleImageFrameStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
			circleImageFrameStyle.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
			circleImageFrameStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.IsClippedToBoundsProperty, Value = true });
			circleImageFrameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = appResources["BrasaviaGreyLight2Color"] });
			Resources.Add("CircleImageFrameStyle", circleImageFrameStyle);

			var circleImageStyle = new Style(typeof(CustomImage));
			circleImageStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 44d });
			circleImageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 44d });
			circleImageStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			circleImageStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			circleImageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = appResources["BrasaviaGreyLight2Color"] });
			Resources.Add("CircleImageStyle", circleImageStyle);

			var arrowImageStyle = new Style(typeof(CustomSvgImage));
			arrowImageStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 16d });
			arrowImageStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 16d });
			Resources.Add("ArrowImageStyle", arrowImageStyle);

			var headerDataTemplate = new DataTemplate(CreateHeaderCell);
			Resources.Add("HeaderDataTemplate", headerDataTemplate);
			var topServiceCategoryDataTemplate = new DataTemplate(CreateTopServiceCategoryCell);
			Resources.Add("TopServiceCategoryDataTemplate", topServiceCategoryDataTemplate);
			var topCategoryDataTemplate = new DataTemplate(CreateTopCategoryCell);
			Resources.Add("TopCategoryDataTemplate", topCategoryDataTemplate);
			var categoryDataTemplate = new DataTemplate(CreateCategoryCell);
			Resources.Add("CategoryDataTemplate", categoryDataTemplate);
			var buttonDataTemplate = new DataTemplate(CreateButtonCell);
			Resources.Add("ButtonDataTemplate", buttonDataTemplate);

			var itemTemplateSelector = new CarPartItemDataTemplateSelector
			{
				ButtonTemplate = buttonDataTemplate,
				CategoryTemplate = categoryDataTemplate,
				HeaderTemplate = headerDataTemplate,
				TopCategoryTemplate = topCategoryDataTemplate,
				TopServiceCategoryTemplate = topServiceCategoryDataTemplate
			};
			Resources.Add("CarPartItemDataTemplateSelector", itemTemplateSelector);

			var listView = new CustomListView(ListViewCachingStrategy.RecycleElement);
			listView.HasUnevenRows = true;
			listView.ItemTemplate = itemTemplateSelector;
			listView.SetBinding(ListView.ItemsSourceProperty, "Items");
			listView.Style = (Style)appResources["ListViewStyle"];

			var header = new StackLayout
			{
				Style = (Style)appResources["ShadowViewStyle"]
			};

			var importantInfoGrid = new Grid
			{
				Padding = new Thickness(16d, 16d, 16d, 16d),
				BackgroundColor = (Color)appResources["BrasaviaMessageBlueLightColor"],
				ColumnSpacing = 16d
			};
			importantInfoGrid.SetBinding(VisualElement.IsVisibleProperty, "IsMainView");
			importantInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(24d) });
			importantInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			importantInfoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			importantInfoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var importantInfoTap = new TapGestureRecognizer();
			importantInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowImportantInfo");
			importantInfoGrid.GestureRecognizers.Add(importantInfoTap);

			var infoIcon = new CustomSvgImage();
			Grid.SetColumn(infoIcon, 0);
			infoIcon.ForegroundColor = (Color)appResources["BrasaviaMessageBlueColor"];
			infoIcon.HeightRequest = 24d;
			infoIcon.SetValue(CustomSvgImage.ResourceIdProperty, "Icons.icon__info.svg");
			infoIcon.VerticalOptions = LayoutOptions.Center;
			infoIcon.WidthRequest = 24d;
			importantInfoGrid.Children.Add(infoIcon);

			var importantInfoLabel = new Label();
			Grid.SetColumn(importantInfoLabel, 1);
			importantInfoLabel.LineBreakMode = LineBreakMode.WordWrap;
			importantInfoLabel.LineHeight = 1.3;
			importantInfoLabel.Style = (Style)appResources["NormalSizeLabelStyle"];
			importantInfoLabel.Text = (string)new TranslateExtension { Text = "CarPartsFindView_ImportantInformation" }.ProvideValue(null);
			importantInfoLabel.TextColor = (Color)appResources["BrasaviaMessageBlueColor"];
			importantInfoLabel.VerticalOptions = LayoutOptions.Center;
			importantInfoLabel.VerticalTextAlignment = TextAlignment.Center;
			importantInfoGrid.Children.Add(importantInfoLabel);

			var goToIcon = new CustomSvgImage();
			Grid.SetColumn(goToIcon, 2);
			goToIcon.ForegroundColor = (Color)appResources["BrasaviaMessageBlueColor"];
			goToIcon.HeightRequest = 24d;
			goToIcon.Style = (Style)appResources["GoToButtonStyle"];
			goToIcon.WidthRequest = 24d;
			importantInfoGrid.Children.Add(goToIcon);

			header.Children.Add(importantInfoGrid);

			var border = new BorderControl();
			border.SetBinding(VisualElement.IsVisibleProperty, "IsMainView");
			header.Children.Add(border);

			var carInfo = new CarPartsCarInfoControl();
			carInfo.SetBinding(BindingContextProperty, "CarInfo");
			carInfo.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsMainView", source: this));
			header.Children.Add(carInfo);

			listView.Header = header;

			var tapBehavior = new ListViewTapBehavior();
			tapBehavior.SetBinding(ListViewTapBehavior.CommandProperty, "Select");
			listView.Behaviors.Add(tapBehavior);

			listView.Footer = new TecAllianceInfoView
			{
				Padding = new Thickness(16d, 128d, 16d, 96d)
			};

			var listContainer = new ContentView
			{
				Content = listView
			};

			var navigationBar = new LorderenFakeNavigationBar();
			navigationBar.SetValue(LorderenFakeNavigationBar.BodyContentProperty, listContainer);

			Content = navigationBar;
		}

		private CarPartsFindView @this;

		private object CreateHeaderCell() => CreateListHeaderTemplate().CreateContent();

		private object CreateCategoryCell() => LoadDataTemplate().CreateContent();

		private object CreateButtonCell() => new ButtonCellTemplate { parentValues = new object[] { this } }.LoadDataTemplate();

		// The row of CarPartsFindView.xaml: image, name and service text of a service category.
		private object CreateTopServiceCategoryCell() => CreateCategoryRow(true);

		// The row of CarPartsFindView.Layout.xaml: image and name of a top category.
		private object CreateTopCategoryCell() => CreateCategoryRow(false);

		/// <summary>
		/// With service true the grid has three rows (name, service text, 16-unit border row) and
		/// is 100 high; otherwise it has two rows (name, 1-unit border row) and is 97 high.
		/// </summary>
		private object CreateCategoryRow(bool service)
		{
			var grid = new Grid
			{
				BackgroundColor = GetResource<Color>("PrimaryColor"),
				ColumnSpacing = 16d,
				HeightRequest = service ? 100d : 97d,
				Padding = new Thickness(0d, 16d, 0d, 0d),
				RowSpacing = service ? 6d : 15d
			};
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			if (service)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			}
			grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(service ? 16d : 1d) });
			// Index of the last (border) row: 2 for a service row, 1 otherwise.
			var rows = grid.RowDefinitions.Count - 1;

			var image = new CustomImage { Margin = new Thickness(16d, 0d, 0d, 0d), Style = GetResource<Style>("CircleImageStyle") };
			image.SetBinding(CustomImage.SourceProperty, "Image");
			image.Effects.Add(new Brasavia.Mobile.App.Common.Effects.RoundEffect());
			// Column 0 spanning rows 0 up to, but not including, the border row.
			grid.Children.Add(image, 0, 1, 0, rows);

			var name = new Label { TextColor = GetResource<Color>("PrimaryTextColor") };
			name.SetBinding(Label.TextProperty, "Name", BindingMode.OneTime);
			if (service)
			{
				name.LineHeight = 1.5;
				name.Style = GetResource<Style>("MediumSizeAndBoldLabelStyle");
				name.VerticalTextAlignment = TextAlignment.End;
				var serviceText = new Label { LineHeight = 1.5, Style = GetResource<Style>("NormalMediumSizeLabelStyle"), TextColor = GetResource<Color>("PrimaryTextColor"), VerticalTextAlignment = TextAlignment.Start };
				serviceText.SetBinding(Label.TextProperty, "ServiceText", BindingMode.OneTime);
				grid.Children.Add(serviceText, 1, 1);
			}
			else
			{
				name.Style = GetResource<Style>("LorderenTopCategoryLabelStyle");
				name.VerticalOptions = LayoutOptions.FillAndExpand;
				name.VerticalTextAlignment = TextAlignment.Center;
			}
			grid.Children.Add(name, 1, 0);
			grid.Children.Add(new CustomSvgImage { Margin = new Thickness(0d, 0d, 16d, 0d), Style = GetResource<Style>("GoToButtonStyle") }, 2, 3, 0, rows);
			// Spans all three columns in the border row only; a service row adds a 15-unit top
			// margin.
			grid.Children.Add(new BorderControl { Margin = new Thickness(0d, service ? 15d : 0d, 0d, 0d) }, 0, 3, rows, rows + 1);
			return new CustomViewCell { HideSelection = true, View = grid };
		}
	}
}
