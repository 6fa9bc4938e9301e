/*
 * Lets an operator put one module serial number on hold for an IV defect. On load the form fills
 * the serial box from Trans_Generic.serial_nbr and labels radio buttons with the active defect
 * types of the 'IV不良' group, hiding the buttons it doesn't use. On the hold button it reads the
 * same defect types again and matches the checked button's text back to a type id. It then checks
 * the serial's status in assembly_status, writes a defects row and a qc_visit row, and sets
 * serial_status to 'H', in that order. All SQL goes through HelpClass.DBOperation with the
 * _sMesAuth connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace UploadIV.Forms
{
    public partial class IVSerialNbrHold : Form
    {
        public IVSerialNbrHold()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal built by
        /// concatenation, e.g. O'Brien becomes O''Brien. Null passes through as null, which
        /// concatenates as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void IVSerialNbrHold_Load(object sender, EventArgs e)
        {
            textBox1.Text = Trans_Generic.serial_nbr;

            // All buttons start hidden and only those that receive a defect type name below are
            // shown again, so with 5 types buttons 6 to 24 stay hidden.
            foreach (Control item in groupBox1.Controls)
            {
                if (item is RadioButton)
                {
                    item.Visible = false;
                }
            }
            // Active defect types whose group name or description is 'IV不良'; need_ChangeCell_flag
            // defaults to '1' when null. There is no ORDER BY, so the button order follows the row
            // order the server returns.
            string p_sql = @"SELECT a.defect_type_id,a.defect_type_name,isnull(a.need_ChangeCell_flag,'1') need_ChangeCell_flag,*
  FROM [mes_main].[dbo].[config_defect_type] a
  left join mes_main.dbo.config_defect_group b
  on a.defect_group_id =b.defect_group_id 
  where a.active_flag =1 
  and ( b.defect_group_name ='IV不良' or  b.defect_group_desc ='IV不良'  )";
            // A null id becomes 0 and a null name an empty string; a read error shows a message
            // and rethrows out of the event handler.
            IEnumerable<HelpClass.defect_type> lst = HelpClass.DBOperation.ExecuteReader<HelpClass.defect_type>(HelpClass.ApplicationConfig._sMesAuth, p_sql, r =>
            {
                try
                {
                    return new HelpClass.defect_type()
                    {
                        defect_type_id = r.IsDBNull(r.GetOrdinal("defect_type_id")) ? 0 : r.GetInt32(r.GetOrdinal("defect_type_id")),
                        defect_type_name = r.IsDBNull(r.GetOrdinal("defect_type_name")) ? "" : r.GetString(r.GetOrdinal("defect_type_name"))
                    };
                }
                catch (Exception)
                {
                    MessageBox.Show("查找数据库不良项出现错误");
                    throw;
                }
            });


            // The i-th returned type labels the button named radioButton_(i+1), e.g. the third row
            // goes to radioButton_3. Only 24 buttons exist, so types after the 24th get no button.
            for (int i = 0; i < lst.Count(); i++)
            {
                foreach (Control item in groupBox1.Controls)
                {
                    if (item is RadioButton)
                    {
                        if (item.Name == "radioButton_" + (i + 1).ToString())
                        {
                            item.Text = lst.ElementAt(i).defect_type_name;
                            item.Visible = true;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Resolves the checked defect, validates the serial, then runs three writes in sequence;
        /// every early return comes before the first write, so it leaves the database untouched.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Same query as on load, read again so the button text can be mapped back to an id; a
            // null need_ChangeCell_flag maps to true.
            string p_sql = @"SELECT a.defect_type_id,a.defect_type_name,isnull(a.need_ChangeCell_flag,'1') need_ChangeCell_flag,*
  FROM [mes_main].[dbo].[config_defect_type] a
  left join mes_main.dbo.config_defect_group b
  on a.defect_group_id =b.defect_group_id 
  where a.active_flag =1 
  and ( b.defect_group_name ='IV不良' or  b.defect_group_desc ='IV不良'  )";
            IEnumerable<HelpClass.defect_type> lst = HelpClass.DBOperation.ExecuteReader<HelpClass.defect_type>(HelpClass.ApplicationConfig._sMesAuth, p_sql, r =>
            {
                try
                {
                    return new HelpClass.defect_type()
                    {
                        defect_type_id = r.IsDBNull(r.GetOrdinal("defect_type_id")) ? 0 : r.GetInt32(r.GetOrdinal("defect_type_id")),
                        defect_type_name = r.IsDBNull(r.GetOrdinal("defect_type_name")) ? "" : r.GetString(r.GetOrdinal("defect_type_name")),
                        need_ChangeCell_flag = r.IsDBNull(r.GetOrdinal("need_ChangeCell_flag")) || r.GetBoolean(r.GetOrdinal("need_ChangeCell_flag"))
                    };
                }
                catch (Exception)
                {
                    MessageBox.Show("查找数据库不良项出现错误");
                    throw;
                }
            });
            string p_defect_id = "";
            string p_defect_name = "";
            string p_wkid = Trans_Generic.wks_id;

            // Every control in groupBox1 is a RadioButton, so the cast holds. The checked button
            // is matched to a type by its visible text; if two types share a name, the later row
            // wins.
            foreach (RadioButton item in groupBox1.Controls)
            {
                if (item != null && item.Checked)
                {
                    foreach (var cc in lst)
                    {
                        if (cc.defect_type_name == item.Text)
                        {
                            p_defect_id = cc.defect_type_id.ToString();
                            p_defect_name = cc.defect_type_name;
                        }
                    }
                }
            }

            // Without a checked defect type nothing is written and the module is not held.
            if (p_defect_id == "")
            {
                MessageBox.Show("请选择不良项！");
                return;
            }

            // Reads the status of the serial now in textBox1, which the operator may have edited
            // after load.
            string p_sql1 = @"
SELECT serial_status
FROM mes_main.dbo.assembly_status
WHERE serial_nbr='" + SqlText(textBox1.Text) + @"' 
";
            IEnumerable<string> l = HelpClass.DBOperation.ExecuteReader<string>(HelpClass.ApplicationConfig._sMesAuth, p_sql1, r =>
            {
                try
                {
                    return r.IsDBNull(r.GetOrdinal("serial_status")) ? "" : r.GetString(r.GetOrdinal("serial_status"));
                }
                catch (Exception)
                {
                    MessageBox.Show("组件序列号查找失败！");
                    throw;
                }
            });
            string status = "";
            try
            {
                // FirstOrDefault gives null when no row matches, which is handled as not found
                // below; a row with a null status comes back as an empty string and passes both
                // checks.
                status = l.FirstOrDefault();
            }
            catch (OverflowException)
            {
                MessageBox.Show("未查询该组件序列号！");
                throw;
            }

            if (status == null)
            {
                MessageBox.Show("未查询该组件序列号！");
                return;
            }

            // 'H' is the held status that p_sql5 writes, so a serial already held is rejected and
            // the box is cleared.
            if (status == "H")
            {
                MessageBox.Show("该组件已被扣留！");
                textBox1.Text = "";
                return;
            }

            // Records the defect with the station id from Trans_Generic.wks_id, the defect name as
            // the position and process code 'IV'.
            string p_sql2 = @"insert into  [mes_main].[dbo].[defects]
(serial_nbr, wks_id, create_date, defect_type_id, defect_position,process_code)
values('" + SqlText(textBox1.Text) + "','" + SqlText(p_wkid) + "',getdate(),'" + p_defect_id + "','" + SqlText(p_defect_name) + "','IV')";
            HelpClass.DBOperation.ExecuteNonQuery(HelpClass.ApplicationConfig._sMesAuth, p_sql2);

            // Work order for the qc_visit row; a null workorder reads as an empty string.
            string p_sql3 = @"
SELECT workorder
FROM mes_main.dbo.assembly_status
WHERE serial_nbr='" + SqlText(textBox1.Text) + @"'
";
            IEnumerable<string> lst1 = HelpClass.DBOperation.ExecuteReader<string>(HelpClass.ApplicationConfig._sMesAuth, p_sql3, r =>
            {
                try
                {
                    return r.IsDBNull(r.GetOrdinal("workorder")) ? "" : r.GetString(r.GetOrdinal("workorder"));
                }
                catch (Exception)
                {
                    MessageBox.Show("获取工单号失败");
                    throw;
                }
            });

            string p_sch = "";
            try
            {
                p_sch = lst1.FirstOrDefault();
            }
            catch (OverflowException)
            {
                MessageBox.Show("未查询到工单号");
                throw;
            }

            // Logs the hold visit with status and visit type 'H', the logged-in user, and the
            // station id from ApplicationConfig._wks_id rather than the Trans_Generic.wks_id used
            // for the defects row.
            string p_sql4 = @"
INSERT INTO mes_main.dbo.qc_visit(serial_nbr,schedule_nbr,serial_status,create_date,visit_type,operator,wks_id)
VALUES('" + SqlText(textBox1.Text) + "','" + SqlText(p_sch) + "','H',getdate(),'H','" + SqlText(Login.frmLogin.send_user) + "','" + SqlText(HelpClass.ApplicationConfig._wks_id) + @"')
";
            HelpClass.DBOperation.ExecuteNonQuery(HelpClass.ApplicationConfig._sMesAuth, p_sql4);

            // Runs last, so the serial is marked held only after both log rows have been inserted.
            string p_sql5 = @"
UPDATE mes_main.dbo.assembly_status
SET serial_status='H'
WHERE serial_nbr='" + SqlText(textBox1.Text) + @"'
";
            HelpClass.DBOperation.ExecuteNonQuery(HelpClass.ApplicationConfig._sMesAuth, p_sql5);

            // Reports success to the code that opened the form.
            DialogResult = DialogResult.OK;
        }

        private void IVSerialNbrHold_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close of the form reports OK to the code that opened it.
            this.DialogResult = DialogResult.OK;
        }

    }
}
