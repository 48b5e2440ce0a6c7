/*
 * Code-behind for a resource dictionary whose entries are declared in XAML and compiled at build
 * time; constructing it loads those entries through InitializeComponent.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Extensions;
using Lanveria.Forms.Resources.Localization;
using System.Resources;

namespace Lanveria.Forms.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSpecificStyles : ResourceDictionary
    {
        public AppSpecificStyles()
        {
            InitializeComponent();
        }
    }
}
