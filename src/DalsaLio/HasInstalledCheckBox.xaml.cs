/*
 * Loads the XAML markup of a user control that the main window shows beside each started
 * installer.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalsaLio
{
    /// <summary>
    /// Interaction logic for HasInstalledCheckBox.xaml
    /// </summary>
    public partial class HasInstalledCheckBox : UserControl
    {
        public HasInstalledCheckBox()
        {
            InitializeComponent();
        }
    }
}
