using System;
using System.Windows.Controls;

namespace ExecPad
{
    /// <summary>
    /// Interaction logic for CalendarDialog.xaml
    /// </summary>
    public partial class CalendarDialog : UserControl
    {
        public CalendarDialog()
        {
            InitializeComponent();
        }

        public DateTime InitialDate
        {
            get { return DateCalendar.DisplayDate; }
            set
            {
                DateCalendar.DisplayDate = value;
                DateCalendar.SelectedDate = value;
            }
        }
    }
}
