using System.CodeDom.Compiler;
using System.Windows;

namespace Dynamic_Retail_Suite_Setup
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
