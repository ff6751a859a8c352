using System.Windows;

namespace Valdeto.Selrazo {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
    }
}
