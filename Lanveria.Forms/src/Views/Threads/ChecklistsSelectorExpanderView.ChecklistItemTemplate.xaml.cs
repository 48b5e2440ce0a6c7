/*
 * Builds the row used by the open and completed checklist lists: an icon spanning two rows on the
 * left, with the item's NameDisplay on top and DisplayDate beneath it on the right, wrapped in a
 * ViewCell. Fonts, styles and colours are looked up by key through FindResource, which searches
 * the elements in parentValues in order and then the application resources. The page fills
 * parentValues after creating the DataTemplate, and that order works because the factory runs only
 * when the list builds a cell.
 */
using Lanveria.Forms.ViewModels.Threads;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.Models.Threads;

namespace Lanveria.Forms.Views.Threads
{
    public partial class ChecklistsSelectorExpanderView : ContentPage
    {

				private sealed partial class ChecklistItemTemplate
				{
								/// <summary>
								/// Elements searched for resources, nearest first; the first one
								/// whose Resources holds the key wins.
								/// </summary>
								internal object[] parentValues;

								/// <summary>
								/// The page that created this loader.
								/// </summary>
								internal ChecklistsSelectorExpanderView root;

								internal object LoadDataTemplate()
								{
												ColumnDefinition columnDefinition = new ColumnDefinition();
												ColumnDefinition columnDefinition2 = new ColumnDefinition();
												RowDefinition rowDefinition = new RowDefinition();
												RowDefinition rowDefinition2 = new RowDefinition();
												Grid grid = new Grid();
												Label label = new Label();
												// Spanning both rows keeps the icon centred beside
												// the name and date pair.
												Grid.SetRowSpan(label, 2);
												label.FontFamily = (string)FindResource("MaterialFontFamily");
												label.Style = (Style)FindResource("LargeLabelStyle");
												label.Text = "";
												label.TextColor = (Color)FindResource("AccentColor");
												label.VerticalOptions = LayoutOptions.Center;
												// Auto sizes the first column to the icon, and the
												// star column gives the text all remaining width.
												columnDefinition.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto");
												grid.ColumnDefinitions.Add(columnDefinition);
												columnDefinition2.Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*");
												grid.ColumnDefinitions.Add(columnDefinition2);
												rowDefinition.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto");
												grid.RowDefinitions.Add(rowDefinition);
												rowDefinition2.Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto");
												grid.RowDefinitions.Add(rowDefinition2);
												grid.Margin = new Thickness(5.0, 0.0, 0.0, 10.0);
												grid.RowSpacing = 0.0;
												grid.Children.Add(label);
												Label label2 = new Label();
												Grid.SetColumn(label2, 1);
												label2.HorizontalOptions = LayoutOptions.Start;
												label2.Style = (Style)FindResource("MediumLabelStyle");
												label2.SetBinding(Label.TextProperty, nameof(ChecklistSelectorModel.NameDisplay));
												label2.VerticalOptions = LayoutOptions.Center;
												grid.Children.Add(label2);
												Label label3 = new Label();
												Grid.SetRow(label3, 1);
												Grid.SetColumn(label3, 1);
												label3.HorizontalOptions = LayoutOptions.Start;
												label3.Style = (Style)FindResource("SmallLabelStyle");
												label3.SetBinding(Label.TextProperty, nameof(ChecklistSelectorModel.DisplayDate));
												label3.VerticalOptions = LayoutOptions.Center;
												grid.Children.Add(label3);
												return new ViewCell
												{
																View = grid
												};
								}

								/// <summary>
								/// Returns null when no dictionary has the key, so a missing
								/// AccentColor fails at the Color unboxing cast, while a missing
								/// style only leaves Style unset. Inside this class, calls reach
								/// this method rather than the page's FindResource of the same
								/// name.
								/// </summary>
								private object FindResource(string key)
								{
												if (parentValues != null)
												{
																foreach (object parent in parentValues)
																{
																				// The DataTemplate entry is skipped because it is
																				// not a VisualElement. For MediumLabelStyle, no
																				// listed element holds the key, the page included,
																				// since its Resources hold only expanderFrameStyle,
																				// so lookup falls through to the application.
																				if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
																				{
																								return value;
																				}
																}
												}
												if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
												{
																return appValue;
												}
												return null;
								}
				}
    }
}
