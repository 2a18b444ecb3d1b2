using System;
using System.Windows.Forms;

namespace AutoUpgradeLib
{
    /// <summary>
    /// Asks how long to wait before the update is offered again. OK keeps the choice, Abort
    /// updates now and Cancel keeps the update dialog open.
    /// </summary>
    internal partial class RemindLaterForm : Form
    {
        private static readonly RemindLaterFormat[] Formats =
        {
            RemindLaterFormat.Minutes, RemindLaterFormat.Hours, RemindLaterFormat.Hours,
            RemindLaterFormat.Days, RemindLaterFormat.Days, RemindLaterFormat.Days
        };

        private static readonly int[] Amounts = { 30, 1, 12, 1, 2, 7 };

        public RemindLaterFormat RemindLaterFormat { get; private set; }

        public int RemindLaterAt { get; private set; }

        public RemindLaterForm()
        {
            InitializeComponent();
            comboBoxRemindLater.SelectedIndex = 3;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            RemindLaterFormat = Formats[comboBoxRemindLater.SelectedIndex];
            RemindLaterAt = Amounts[comboBoxRemindLater.SelectedIndex];
        }
    }
}
