using System.Windows.Controls;

namespace ExecPad
{
    /// <summary>
    /// Interaction logic for BasicOptionsDialog.xaml
    /// </summary>
    public partial class BasicOptionsDialog : UserControl
    {
        public BasicOptionsDialog()
        {
            InitializeComponent();
        }
    }
}
