/*
 * Drives the Setup form the way its change button would. It fills tbx_new_count and invokes the
 * private click handler by reflection. A padded number must reach ChangeTestCountAction trimmed
 * and close the form. Blank input must close the form without calling the action.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using UploadIV.Forms;
using Xunit;

// The forms of these tests share one Windows Forms runtime: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UploadIV.Tests
{
    public class SetupTests
    {
        static void Submit(Setup form, string text)
        {
            form.Controls.Find("tbx_new_count", true)[0].Text = text;
            typeof(Setup).GetMethod("btn_change_test_count_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        [Fact]
        public void ValidCountReachesActionAndCloses()
        {
            int? got = null;
            var form = new Setup(0) { ChangeTestCountAction = (n, e) => got = n };
            form.Show();
            Submit(form, " 5 ");
            Assert.Equal(5, got);
            // Closing a shown form can dispose it, so either disposed or hidden counts as closed.
            Assert.True(form.IsDisposed || !form.Visible);
        }

        [Fact]
        public void BlankInputClosesWithoutAction()
        {
            bool called = false;
            var form = new Setup(0) { ChangeTestCountAction = (n, e) => called = true };
            form.Show();
            Submit(form, "  ");
            Assert.False(called);
            Assert.True(form.IsDisposed || !form.Visible);
        }
    }
}
