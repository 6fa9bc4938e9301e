/*
 * Seeds the MES database with its own defect groups, defect types and a module row, then opens the
 * hold form for that module and checks which defect radio buttons it shows. It then ticks one type
 * and runs the form's private click handler by reflection. Finally it checks the rows written to
 * defects, qc_visit and assembly_status and the form's dialog result. The finally block removes
 * every row the test added, whether or not the assertions pass.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using UploadIV.Forms;
using Xunit;

namespace UploadIV.Tests
{
    public class IVSerialNbrHoldTests
    {
        const string IV = "IV不良";

        /// <summary>
        /// Inserts the type into whichever groups match both name and description, then reads its
        /// id back by name. The group must already exist: with no match nothing is inserted, Scalar
        /// returns null, and the unboxing cast throws.
        /// </summary>
        static int AddDefectType(string name, string group, string tag, int active)
        {
            Mes.Query(@"insert into mes_main.dbo.config_defect_type(defect_type_name, defect_group_id, active_flag)
select @p0, defect_group_id, @p1 from mes_main.dbo.config_defect_group where defect_group_name = @p2 and defect_group_desc = @p3", name, active, group, tag);
            return (int)Mes.Scalar("select defect_type_id from mes_main.dbo.config_defect_type where defect_type_name = @p0", name);
        }

        [Fact]
        public void LoadShowsActiveIVDefectsAndClickWritesTheHold()
        {
            string tag = Mes.NewSerial("");
            string serial = "IVT" + tag, workorder = "WO" + tag.Substring(0, 8);
            string[] names = { "A" + tag, "B" + tag, "C" + tag, "D" + tag };
            Mes.Query("insert into mes_main.dbo.config_defect_group(defect_group_name, defect_group_desc) values(@p0, @p1), (@p1, @p1)", IV, tag);
            int a = AddDefectType(names[0], IV, tag, 1);
            AddDefectType(names[1], IV, tag, 1);
            // Inactive type in the IV group, which must not appear.
            AddDefectType(names[2], IV, tag, 0);
            AddDefectType(names[3], tag, tag, 1);
            Mes.Query("insert into mes_main.dbo.assembly_status(serial_nbr, serial_status, workorder) values(@p0, 'Q', @p1)", serial, workorder);
            Trans_Generic.serial_nbr = serial;
            var form = new IVSerialNbrHold();
            try
            {
                form.Show();
                var buttons = form.Controls.Find("groupBox1", true)[0].Controls.OfType<RadioButton>().ToList();
                var shown = buttons.Where(b => b.Visible).Select(b => b.Text).ToList();
                // Counts active IV types across the whole database, not only the test's own rows,
                // because the form shows at most 24 buttons. For example, 30 active types gives 24
                // expected buttons, and 3 gives 3.
                int activeIV = Convert.ToInt32(Mes.Scalar(@"select count(*) from mes_main.dbo.config_defect_type t
join mes_main.dbo.config_defect_group g on g.defect_group_id = t.defect_group_id
where t.active_flag = 1 and (g.defect_group_name = @p0 or g.defect_group_desc = @p0)", IV));
                Assert.Equal(Math.Min(activeIV, 24), shown.Count);
                Assert.Contains(names[0], shown);
                Assert.Contains(names[1], shown);
                Assert.DoesNotContain(names[2], shown);
                Assert.DoesNotContain(names[3], shown);

                buttons.Single(b => b.Text == names[0]).Checked = true;
                typeof(IVSerialNbrHold).GetMethod("button1_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(form, new object[] { form, EventArgs.Empty });

                var defect = Mes.Query("select wks_id, defect_type_id, defect_position, process_code from mes_main.dbo.defects where serial_nbr = @p0", serial);
                // ItemArray follows the select's column order; the type id is expected back as a
                // string.
                Assert.Equal(new object[] { HelpClass.ApplicationConfig._wks_id, a.ToString(), names[0], "IV" }, Assert.Single(defect.Rows.Cast<System.Data.DataRow>()).ItemArray);
                var visit = Mes.Query("select schedule_nbr, serial_status, visit_type, operator, wks_id from mes_main.dbo.qc_visit where serial_nbr = @p0", serial);
                // The work order is expected as schedule_nbr, with 'H' as both status and visit
                // type, and the current Windows user as operator.
                Assert.Equal(new object[] { workorder, "H", "H", Environment.UserName, HelpClass.ApplicationConfig._wks_id }, Assert.Single(visit.Rows.Cast<System.Data.DataRow>()).ItemArray);
                Assert.Equal("H", Mes.Scalar("select serial_status from mes_main.dbo.assembly_status where serial_nbr = @p0", serial));
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            finally
            {
                form.Dispose();
                Mes.DeleteModules(serial);
                // Types are deleted before the groups they belong to.
                Mes.Query("delete from mes_main.dbo.config_defect_type where defect_type_name in (@p0, @p1, @p2, @p3)", names);
                Mes.Query("delete from mes_main.dbo.config_defect_group where defect_group_desc = @p0", tag);
            }
        }
    }
}
