using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// A care space (network) as the filters and selectors list it. Its colour comes from its name,
    /// so a care space keeps the same colour everywhere.
    /// </summary>
    public class CarespaceFilterModel : BaseModel
    {
        public CarespaceFilterModel(ChannelMenuNetworkModel network)
        {
            Id = network.Id;
            Name = network.Name;
        }

        public string Name { get; set; }

        public override string ToString() => Name;

        public Color CareSpaceColor => (Name ?? string.Empty).StringToHslColor(0.6, 0.6);

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private bool _favourite;
        public bool Favourite
        {
            get => _favourite;
            set
            {
                _favourite = value;
                OnPropertyChanged(nameof(Favourite));
            }
        }

        public CarespaceFilterModel(Network network)
        {
            Id = network.NetworkId;
            Name = network.NetworkName;
        }
    }
}
