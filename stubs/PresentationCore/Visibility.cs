// Stand-in for WPF's System.Windows.Visibility, for running the view models under Mono, which has
// no WPF; the values are WPF's.
namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
