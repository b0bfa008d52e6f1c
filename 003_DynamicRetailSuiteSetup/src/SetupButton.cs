using System.Windows.Controls;

namespace Dynamic_Retail_Suite_Setup
{
    /// <summary>
    /// One entry of the setup menu: a button that starts one installer.
    /// </summary>
    public class SetupButton : Button
    {
    }
}
