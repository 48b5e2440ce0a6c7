/*
 * Part of the chat page that builds the mention list's item template in code. Each cell is a label
 * showing a user's Name. Its style and colour are looked up first in the page's resources and then
 * in the application's.
 */
using System;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Controls.Framework;
using Lanveria.Forms.Controls.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;

namespace Lanveria.Forms.Views.Threads
{
  public partial class ChatView : BaseContentPage<ChatViewModel>, IDisposable
  {
    public ChatView(int? threadId = null) : base()
    {
      InitializeComponent();
    }

    private DataTemplate CreateUserTemplate()
    {
      // The factory runs once per cell, so each cell gets its own label and repeats the resource
      // lookups.
      return new DataTemplate(() =>
      {
        var label = new Label
        {
          Margin = new Thickness(2d),
          Style = (Style)FindResource("MediumLabelStyle"),
          TextColor = (Color)FindResource("TextColor")
        };
        label.SetBinding(Label.TextProperty, nameof(UserModel.Name));

        return new ViewCell { View = label };
      });
    }

    /// <summary>
    /// Falls back to the application resources when the page's dictionary lacks the key. A key
    /// missing from both makes the application indexer throw.
    /// </summary>
    private object FindResource(string key)
    {
      if (Resources != null && Resources.TryGetValue(key, out var value))
        return value;

      return Application.Current.Resources[key];
    }
  }
}
