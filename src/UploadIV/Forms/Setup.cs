/*
 * Small dialog for changing a test counter. Each time it is activated it shows the current value
 * from ApplicationConfig._test_count_now, and the change button hands a checked new value to the
 * caller through ChangeTestCountAction.
 */
using System;
using System.Windows.Forms;

namespace UploadIV.Forms
{
    public partial class Setup : Form
    {
        public Setup(int current_count)
        {
            InitializeComponent();
        }

        private void Setup_Load(object sender, EventArgs e)
        {

        }

        private void btn_change_test_count_Click(object sender, EventArgs e)
        {
            // Blank input closes the form without calling the action.
            if (string.IsNullOrWhiteSpace(tbx_new_count.Text))
            {
                Close();
                return;
            }
            int new_count = 0;
            // A non-negative integer, e.g. " 12 " trimmed to 12, is passed with a null exception
            // and the form closes. Negatives or non-numbers keep it open with a message. The
            // action must be set before the button is clicked.
            if (int.TryParse(tbx_new_count.Text.Trim(), out new_count))
            {
                if (new_count >= 0)
                {
                    ChangeTestCountAction(new_count, null);
                    Close();
                }
                else
                {
                    MessageBox.Show("不能为负数!");
                }
            }
            else
            {
                MessageBox.Show("请输入一个整数!");
            }
        }

        public Action<int, Exception> ChangeTestCountAction { get; set; }

        /// <summary>
        /// Refreshes the shown count on every activation, not just the first.
        /// </summary>
        private void Setup_Activated(object sender, EventArgs e)
        {
            tbx_current_count.Text = HelpClass.ApplicationConfig._test_count_now.ToString();
        }


    }
}
