using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BuzzOff
{
    public partial class MainPage : UserControl
    {
    }
}
