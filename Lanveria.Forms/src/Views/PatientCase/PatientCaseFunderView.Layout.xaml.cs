using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Effects;
using System.Windows.Input;

namespace Lanveria.Forms.Views.PatientCase
{
    public partial class PatientCaseFunderView : ContentPage
    {
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)FindStaticResource("FullScreenLoadingTemplate");

            var rootGrid = new Grid();
            rootGrid.Effects.Add(new SafeAreaPaddingEffect());
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            var headerGrid = new Grid();
            headerGrid.Style = (Style)FindStaticResource("ModalHeaderGridStyle");
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var backButton = new Button();
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            backButton.Style = (Style)FindStaticResource("BackButtonStyle");
            headerGrid.Children.Add(backButton);

            var titleLabel = new Label();
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Style = (Style)FindStaticResource("ModalHeaderTitleStyle");
            titleLabel.SetBinding(Label.TextProperty, "Title");
            headerGrid.Children.Add(titleLabel);

            var subTitleLabel = new Label();
            Grid.SetRow(subTitleLabel, 1);
            Grid.SetColumn(subTitleLabel, 1);
            subTitleLabel.Style = (Style)FindStaticResource("ModalSubHeaderTitleStyle");
            subTitleLabel.SetBinding(Label.TextProperty, "ThreadModel.Carespace.Name");
            headerGrid.Children.Add(subTitleLabel);

            var cancelButton = new Button();
            Grid.SetColumn(cancelButton, 2);
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            cancelButton.IsVisible = false;
            cancelButton.Style = (Style)FindStaticResource("CancelButtonStyle");
            var cancelTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsEditable"),
                Value = "True"
            };
            cancelTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            cancelButton.Triggers.Add(cancelTrigger);
            headerGrid.Children.Add(cancelButton);

            var editButton = new Button();
            Grid.SetColumn(editButton, 3);
            editButton.SetBinding(Button.CommandProperty, "EditCommand");
            editButton.SetBinding(VisualElement.IsEnabledProperty, "PatientCaseFunder.IsValid");
            editButton.SetBinding(VisualElement.IsVisibleProperty, "IsAdmin");
            editButton.Style = (Style)FindStaticResource("EditButtonStyle");
            var editTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("IsEditable"),
                Value = "True"
            };
            editTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "\uF12C" });
            editButton.Triggers.Add(editTrigger);
            headerGrid.Children.Add(editButton);

            rootGrid.Children.Add(headerGrid);

            // Content
            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var contentGrid = new Grid();
            contentGrid.Style = (Style)FindStaticResource("ModalContentGridStyle");
            for (var row = 0; row < 12; row++)
            {
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var caseNameEntry = new EntryControl();
            caseNameEntry.SetValue(EntryControl.ControlTabIndexProperty, 1);
            caseNameEntry.SetValue(EntryControl.IsEditableProperty, false);
            caseNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Case Name");
            caseNameEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.PatientCase.CaseName");
            contentGrid.Children.Add(caseNameEntry);

            var fullNameEntry = new EntryControl();
            Grid.SetRow(fullNameEntry, 1);
            fullNameEntry.SetValue(EntryControl.ControlTabIndexProperty, 2);
            fullNameEntry.SetValue(EntryControl.IsEditableProperty, false);
            fullNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Full Name");
            fullNameEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.PatientCase.NameModel.FullName");
            contentGrid.Children.Add(fullNameEntry);

            var funderNameEntry = new EntryControl();
            Grid.SetRow(funderNameEntry, 2);
            funderNameEntry.SetValue(EntryControl.ControlTabIndexProperty, 3);
            funderNameEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            funderNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Funder Name");
            funderNameEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.FunderName");
            funderNameEntry.SetValue(EntryControl.WordCapitalizeProperty, true);
            contentGrid.Children.Add(funderNameEntry);

            var funderPlanEntry = new EntryControl();
            Grid.SetRow(funderPlanEntry, 3);
            funderPlanEntry.SetValue(EntryControl.ControlTabIndexProperty, 4);
            funderPlanEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            funderPlanEntry.SetValue(EntryControl.PlaceholderTextProperty, "Funder Plan");
            funderPlanEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.FunderPlan");
            contentGrid.Children.Add(funderPlanEntry);

            var funderNumberEntry = new EntryControl();
            Grid.SetRow(funderNumberEntry, 4);
            funderNumberEntry.SetValue(EntryControl.ControlTabIndexProperty, 5);
            funderNumberEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            funderNumberEntry.SetValue(EntryControl.KeyboardProperty, Keyboard.Numeric);
            funderNumberEntry.SetValue(EntryControl.PlaceholderTextProperty, "Funder Number");
            funderNumberEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.FunderNumber");
            contentGrid.Children.Add(funderNumberEntry);

            var primaryMemberNameEntry = new EntryControl();
            Grid.SetRow(primaryMemberNameEntry, 5);
            primaryMemberNameEntry.SetValue(EntryControl.ControlTabIndexProperty, 6);
            primaryMemberNameEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            primaryMemberNameEntry.SetValue(EntryControl.PlaceholderTextProperty, "Primary Member Full Name");
            primaryMemberNameEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.PrimaryMemberFullName");
            primaryMemberNameEntry.SetValue(EntryControl.WordCapitalizeProperty, true);
            contentGrid.Children.Add(primaryMemberNameEntry);

            var primaryMemberIdentifierEntry = new EntryControl();
            Grid.SetRow(primaryMemberIdentifierEntry, 6);
            primaryMemberIdentifierEntry.SetValue(EntryControl.ControlTabIndexProperty, 7);
            primaryMemberIdentifierEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            primaryMemberIdentifierEntry.SetValue(EntryControl.PlaceholderTextProperty, "Primary Member Identifier");
            primaryMemberIdentifierEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.PrimaryMemberIdentifier");
            contentGrid.Children.Add(primaryMemberIdentifierEntry);

            var dependantPlanNumberEntry = new EntryControl();
            Grid.SetRow(dependantPlanNumberEntry, 7);
            dependantPlanNumberEntry.SetValue(EntryControl.ControlTabIndexProperty, 8);
            dependantPlanNumberEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            dependantPlanNumberEntry.SetValue(EntryControl.PlaceholderTextProperty, "Dependant Plan Number");
            dependantPlanNumberEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.DependantPlanNumber");
            contentGrid.Children.Add(dependantPlanNumberEntry);

            var icd10CodeEditor = new EditorControl();
            Grid.SetRow(icd10CodeEditor, 8);
            icd10CodeEditor.SetValue(EditorControl.ControlTabIndexProperty, 9);
            icd10CodeEditor.SetBinding(EditorControl.IsEditableProperty, "IsEditable");
            icd10CodeEditor.SetValue(EditorControl.PlaceholderTextProperty, "ICD-10 Code(s)");
            icd10CodeEditor.SetBinding(EditorControl.TextProperty, "PatientCaseFunder.ICD10Code");
            contentGrid.Children.Add(icd10CodeEditor);

            var authorisationNumberEntry = new EntryControl();
            Grid.SetRow(authorisationNumberEntry, 9);
            authorisationNumberEntry.SetValue(EntryControl.ControlTabIndexProperty, 10);
            authorisationNumberEntry.SetBinding(EntryControl.IsEditableProperty, "IsEditable");
            authorisationNumberEntry.SetValue(EntryControl.PlaceholderTextProperty, "Authorisation Number");
            authorisationNumberEntry.SetBinding(EntryControl.TextProperty, "PatientCaseFunder.AuthorisationNumber");
            contentGrid.Children.Add(authorisationNumberEntry);

            // Length of stay
            var lengthOfStayGrid = new Grid();
            Grid.SetRow(lengthOfStayGrid, 10);
            lengthOfStayGrid.RowDefinitions.Add(new RowDefinition());
            lengthOfStayGrid.RowDefinitions.Add(new RowDefinition());
            lengthOfStayGrid.RowDefinitions.Add(new RowDefinition());

            var lengthOfStayTitleLabel = new Label();
            lengthOfStayTitleLabel.BackgroundColor = (Color)FindStaticResource("BackgroundColor");
            lengthOfStayTitleLabel.Style = (Style)FindStaticResource("SmallLabelStyle");
            lengthOfStayTitleLabel.Text = "Length of Stay";
            lengthOfStayTitleLabel.TextColor = (Color)FindStaticResource("TextPlaceHolderColor");
            lengthOfStayTitleLabel.VerticalTextAlignment = TextAlignment.End;
            lengthOfStayGrid.Children.Add(lengthOfStayTitleLabel);

            var datesLayout = new StackLayout();
            Grid.SetRow(datesLayout, 1);
            datesLayout.Padding = new Thickness(0);
            datesLayout.Orientation = StackOrientation.Horizontal;
            var datesTap = new TapGestureRecognizer();
            datesTap.SetBinding(TapGestureRecognizer.CommandProperty, "EditLengthOfStayCommand");
            datesLayout.GestureRecognizers.Add(datesTap);

            var startDateLabel = new Label();
            startDateLabel.Style = (Style)FindStaticResource("MessageTextFontSizeStyle");
            startDateLabel.SetBinding(Label.TextProperty, "PatientCaseFunder.DisplayStartDate");
            datesLayout.Children.Add(startDateLabel);

            var arrowLabel = new Label();
            arrowLabel.FontFamily = (string)FindStaticResource("MaterialFontFamily");
            arrowLabel.Style = (Style)FindStaticResource("MessageTextFontSizeStyle");
            arrowLabel.Text = "\uF054";
            arrowLabel.VerticalOptions = LayoutOptions.Center;
            arrowLabel.VerticalTextAlignment = TextAlignment.Center;
            datesLayout.Children.Add(arrowLabel);

            var endDateLabel = new Label();
            endDateLabel.Style = (Style)FindStaticResource("MessageTextFontSizeStyle");
            endDateLabel.SetBinding(Label.TextProperty, "PatientCaseFunder.DisplayEndDate");
            datesLayout.Children.Add(endDateLabel);

            lengthOfStayGrid.Children.Add(datesLayout);

            var lengthOfStayLabel = new Label();
            Grid.SetRow(lengthOfStayLabel, 2);
            lengthOfStayLabel.SetBinding(Label.TextProperty, "PatientCaseFunder.LengthOfStay");
            lengthOfStayGrid.Children.Add(lengthOfStayLabel);

            contentGrid.Children.Add(lengthOfStayGrid);

            var lastEditedEditor = new EditorControl();
            Grid.SetRow(lastEditedEditor, 11);
            lastEditedEditor.SetValue(EditorControl.IsEditableProperty, false);
            lastEditedEditor.SetValue(EditorControl.PlaceholderTextProperty, "Last Edited");
            lastEditedEditor.SetBinding(EditorControl.TextProperty, "LastEdited");
            contentGrid.Children.Add(lastEditedEditor);

            scrollView.Content = contentGrid;
            rootGrid.Children.Add(scrollView);

            Content = rootGrid;
        }

        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
