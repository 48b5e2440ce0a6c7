// Stand-in for Plugin.Media's MultiPickerBarStyle: the picker's bar style.
namespace Plugin.Media.Abstractions
{
    public enum MultiPickerBarStyle
    {
        Default,
        Black,
        BlackOpaque,
        BlackTranslucent
    }
}
