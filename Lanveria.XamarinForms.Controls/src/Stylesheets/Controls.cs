/*
 * Builds one resource dictionary of fonts, spacing values, a converter and keyed styles for
 * labels, buttons, grids, frames, a divider, a search bar and an avatar container. The constructor
 * first picks the font strings for the running platform, adds the plain resources, then passes the
 * fonts to the three Add…Styles methods, which build each style with the factories LabelStyle,
 * IconButtonStyle, TextButtonStyle and FrameStyle. Every color is read once from a private Colors
 * instance and stored as a fixed value in the setters, so these styles do not follow later changes
 * to color resources. Each style is keyed and applies only where a control names it.
 */
using Lanveria.XamarinForms.Controls.Converters;
using Xamarin.Forms;

namespace Lanveria.XamarinForms.Controls.Stylesheets
{
    /// <summary>
    /// Fonts, sizes, converters and the styles of the shared controls. Glyph texts are code
    /// points of the MaterialFontFamily icon font.
    /// </summary>
    public class Controls : ResourceDictionary
    {
        /// <summary>
        /// Each is one UTF-16 character that IconButtonStyle sets as the button Text, drawn with
        /// the MaterialFontFamily font.
        /// </summary>
        private const string BackGlyph = "\uF04D";
        private const string NextGlyph = "\uF054";
        private const string DoneGlyph = "\uF12C";
        private const string CancelGlyph = "\uF156";
        private const string EditGlyph = "\uF3EB";
        private const string FilterGlyph = "\uF236";
        private const string FlagGlyph = "\uF23B";
        private const string ContactsGlyph = "\uF6CB";

        /// <summary>
        /// These and the FontSizes constants enter the styles as fixed numbers, so controls styled
        /// here keep their size whatever AppFontSize in BaseFontSizes holds.
        /// </summary>
        private const double IconFontSize = 25.0;
        private const double LargeFontSize = 20.0;
        private const double HeaderFontSize = 18.0;

        /// <summary>
        /// Source of every color below; setters store the Color value read here at construction,
        /// not a reference to the resource key.
        /// </summary>
        private readonly Colors _colors = new Colors();

        /// <summary>
        /// The font strings are worked out first because the label and button styles take them as
        /// arguments; a key added twice to this dictionary would make Add throw.
        /// </summary>
        public Controls()
        {
            // Each FontFor call passes three spellings of one font and gets back only the one for
            // the running platform; on iOS, for example, materialFontFamily becomes "Material
            // Design Icons".
            var materialFontFamily = FontFor(
                "materialdesignicons-webfont.ttf#Material Design Icons",
                "Material Design Icons",
                "Assets/Fonts/materialdesignicons-webfont.ttf#Material Design Icons");
            var robotoBold = FontFor(
                "Roboto-Bold.ttf#Roboto Bold",
                "Roboto-Bold",
                "Assets/Fonts/Roboto-Bold.ttf#Roboto");

            // The same per-platform strings are stored as resources under these keys, besides
            // being set directly in the styles below.
            Add("MaterialFontFamily", materialFontFamily);
            Add("RobotoBold", robotoBold);
            // Plain values: 20.0 and 10.0 are doubles, and Thickness(20) gives 20 on all four
            // sides.
            Add("DefaultButtonFontImageSize", 20.0);
            Add("DefaultPadding", new Thickness(20));
            Add("DefaultSpacing", 10.0);
            Add("HtmlLabelConverter", new HtmlLabelConverter());

            // The three methods share only _colors and the font strings, so their order decides
            // only the order in which keys are added.
            AddLabelStyles(robotoBold, materialFontFamily);
            AddButtonStyles(materialFontFamily);
            AddLayoutStyles();
        }

        /// <summary>
        /// Most label styles are a LabelStyle result as it is; the others get extra setters
        /// appended to the returned Style before it is added under its key.
        /// </summary>
        private void AddLabelStyles(string robotoBold, string materialFontFamily)
        {
            Add("SmallLabelStyle", LabelStyle(FontSizes.Small, Colors.TextColor));
            Add("BodyLabelStyle", LabelStyle(FontSizes.Default, Colors.TextColor));
            // Body, Default, MessageTextFontSize and ThreadMessageTextTemplate get the same
            // settings (14 points, TextColor) but separate Style objects, so one can change
            // without touching the others.
            Add("DefaultLabelStyle", LabelStyle(FontSizes.Default, Colors.TextColor));
            Add("MediumLabelStyle", LabelStyle(FontSizes.Medium, Colors.TextColor));
            Add("MessageTextFontSizeStyle", LabelStyle(FontSizes.Default, Colors.TextColor));
            Add("ThreadMessageTextTemplateStyle", LabelStyle(FontSizes.Default, Colors.TextColor));
            Add("MenuListItemStyle", LabelStyle(FontSizes.Medium, Colors.TextColor));
            Add("CaptionLabelStyle", LabelStyle(FontSizes.Small, Colors.TextLightColor));
            Add("ThreadDateLabelStyle", LabelStyle(FontSizes.Small, Colors.TextLightColor));
            Add("ThreadMessageStateLabelStyle", LabelStyle(FontSizes.Small, Colors.TextLightColor));

            // TextTransform.Uppercase changes only how the text is shown; the bound Text keeps its
            // case.
            var capped = LabelStyle(FontSizes.Default, Colors.TextColor);
            capped.Setters.Add(new Setter { Property = Label.TextTransformProperty, Value = TextTransform.Uppercase });
            Add("CappedDefaultLabelStyle", capped);

            // LargeFontSize gives 20 points, and boldness comes from the RobotoBold platform
            // string as the family, not from a bold attribute.
            var large = LabelStyle(LargeFontSize, Colors.TextColor);
            large.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = robotoBold });
            Add("LargeLabelStyle", large);

            // HeaderFontSize gives 18 points; bold, centered text and centered vertical placement
            // in the parent form the modal title.
            var modalTitle = LabelStyle(HeaderFontSize, Colors.TextColor);
            modalTitle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            modalTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            modalTitle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Add("ModalHeaderTitleStyle", modalTitle);

            // 16 points in TextLightColor with centered text, but neither bold nor a vertical
            // option, unlike the title above.
            var modalSubTitle = LabelStyle(FontSizes.Medium, Colors.TextLightColor);
            modalSubTitle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            Add("ModalSubHeaderTitleStyle", modalSubTitle);

            // Sender names use PrimaryColor at 14 points bold; recipient names below use TextColor
            // at 16 points bold.
            var senderName = LabelStyle(FontSizes.Default, Colors.PrimaryColor);
            senderName.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            Add("ThreadSenderNameLabelStyle", senderName);

            var recipientName = LabelStyle(FontSizes.Medium, Colors.TextColor);
            recipientName.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            Add("RecipientLabelName", recipientName);

            // The icon font at IconFontSize, 25 points, so a glyph put in a label's Text matches
            // the size of the icon buttons.
            var detailsIcon = LabelStyle(IconFontSize, Colors.PrimaryColor);
            detailsIcon.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = materialFontFamily });
            Add("DetailsIconStyle", detailsIcon);
        }

        /// <summary>
        /// Glyph buttons come from IconButtonStyle, bordered text buttons from TextButtonStyle, and
        /// the header button is built by hand at the end.
        /// </summary>
        private void AddButtonStyles(string materialFontFamily)
        {
            Add("BackButtonStyle", IconButtonStyle(materialFontFamily, BackGlyph, Colors.PrimaryColor));
            Add("LoginBackButtonStyle", IconButtonStyle(materialFontFamily, BackGlyph, Colors.Accent2Color));
            Add("NextButtonStyle", IconButtonStyle(materialFontFamily, NextGlyph, Colors.PrimaryColor));
            Add("DoneButtonStyle", IconButtonStyle(materialFontFamily, DoneGlyph, Colors.PrimaryColor));
            Add("CancelButtonStyle", IconButtonStyle(materialFontFamily, CancelGlyph, Colors.PrimaryColor));
            Add("EditButtonStyle", IconButtonStyle(materialFontFamily, EditGlyph, Colors.PrimaryColor));
            Add("FilterButtonStyle", IconButtonStyle(materialFontFamily, FilterGlyph, Colors.PrimaryColor));
            Add("FlagButtonStyle", IconButtonStyle(materialFontFamily, FlagGlyph, Colors.PrimaryColor));
            Add("ContactsButtonStyle", IconButtonStyle(materialFontFamily, ContactsGlyph, Colors.PrimaryColor));
            // With a null glyph no Text setter is added, so a button with this style shows
            // whatever Text it sets itself.
            Add("IconButtonStyle", IconButtonStyle(materialFontFamily, null, Colors.PrimaryColor));

            // Text color is BackgroundColor because this button gets a filled PrimaryColor
            // background below.
            var iconBackground = IconButtonStyle(materialFontFamily, null, Colors.BackgroundColor);
            // 18 is an int because Button.CornerRadius is an int property.
            iconBackground.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 18 });
            // Setters are applied in list order, so this one, appended after IconButtonStyle's
            // transparent background, is applied last.
            iconBackground.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[Colors.PrimaryColor] });
            Add("IconBackgroundColorButtonStyle", iconBackground);

            // TextButtonStyle takes the background key, then the text key: these three fill the
            // button with a color and write in BackgroundColor, while CancelPopUpButtonStyle swaps
            // them, giving a BackgroundColor button with PrimaryColor text. ImageSourceButtonStyle
            // and ConfirmPopUpButtonStyle carry the same settings.
            Add("ImageSourceButtonStyle", TextButtonStyle(Colors.PrimaryColor, Colors.BackgroundColor));
            Add("OrangeImageSourceButtonStyle", TextButtonStyle(Colors.AccentColor, Colors.BackgroundColor));
            Add("ConfirmPopUpButtonStyle", TextButtonStyle(Colors.PrimaryColor, Colors.BackgroundColor));
            Add("CancelPopUpButtonStyle", TextButtonStyle(Colors.BackgroundColor, Colors.PrimaryColor));

            // Transparent button with PrimaryColor text at FontSizes.Medium (16 points), no border
            // setters, and TextTransform.None so the text keeps its case.
            var header = new Style(typeof(Button));
            header.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            header.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = _colors[Colors.PrimaryColor] });
            header.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FontSizes.Medium });
            header.Setters.Add(new Setter { Property = Button.TextTransformProperty, Value = TextTransform.None });
            // Thickness(10, 0) is 10 left and right and 0 top and bottom.
            header.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(10, 0) });
            Add("HomeListHeaderButton", header);
        }

        /// <summary>
        /// Layout styles for grids, frames, the divider, the search bar and the avatar container,
        /// each built for one target type.
        /// </summary>
        private void AddLayoutStyles()
        {
            var modalHeader = new Style(typeof(Grid));
            modalHeader.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[Colors.BackgroundColor] });
            // Thickness(5, 5, 5, 0) lists left, top, right, bottom, so the header has no bottom
            // padding; the row is requested 50 high with no gap between columns.
            modalHeader.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5, 5, 5, 0) });
            modalHeader.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 50.0 });
            modalHeader.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = 0.0 });
            Add("ModalHeaderGridStyle", modalHeader);

            var modalContent = new Style(typeof(Grid));
            modalContent.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[Colors.BackgroundColor] });
            // Thickness(20, 10) gives 20 left and right and 10 top and bottom, with 10 between
            // rows.
            modalContent.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(20, 10) });
            modalContent.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 10.0 });
            Add("ModalContentGridStyle", modalContent);

            var threadParent = new Style(typeof(Grid));
            threadParent.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5, 10) });
            threadParent.Setters.Add(new Setter { Property = Grid.ColumnSpacingProperty, Value = 5.0 });
            threadParent.Setters.Add(new Setter { Property = Grid.RowSpacingProperty, Value = 2.0 });
            Add("ThreadParentGridStyle", threadParent);

            var details = new Style(typeof(Grid));
            details.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5) });
            details.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5) });
            Add("DetailsGridStyle", details);

            // Same frame shape behind icon buttons, filled with PrimaryColor or with AccentColor.
            Add("FrameIconButtonStyle", FrameStyle(Colors.PrimaryColor));
            Add("FrameAltIconButtonStyle", FrameStyle(Colors.AccentColor));

            // A BoxView requested 1 high and filled with DividerColor draws a thin horizontal
            // rule.
            var divider = new Style(typeof(BoxView));
            divider.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1.0 });
            divider.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[Colors.DividerColor] });
            Add("DividerBoxViewStyle", divider);

            var searchBar = new Style(typeof(SearchBar));
            searchBar.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[Colors.BackgroundColor] });
            searchBar.Setters.Add(new Setter { Property = SearchBar.TextColorProperty, Value = _colors[Colors.TextColor] });
            searchBar.Setters.Add(new Setter { Property = SearchBar.PlaceholderColorProperty, Value = _colors[Colors.TextPlaceHolderColor] });
            searchBar.Setters.Add(new Setter { Property = SearchBar.CancelButtonColorProperty, Value = _colors[Colors.PrimaryColor] });
            Add("SearchBarStyle", searchBar);

            // Padding of 5 on all sides around the content of a ContentView.
            var avatarImage = new Style(typeof(ContentView));
            avatarImage.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(5) });
            Add("AvatarImageStyle", avatarImage);
        }

        /// <summary>
        /// Common base of the label styles: a font size in points and a text color looked up by key
        /// in _colors; callers append more setters to the returned Style. For example,
        /// LabelStyle(FontSizes.Small, Colors.TextLightColor) gives 12 points in TextLightColor.
        /// </summary>
        private Style LabelStyle(double fontSize, string textColorKey)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            // A key not added in Colors would make this indexer throw while the dictionary is
            // being built.
            style.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = _colors[textColorKey] });
            return style;
        }

        /// <summary>
        /// Square 45 by 45 transparent button with no padding that draws its Text in the icon font
        /// at 25 points in the color under textColorKey; glyph, when given, becomes the Text.
        /// </summary>
        private Style IconButtonStyle(string materialFontFamily, string glyph, string textColorKey)
        {
            var style = new Style(typeof(Button));
            style.Setters.Add(new Setter { Property = Button.FontFamilyProperty, Value = materialFontFamily });
            style.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = IconFontSize });
            style.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = _colors[textColorKey] });
            style.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            style.Setters.Add(new Setter { Property = Button.PaddingProperty, Value = new Thickness(0) });
            style.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 45.0 });
            style.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 45.0 });
            // Skipping the setter for null keeps the style from overwriting Text that the button
            // sets itself.
            if (glyph != null)
            {
                style.Setters.Add(new Setter { Property = Button.TextProperty, Value = glyph });
            }

            return style;
        }

        /// <summary>
        /// Bordered button: background and text colors by key, a 1-wide PrimaryColor border for
        /// every variant, corner radius 5 as an int, 16-point text and no case change.
        /// </summary>
        private Style TextButtonStyle(string backgroundColorKey, string textColorKey)
        {
            var style = new Style(typeof(Button));
            style.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[backgroundColorKey] });
            style.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = _colors[textColorKey] });
            style.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = _colors[Colors.PrimaryColor] });
            style.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1.0 });
            style.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 5 });
            style.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = FontSizes.Medium });
            style.Setters.Add(new Setter { Property = Button.TextTransformProperty, Value = TextTransform.None });
            return style;
        }

        /// <summary>
        /// Rounded frame with no shadow, the given background and padding of 15 left and right and
        /// 10 top and bottom.
        /// </summary>
        private Style FrameStyle(string backgroundColorKey)
        {
            var style = new Style(typeof(Frame));
            style.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = _colors[backgroundColorKey] });
            // Frame.CornerRadius is a float property, hence 5f rather than the int used for
            // buttons.
            style.Setters.Add(new Setter { Property = Frame.CornerRadiusProperty, Value = 5f });
            style.Setters.Add(new Setter { Property = Frame.HasShadowProperty, Value = false });
            style.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 10) });
            return style;
        }

        /// <summary>
        /// Picks one of three spellings by Device.RuntimePlatform: Android and iOS have their own,
        /// and every other platform, not only UWP, gets the third.
        /// </summary>
        private static string FontFor(string android, string iOS, string uwp)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    return android;
                case Device.iOS:
                    return iOS;
                default:
                    return uwp;
            }
        }
    }
}
