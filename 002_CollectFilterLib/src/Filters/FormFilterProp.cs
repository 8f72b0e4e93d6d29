/*
 * Shows a modal dialog that edits one event-log filter object in place. The constructor copies the
 * filter's fields, its two bit masks and its list of index/string pairs into tabbed controls.
 * ver_ctrls then enables each value control according to the checkbox that switches it on, and
 * every checkbox CheckedChanged handler calls ver_ctrls again. OK_Click runs Check_user_input and,
 * only when that passes, writes every control back into the filter, rebuilds both masks, sets
 * DialogResult.OK and closes. Static flags shared by all instances, and the public version fields
 * set by the caller, change which checks and panels apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EventCollectorLib;
using RepositoryLib;


namespace CollectFilterLib.Filters
{
    #region ClassDefinition

    /// <summary>
    /// Dialog that edits the filter passed to its constructor. The filter is changed only in
    /// OK_Click, so closing by any other path leaves it as it was.
    /// </summary>
    public class FormFilterProp : System.Windows.Forms.Form
    {    
        
        #region FieldsDefinition
        /// <summary>
        /// Filter being edited. Every read and write goes through the IECFilter interface cast.
        /// </summary>
        private EventCollectorLib.Filter m_Filter;
        private EventCollectorLib.Filters m_fFilters;
        

        /// <summary>
        /// When true and the name box still matches the filter's DisplayName, Check_user_input
        /// skips the duplicate-name checks, so an edited filter may keep its own name. Being
        /// static, it applies to every instance until reset.
        /// </summary>
        public static bool bMode_dialog = false;
        /// <summary>
        /// Filter's DisplayName as it was when the dialog opened, taken before any control is
        /// filled.
        /// </summary>
        private string m_strFilter_disp_name_for_update = "";

        public static bool is_rule_filter;
        /// <summary>
        /// Static switch; when true, Check_user_input rejects one specific event-log text before
        /// any other check.
        /// </summary>
        public static bool is_NCM_filter;

        /// <summary>
        /// Designer component container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label Label_Filter;
        private System.Windows.Forms.TextBox TextBox_Filter;
        private System.Windows.Forms.Label Label_Comm;
        private System.Windows.Forms.TextBox TextBox_Comm;
        private System.Windows.Forms.DateTimePicker DateTime_From;
        private System.Windows.Forms.CheckBox CheckBox_Time_from;
        private System.Windows.Forms.CheckBox CheckBox_Time_to;
        private System.Windows.Forms.DateTimePicker DateTime_To;
        private System.Windows.Forms.CheckBox CheckBox_Types;
        private System.Windows.Forms.CheckBox CheckBox_F;
        private System.Windows.Forms.CheckBox CheckBox_I;
        private System.Windows.Forms.CheckBox CheckBox_S;
        private System.Windows.Forms.CheckBox CheckBox_C;
        private System.Windows.Forms.CheckBox CheckBox_W;
        private System.Windows.Forms.TextBox TextBox_Comp;
        private System.Windows.Forms.TextBox TextBox_User;
        private System.Windows.Forms.TextBox TextBox_Event_source;
        private System.Windows.Forms.TextBox TextBox_Event_categ;
        private System.Windows.Forms.TextBox TextBox_Event_id;
        private System.Windows.Forms.CheckBox CheckBox_Strings;
        private System.Windows.Forms.Button Button_Add;
        private System.Windows.Forms.Button Button_Clear;
        private System.Windows.Forms.Button Button_OK;
        private System.Windows.Forms.Button Button_Close;
        private System.Windows.Forms.CheckBox CheckBox_Event_id;
        private System.Windows.Forms.CheckBox CheckBox_Comp;
        private System.Windows.Forms.CheckBox CheckBox_User;
        private System.Windows.Forms.CheckBox CheckBox_Event_source;
        private System.Windows.Forms.CheckBox CheckBox_Event_categ;
        private System.Windows.Forms.ListView ListView_StringIndex;
        private System.Windows.Forms.ColumnHeader ColumnHeader_Index;
        private System.Windows.Forms.ColumnHeader ColumnHeader_String;
        private System.Windows.Forms.Button Button_Edit;
        private System.Windows.Forms.Label Label_Event_log;
        private System.Windows.Forms.ComboBox ComboBox_Event_logs;
        private System.Windows.Forms.TabControl TabControl_Main;
        private System.Windows.Forms.TabPage TabPage_1;
        private System.Windows.Forms.TabPage TabPage_2;
        private System.Windows.Forms.TabPage TabPage_3;
        private System.Windows.Forms.Panel Panel_StringIndex;
        private System.Windows.Forms.Panel Panel_Options;
        
        #endregion

        #region ConstructorAndDestructor
        public FormFilterProp(EventCollectorLib.Filter    Filter,
                       EventCollectorLib.Filters    Filters)
        {
            // The filter is stored first because the caption copy below and every control fill
            // read it.
            m_Filter = Filter;
            m_fFilters = Filters;
            m_strFilter_disp_name_for_update = ((IECFilter)(m_Filter)).DisplayName;

            // Builds the controls and wires the CheckedChanged handlers. From here on, every
            // Checked assignment below fires ver_ctrls.
            InitializeComponent();

            // Defaults for the pickers. They are kept when the filter's stored date is zero, which
            // marks an unset date.
            DateTime_From.Value = DateTime.Now;
            DateTime_To.Value = DateTime.Now;

            ComboBox_Event_logs.Items.Clear();
            // Fill_AV_EL runs before Available_Event_logs is read, so the combo box lists the log
            // names it gathers.
            FormFilters.Fill_AV_EL();

            String buf = "";
            // Loop over the available log names, written out by hand with an explicit enumerator.
            // The finally block disposes the enumerator when it supports IDisposable, as a foreach
            // would.
            System.Collections.IEnumerator FormFilters_Available_Event_logs__enumerator = FormFilters.Available_Event_logs.GetEnumerator();
            try
            {
                while (((System.Collections.IEnumerator)(FormFilters_Available_Event_logs__enumerator)).MoveNext())
                {
                    String strEvLog = (String)(((System.Collections.IEnumerator)(FormFilters_Available_Event_logs__enumerator)).Current);
                    {
	                    buf = (String)strEvLog;
	                    ComboBox_Event_logs.Items.Add((Object)buf);
                    }
                }
            }
            finally
            {
                if(((System.Collections.IEnumerator)FormFilters_Available_Event_logs__enumerator) as System.IDisposable != null)
                {
                    ((System.IDisposable)((System.Collections.IEnumerator)FormFilters_Available_Event_logs__enumerator)).Dispose();
                }
            }

            // Text is set rather than SelectedItem, so a log name missing from the list is still
            // shown and kept. The combo box keeps the default editable DropDown style.
            ComboBox_Event_logs.Text = ((IECFilter)(m_Filter)).EventLog;


            
            // Flags bits switch on the optional criteria: 1 from-date, 2 to-date, 4 event ID, 8
            // types, 16 category, 32 source, 64 user, 128 computer, 256 strings. For example,
            // Flags = 5 checks Time_from and Event_id only; OK_Click rebuilds the same bits from
            // the same boxes.
            UInt32 flags = ((IECFilter)(m_Filter)).Flags;

			this.CheckBox_Time_from.Checked = this.CheckBoxValue(flags, (UInt32)1);

			this.CheckBox_Time_to.Checked = this.CheckBoxValue(flags, (UInt32)2);

            this.CheckBox_Event_id.Checked = this.CheckBoxValue(flags, (UInt32)4);

			this.CheckBox_Types.Checked = this.CheckBoxValue(flags, (UInt32)8);

            this.CheckBox_Event_categ.Checked = this.CheckBoxValue(flags, (UInt32)16);

            this.CheckBox_Event_source.Checked = this.CheckBoxValue(flags, (UInt32)32);

            this.CheckBox_User.Checked = this.CheckBoxValue(flags, (UInt32)64);

            this.CheckBox_Comp.Checked = this.CheckBoxValue(flags, (UInt32)128);

            this.CheckBox_Strings.Checked = this.CheckBoxValue(flags, (UInt32)256);



            
            this.TextBox_Filter.Text = ((IECFilter)(m_Filter)).DisplayName;
            this.TextBox_Comm.Text = ((IECFilter)(m_Filter)).Description;

                        
            // EventID is shown as text, and OK_Click writes the raw text back, so a list of IDs
            // survives the round trip.
            this.TextBox_Event_id.Text = Convert.ToString(((IECFilter)(m_Filter)).EventID);

			// A stored value of 0 means no date. Any other value is converted by
			// Repository.DWORDToTime, the inverse of the TimeToDWORD call in OK_Click.
			if (0 != ((IECFilter)(m_Filter)).DateFrom)
				DateTime_From.Value = Repository.DWORDToTime(((IECFilter)(m_Filter)).DateFrom);

			if (0 != ((IECFilter)(m_Filter)).DateTo)
				DateTime_To.Value = Repository.DWORDToTime(((IECFilter)(m_Filter)).DateTo);


            // EventType bits map to the five type boxes: 4 F, 2 I, 1 S, 8 C, 16 W. For example, 6
            // checks F and I.
            UInt32 evType = ((IECFilter)(m_Filter)).EventType;
            
            this.CheckBox_F.Checked = this.CheckBoxValue(evType, (UInt32)4);

			this.CheckBox_I.Checked = this.CheckBoxValue(evType, (UInt32)2);

			this.CheckBox_S.Checked = this.CheckBoxValue(evType, (UInt32)1);

			this.CheckBox_C.Checked = this.CheckBoxValue(evType, (UInt32)8);
            
			this.CheckBox_W.Checked = this.CheckBoxValue(evType, (UInt32)16);


            this.TextBox_Comp.Text = ((IECFilter)(m_Filter)).Computer;
            

            this.TextBox_User.Text = ((IECFilter)(m_Filter)).User;
            

            this.TextBox_Event_source.Text = ((IECFilter)(m_Filter)).EventSource;
            

            this.TextBox_Event_categ.Text = Convert.ToString(((IECFilter)(m_Filter)).EventCategory);
            

            // Each stored index/string pair becomes one list row, with the index in column 0 and
            // the string in column 1. OK_Click reads them back in that column order.
            foreach (FilterIS fIs in (IECFilterISEnum)((IECFilter)(m_Filter)).Strings)
            {
                AddListViewItem( ((IECFilterIS)fIs).Index, ((IECFilterIS)fIs).String );
            }


			// Runs once more after every field is loaded so the enabled states match the final
			// checkbox values, whichever CheckedChanged events fired above.
			ver_ctrls();


			

            // No row is selected yet, so this leaves Clear and Edit disabled, overriding what
            // ver_ctrls set from CheckBox_Strings.
            Button_Clear.Enabled = Button_Edit.Enabled = ( ListView_StringIndex.SelectedItems.Count > 0 );


        }

		
		/// <summary>
		/// True only when every bit of ComparedFlag is set in Flags. With single-bit masks this is
		/// a plain bit test; for example, Flags 12 and mask 8 give 12 &amp; 8 = 8, which is true.
		/// </summary>
		private bool CheckBoxValue(UInt32 Flags, UInt32 ComparedFlag)
		{
			return (Flags & ComparedFlag) == ComparedFlag;
		}

        /// <summary>
        /// Enables each value control from its switching checkbox. It is called from the
        /// constructor and from every CheckedChanged handler, so control state always follows the
        /// checkboxes.
        /// </summary>
        private void ver_ctrls()
        {
            TextBox_Event_id.Enabled = CheckBox_Event_id.Checked;
            DateTime_From.Enabled = CheckBox_Time_from.Checked;
            DateTime_To.Enabled = CheckBox_Time_to.Checked;

            CheckBox_F.Enabled = CheckBox_Types.Checked;
            CheckBox_I.Enabled = CheckBox_Types.Checked;
            CheckBox_S.Enabled = CheckBox_Types.Checked;
            CheckBox_C.Enabled = CheckBox_Types.Checked;
            CheckBox_W.Enabled = CheckBox_Types.Checked;

            // When isFirstStart has been set to false and local_m_bFullVersion to false, the
            // optional criteria are forced off. Each uncheck that changes a box fires
            // CheckedChanged, which re-enters ver_ctrls. That nested call takes this same branch,
            // and boxes already false raise no event, so the calls stop. The early return leaves
            // the text boxes and string buttons as they were.
            if (isFirstStart == false && local_m_bFullVersion == false)
            {
                CheckBox_Event_source.Checked = false; 
                CheckBox_Event_categ.Checked = false;
                CheckBox_User.Checked = false; 
                CheckBox_Comp.Checked = false;
                CheckBox_Strings.Checked = false; 
                CheckBox_Strings.Checked = false;
                CheckBox_Strings.Checked = false; 
                CheckBox_Strings.Checked = false;
                return;
            }

            TextBox_Comp.Enabled = CheckBox_Comp.Checked;
            TextBox_User.Enabled = CheckBox_User.Checked;
            TextBox_Event_source.Enabled = CheckBox_Event_source.Checked;
            TextBox_Event_categ.Enabled = CheckBox_Event_categ.Checked;
            
            // The string list and its buttons follow CheckBox_Strings. ver_string_buttons then
            // narrows Clear and Edit further.
            ListView_StringIndex.Enabled = CheckBox_Strings.Checked;
            
            Button_Add.Enabled = CheckBox_Strings.Checked;
            Button_Clear.Enabled = CheckBox_Strings.Checked;
            Button_Edit.Enabled = CheckBox_Strings.Checked;

            ver_string_buttons();
        }

        /// <summary>
        /// Returns false - error
        /// </summary>
        /// <returns></returns>
        private bool Check_user_input()
        {
            // Checks run in a fixed order. The first failure shows an error box and returns false,
            // so at most one message appears per OK click.
            bool ret = false;

            // The rejected log text comes from EncodedStrings. The message text comes from
            // ResourceStrings.
            if (is_NCM_filter && ComboBox_Event_logs.Text == EncodedStrings.GetEncodedString(-257048526))
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringT(), EncodedStrings.GetEncodedString(-257048518),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (CheckBox_Event_id.Checked == true)
            {
                try
                {
                    String[] split1 = null;
                    String[] split2 = null;
                    // The ID text is split on one set of separator characters, and each piece on a
                    // second set. Every resulting piece must parse with Convert.ToUInt32, so empty
                    // pieces, negative numbers or values over 4294967295 throw and land in the
                    // catch below. The parsed values are only tested here, not kept.
                    split1    = TextBox_Event_id.Text.Split(EncodedStrings.GetEncodedString(-257048538).ToCharArray());
                    foreach (String s1 in split1)
                    {
                        split2 = s1.Split(EncodedStrings.GetEncodedString(-257048530).ToCharArray());
                        foreach (String s2 in split2)
                        {
                            uint u;
                            u = Convert.ToUInt32(s2);
                        }
                    }
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show(EncodedStrings.GetEncodedString(-257048106), EncodedStrings.GetEncodedString(-257048518),
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ret = false;
                    return ret;
                }
            }

            if (CheckBox_Event_categ.Checked == true)
            {
                try
                {
                    // Category must parse as a UInt32. Empty text, signs or overflow throw and are
                    // reported in the catch.
                    uint u = Convert.ToUInt32(TextBox_Event_categ.Text);
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show(
                        EncodedStrings.GetEncodedString(-257048078), EncodedStrings.GetEncodedString(-257048518), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ret = false;
                    return ret;
                }

            }

            // An event log name and a filter name are both required. Whitespace-only text counts
            // as empty because of Trim.
            if (String.IsNullOrEmpty(ComboBox_Event_logs.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringQ(), EncodedStrings.GetEncodedString(-257048518),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (String.IsNullOrEmpty(TextBox_Filter.Text.Trim()))
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringR(), EncodedStrings.GetEncodedString(-257048518),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            bool bF = false;

            // A checked criterion needs a value. The user, source and category boxes are trimmed
            // first; the computer box is tested untrimmed, so only a truly empty box fails there.
            if (CheckBox_Event_categ.Checked && String.IsNullOrEmpty(TextBox_Event_categ.Text.Trim()))
                bF = true;
            if (CheckBox_Comp.Checked && String.IsNullOrEmpty(TextBox_Comp.Text))
                bF = true;
            if (CheckBox_User.Checked && String.IsNullOrEmpty(TextBox_User.Text.Trim()))
                bF = true;
            if (CheckBox_Event_source.Checked && String.IsNullOrEmpty(TextBox_Event_source.Text.Trim()))
                bF = true;

            if (bF)
            {
                System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringX(), EncodedStrings.GetEncodedString(-257048518),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // A checked string criterion with no rows is unchecked instead of reported, so
            // OK_Click then leaves bit 256 out of Flags.
            if (CheckBox_Strings.Checked && ListView_StringIndex.Items.Count == 0)
                CheckBox_Strings.Checked = false;

            /// for types
            if (CheckBox_Types.Checked == true)
            {
                // With Types checked, at least one of the five type boxes must be checked; the
                // else-if chain stops at the first one found.
                bF = false;

                if (this.CheckBox_S.Checked)
                    bF = true;

                else if (this.CheckBox_F.Checked)
                    bF = true;
                else if (this.CheckBox_I.Checked)
                    bF = true;
                else if (this.CheckBox_C.Checked)
                    bF = true;
                else if (this.CheckBox_W.Checked)
                    bF = true;


                if (bF == false)
                {
                    System.Windows.Forms.MessageBox.Show(
                        ResourceStrings.GetStringY(), EncodedStrings.GetEncodedString(-257048518),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            


            // Duplicate-name check. It runs unless the dialog mode is on and the name is
            // unchanged. The typed name is lowercased before lookup in both name lists, so a match
            // needs the stored entry in that form. Null or empty lists are skipped.
            if (!(bMode_dialog && ((IECFilter)(m_Filter)).DisplayName == TextBox_Filter.Text))
            {
                if( FormFilters.e_fil_names != null &&
                    FormFilters.e_fil_names.Count > 0 && FormFilters.e_fil_names.Contains(  TextBox_Filter.Text.ToLower() ) )
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringO(), ResourceStrings.GetStringU(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                if (FormFilters.i_fil_names != null && FormFilters.i_fil_names.Count > 0 && 
                    FormFilters.i_fil_names.Contains(TextBox_Filter.Text.ToLower()))
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringO(), ResourceStrings.GetStringU(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            // When both dates are used, only the date parts are compared. A to-date on the same
            // day as the from-date passes whatever the times are.
            if (this.CheckBox_Time_from.Checked && this.CheckBox_Time_to.Checked)
            {
                DateTime end = this.DateTime_To.Value;
                if (end.Date < this.DateTime_From.Value.Date)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceStrings.GetStringN(), ResourceStrings.GetStringU(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }


            return true;
        }

        private void Button_Close_Click_1(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Releases the designer components before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region AdditionalUIEvents
        /// <summary>
        /// Each CheckedChanged handler below recomputes all enabled states through ver_ctrls rather
        /// than only its own control.
        /// </summary>
        private void CheckBox_Types_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }
        private void CheckBox_Time_from_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }

        private void CheckBox_Time_to_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }
        private void CheckBox_Event_id_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }

        private void CheckBox_Event_source_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }

        private void CheckBox_Event_categ_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }

        private void CheckBox_User_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }

        private void CheckBox_Comp_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }
        #endregion

        private void CheckBox_Strings_CheckedChanged(object sender, System.EventArgs e)
        {
            ver_ctrls();
        }
        
        #region AdditionalMethods

        /// <summary>
        /// Appends one row: column 0 holds the index as decimal text and column 1 holds the string.
        /// OK_Click parses column 0 back with Convert.ToUInt32.
        /// </summary>
        private void AddListViewItem(uint uIndex, string strMask)
        {
            ListViewItem itm = new ListViewItem();
            itm.Text = Convert.ToString(uIndex);
            itm.SubItems.Add(strMask);
            ListView_StringIndex.Items.Add(itm);
        }

        /// <summary>
        /// Sets Clear and Edit. The final assignment decides the result: both are enabled only when
        /// a row is selected and CheckBox_Strings is checked.
        /// </summary>
        private void ver_string_buttons()
        {
            bool bEnabled = CheckBox_Strings.Checked;
            if (ListView_StringIndex.Items.Count == 0)
                bEnabled = false;

            Button_Clear.Enabled = bEnabled;
            Button_Edit.Enabled = bEnabled;

            Button_Clear.Enabled = Button_Edit.Enabled = (ListView_StringIndex.SelectedItems.Count > 0) && 
                                                        ( CheckBox_Strings.Checked);
        }

        #endregion

        #region AdditionalUIEvents


        
        
        /// <summary>
        /// Writes the dialog back into the filter only after validation passes. A failed check
        /// leaves both the filter and the dialog open and unchanged.
        /// </summary>
        private void OK_Click_1(object sender, System.EventArgs e)
        {
            // Check_user_input can uncheck CheckBox_Strings, so it must run before the Flags mask
            // below is built.
            if (Check_user_input() == false)
                return;
            
            ((IECFilter)(m_Filter)).DisplayName = TextBox_Filter.Text;

            ((IECFilter)(m_Filter)).Description = TextBox_Comm.Text;

            ((IECFilter)(m_Filter)).EventID = this.TextBox_Event_id.Text;


            ((IECFilter)(m_Filter)).DateFrom = (UInt32)Repository.TimeToDWORD(this.DateTime_From.Value.Date);
            ((IECFilter)(m_Filter)).DateTo = (UInt32)Repository.TimeToDWORD(this.DateTime_To.Value.Date);


            // Rebuilds EventType from the five type boxes with the same bit values the constructor
            // reads. For example, F and C checked give 4 | 8 = 12.
            UInt32 evType = 0;
            evType |= (this.CheckBox_F.Checked) ? (UInt32)4 : (UInt32)0;
            evType |= (this.CheckBox_I.Checked) ? (UInt32)2 : (UInt32)0;
            evType |= (this.CheckBox_S.Checked) ? (UInt32)1 : (UInt32)0;
            evType |= (this.CheckBox_C.Checked) ? (UInt32)8 : (UInt32)0;
            evType |= (this.CheckBox_W.Checked) ? (UInt32)16 : (UInt32)0;
            ((IECFilter)(m_Filter)).EventType = (UInt32)evType;

            // Rebuilds Flags from scratch, one bit per criterion checkbox. Dates and other values
            // are stored even when their bit is off; the bit alone records whether they apply.
            UInt32 flags = 0;
	        flags |= (this.CheckBox_Time_from.Checked) ? (UInt32)1 : (UInt32)0;
	        flags |= (this.CheckBox_Time_to.Checked) ? (UInt32)2 : (UInt32)0;
	        flags |= (this.CheckBox_Event_id.Checked) ? (UInt32)4 : (UInt32)0;
	        flags |= (this.CheckBox_Types.Checked) ? (UInt32)8 : (UInt32)0;
	        flags |= (this.CheckBox_Event_categ.Checked) ? (UInt32)16 : (UInt32)0;
	        flags |= (this.CheckBox_Event_source.Checked) ? (UInt32)32 : (UInt32)0;
	        flags |= (this.CheckBox_User.Checked) ? (UInt32)64 : (UInt32)0;
	        flags |= (this.CheckBox_Comp.Checked) ? (UInt32)128 : (UInt32)0;
	        flags |= (this.CheckBox_Strings.Checked) ? (UInt32)256 : (UInt32)0;
            ((IECFilter)(m_Filter)).Flags = (UInt32)flags;

            ((IECFilter)(m_Filter)).Computer = this.TextBox_Comp.Text;
            ((IECFilter)(m_Filter)).User = this.TextBox_User.Text;
            ((IECFilter)(m_Filter)).EventSource = this.TextBox_Event_source.Text;

            // Category text that does not parse is stored as 0. This happens only when the
            // category box is unchecked, since a checked one was already validated.
            try
            {
                ((IECFilter)(m_Filter)).EventCategory = Convert.ToUInt32(this.TextBox_Event_categ.Text);
            }
            catch (Exception )
            {
                ((IECFilter)(m_Filter)).EventCategory = (UInt32)0;
            }


		    ((IECFilter)(m_Filter)).Strings = null;
		    // Strings is cleared first, then each list row is added with SetString in list order,
		    // so deleted rows are dropped from the filter.
		    for( int i = 0; i < ListView_StringIndex.Items.Count; i++ )
		    {
			    ((IECFilter)(m_Filter)).SetString( Convert.ToUInt32(ListView_StringIndex.Items[i].SubItems[0].Text), ListView_StringIndex.Items[i].SubItems[1].Text);
		    }

            ((IECFilter)(m_Filter)).EventLog = this.ComboBox_Event_logs.Text;

            // Setting DialogResult lets the caller's ShowDialog return OK; the explicit Close then
            // ends the dialog.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Button_Add_Click_1(object sender, System.EventArgs e)
        {
            FormFilterISProp form_filter_is_root;
            // Opens the pair editor with index 1 and a preset mask text. A row is added only if
            // that editor returns OK, using the index and mask it exposes.
            form_filter_is_root = new FormFilterISProp(1, EncodedStrings.GetEncodedString(-257048526));
            if (DialogResult.OK == form_filter_is_root.ShowDialog())
            {
                AddListViewItem( form_filter_is_root.m_uIndex, form_filter_is_root.m_strMask );
                ver_string_buttons();
            }

            
        }

        private void Button_Clear_Click(object sender, EventArgs e)
        {
            if( ListView_StringIndex.SelectedItems.Count == 0 )
				return;

			// The list allows only single selection, so the first selected row is the only one,
			// and it is removed by its position.
			ListView_StringIndex.Items.RemoveAt( ListView_StringIndex.SelectedItems[0].Index );

			ver_string_buttons();
        }

        private void Button_Edit_Click(object sender, EventArgs e)
        {
            if (ListView_StringIndex.SelectedItems.Count == 0)
                return;

            ListViewItem itm = ListView_StringIndex.SelectedItems[0];

            FormFilterISProp form_filter_is_root;
            // Pre-fills the pair editor from the selected row. Column 0 must still parse as a
            // UInt32, which holds because rows are only written through AddListViewItem or this
            // method.
            form_filter_is_root = new FormFilterISProp(Convert.ToUInt32(itm.SubItems[0].Text), itm.SubItems[1].Text);
            
            if (DialogResult.OK == form_filter_is_root.ShowDialog( ))
            {
                itm.SubItems[0].Text = Convert.ToString(form_filter_is_root.m_uIndex);
                itm.SubItems[1].Text = form_filter_is_root.m_strMask;

                // Stores the edited item back at its own index.
                ListView_StringIndex.Items[itm.Index] = itm;
            }
            ver_string_buttons();
        }

        /// <summary>
        /// Enables Clear and Edit from the selection alone. The list itself is disabled while
        /// CheckBox_Strings is unchecked, so no new selection can be made then.
        /// </summary>
        private void ListView_StringIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            Button_Clear.Enabled =
            Button_Edit.Enabled = ListView_StringIndex.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Only digits and control keys such as Backspace reach the event ID box. Every other typed
        /// key is dropped by setting Handled.
        /// </summary>
        private void TextBox_Event_id_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar))
                e.Handled = true;
        }

        private void ComboBox_Event_logs_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hides both date checkboxes and pickers when the form loads. Their Checked values are
        /// still loaded from Flags and written back in OK_Click.
        /// </summary>
        private void FormFilterProp_Load(object sender, EventArgs e)
        {
            CheckBox_Time_from.Visible = false;
            CheckBox_Time_to.Visible = false;
            DateTime_To.Visible = false;
            DateTime_From.Visible = false;
        }

#endregion

        /// <summary>
        /// Public switches set by the caller after construction. Their initial true values apply
        /// while the constructor runs, so the first ver_ctrls calls always take the full path.
        /// </summary>
        public bool local_m_bFullVersion = true;
        public bool isFirstStart = true;


        /// <summary>
        /// Wired to the Enter event of both the options panel and the strings panel. When
        /// local_m_bFullVersion is false, it warns once, disables both panels and moves focus to
        /// the name box. The disabled panels cannot be entered again, so the warning does not
        /// repeat.
        /// </summary>
        private void OnTabPage_3_Enter(object sender, EventArgs e)
        {
            if (!local_m_bFullVersion == true)
            {
                {
                    String s = (String)ResourceStrings.GetStringZ();
                    System.Windows.Forms.MessageBox.Show(s, ResourceStrings.GetStringL(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Panel_StringIndex.Enabled = false;
                    this.Panel_Options.Enabled = false; 
                    this.TextBox_Filter.Focus();
                }


            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Tab 1 holds name, description and log; tab 2 holds ID, dates, types and
        /// the options panel; tab 3 holds the strings panel. It also wires every event handler,
        /// which is why it must run before the constructor sets any Checked value. AcceptButton
        /// makes Enter trigger OK_Click, and Button_Close with DialogResult.Cancel makes Escape
        /// close without saving.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label_Filter = new System.Windows.Forms.Label();
            this.TextBox_Filter = new System.Windows.Forms.TextBox();
            this.Label_Comm = new System.Windows.Forms.Label();
            this.TextBox_Comm = new System.Windows.Forms.TextBox();
            this.DateTime_From = new System.Windows.Forms.DateTimePicker();
            this.CheckBox_Time_from = new System.Windows.Forms.CheckBox();
            this.CheckBox_Time_to = new System.Windows.Forms.CheckBox();
            this.DateTime_To = new System.Windows.Forms.DateTimePicker();
            this.CheckBox_Types = new System.Windows.Forms.CheckBox();
            this.CheckBox_F = new System.Windows.Forms.CheckBox();
            this.CheckBox_I = new System.Windows.Forms.CheckBox();
            this.CheckBox_S = new System.Windows.Forms.CheckBox();
            this.CheckBox_C = new System.Windows.Forms.CheckBox();
            this.CheckBox_W = new System.Windows.Forms.CheckBox();
            this.TextBox_Comp = new System.Windows.Forms.TextBox();
            this.TextBox_User = new System.Windows.Forms.TextBox();
            this.TextBox_Event_source = new System.Windows.Forms.TextBox();
            this.TextBox_Event_categ = new System.Windows.Forms.TextBox();
            this.TextBox_Event_id = new System.Windows.Forms.TextBox();
            this.CheckBox_Strings = new System.Windows.Forms.CheckBox();
            this.Button_Add = new System.Windows.Forms.Button();
            this.Button_Clear = new System.Windows.Forms.Button();
            this.Button_OK = new System.Windows.Forms.Button();
            this.Button_Close = new System.Windows.Forms.Button();
            this.CheckBox_Event_id = new System.Windows.Forms.CheckBox();
            this.CheckBox_Comp = new System.Windows.Forms.CheckBox();
            this.CheckBox_User = new System.Windows.Forms.CheckBox();
            this.CheckBox_Event_source = new System.Windows.Forms.CheckBox();
            this.CheckBox_Event_categ = new System.Windows.Forms.CheckBox();
            this.ListView_StringIndex = new System.Windows.Forms.ListView();
            this.ColumnHeader_Index = new System.Windows.Forms.ColumnHeader();
            this.ColumnHeader_String = new System.Windows.Forms.ColumnHeader();
            this.Button_Edit = new System.Windows.Forms.Button();
            this.Label_Event_log = new System.Windows.Forms.Label();
            this.ComboBox_Event_logs = new System.Windows.Forms.ComboBox();
            this.TabControl_Main = new System.Windows.Forms.TabControl();
            this.TabPage_1 = new System.Windows.Forms.TabPage();
            this.TabPage_2 = new System.Windows.Forms.TabPage();
            this.Panel_Options = new System.Windows.Forms.Panel();
            this.TabPage_3 = new System.Windows.Forms.TabPage();
            this.Panel_StringIndex = new System.Windows.Forms.Panel();
            this.TabControl_Main.SuspendLayout();
            this.TabPage_1.SuspendLayout();
            this.TabPage_2.SuspendLayout();
            this.Panel_Options.SuspendLayout();
            this.TabPage_3.SuspendLayout();
            this.Panel_StringIndex.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label_Filter
            // 
            this.Label_Filter.AutoSize = true;
            this.Label_Filter.Location = new System.Drawing.Point(6, 13);
            this.Label_Filter.Name = EncodedStrings.GetEncodedString(-257048363);
            this.Label_Filter.Size = new System.Drawing.Size(38, 13);
            this.Label_Filter.TabIndex = 0;
            this.Label_Filter.Text = EncodedStrings.GetEncodedString(-257048175);
            // 
            // TextBox_Filter
            // 
            this.TextBox_Filter.Location = new System.Drawing.Point(92, 10);
            this.TextBox_Filter.Name = EncodedStrings.GetEncodedString(-257048164);
            this.TextBox_Filter.Size = new System.Drawing.Size(193, 20);
            this.TextBox_Filter.TabIndex = 1;
            // 
            // Label_Comm
            // 
            this.Label_Comm.AutoSize = true;
            this.Label_Comm.Location = new System.Drawing.Point(6, 46);
            this.Label_Comm.Name = EncodedStrings.GetEncodedString(-257048179);
            this.Label_Comm.Size = new System.Drawing.Size(63, 13);
            this.Label_Comm.TabIndex = 2;
            this.Label_Comm.Text = EncodedStrings.GetEncodedString(-257048136);
            // 
            // TextBox_Comm
            // 
            this.TextBox_Comm.Location = new System.Drawing.Point(92, 43);
            this.TextBox_Comm.Multiline = true;
            this.TextBox_Comm.Name = EncodedStrings.GetEncodedString(-257048148);
            this.TextBox_Comm.Size = new System.Drawing.Size(194, 95);
            this.TextBox_Comm.TabIndex = 3;
            // 
            // DateTime_From
            // 
            this.DateTime_From.Location = new System.Drawing.Point(92, 206);
            this.DateTime_From.Name = EncodedStrings.GetEncodedString(-257048254);
            this.DateTime_From.Size = new System.Drawing.Size(196, 20);
            this.DateTime_From.TabIndex = 10;
            // 
            // CheckBox_Time_from
            // 
            this.CheckBox_Time_from.AutoSize = true;
            this.CheckBox_Time_from.Location = new System.Drawing.Point(7, 209);
            this.CheckBox_Time_from.Name = EncodedStrings.GetEncodedString(-257048205);
            this.CheckBox_Time_from.Size = new System.Drawing.Size(78, 17);
            this.CheckBox_Time_from.TabIndex = 9;
            this.CheckBox_Time_from.Text = EncodedStrings.GetEncodedString(-257048213);
            this.CheckBox_Time_from.UseVisualStyleBackColor = true;
            this.CheckBox_Time_from.CheckedChanged += new System.EventHandler(this.CheckBox_Time_from_CheckedChanged);
            // 
            // CheckBox_Time_to
            // 
            this.CheckBox_Time_to.AutoSize = true;
            this.CheckBox_Time_to.Location = new System.Drawing.Point(7, 235);
            this.CheckBox_Time_to.Name = EncodedStrings.GetEncodedString(-257048291);
            this.CheckBox_Time_to.Size = new System.Drawing.Size(68, 17);
            this.CheckBox_Time_to.TabIndex = 11;
            this.CheckBox_Time_to.Text = EncodedStrings.GetEncodedString(-257048269);
            this.CheckBox_Time_to.UseVisualStyleBackColor = true;
            this.CheckBox_Time_to.CheckedChanged += new System.EventHandler(this.CheckBox_Time_to_CheckedChanged);
            // 
            // DateTime_To
            // 
            this.DateTime_To.Location = new System.Drawing.Point(92, 232);
            this.DateTime_To.Name = EncodedStrings.GetEncodedString(-257048285);
            this.DateTime_To.Size = new System.Drawing.Size(196, 20);
            this.DateTime_To.TabIndex = 12;
            // 
            // CheckBox_Types
            // 
            this.CheckBox_Types.AutoSize = true;
            this.CheckBox_Types.Location = new System.Drawing.Point(7, 36);
            this.CheckBox_Types.Name = EncodedStrings.GetEncodedString(-257048274);
            this.CheckBox_Types.Size = new System.Drawing.Size(86, 17);
            this.CheckBox_Types.TabIndex = 13;
            this.CheckBox_Types.Text = EncodedStrings.GetEncodedString(-257047867);
            this.CheckBox_Types.UseVisualStyleBackColor = true;
            this.CheckBox_Types.CheckedChanged += new System.EventHandler(this.CheckBox_Types_CheckedChanged);
            // 
            // CheckBox_F
            // 
            this.CheckBox_F.AutoSize = true;
            this.CheckBox_F.Location = new System.Drawing.Point(92, 36);
            this.CheckBox_F.Name = EncodedStrings.GetEncodedString(-257047815);
            this.CheckBox_F.Size = new System.Drawing.Size(78, 17);
            this.CheckBox_F.TabIndex = 14;
            this.CheckBox_F.Text = EncodedStrings.GetEncodedString(-257047826);
            this.CheckBox_F.UseVisualStyleBackColor = true;
            // 
            // CheckBox_I
            // 
            this.CheckBox_I.AutoSize = true;
            this.CheckBox_I.Location = new System.Drawing.Point(92, 59);
            this.CheckBox_I.Name = EncodedStrings.GetEncodedString(-257047933);
            this.CheckBox_I.Size = new System.Drawing.Size(66, 17);
            this.CheckBox_I.TabIndex = 16;
            this.CheckBox_I.Text = EncodedStrings.GetEncodedString(-257047884);
            this.CheckBox_I.UseVisualStyleBackColor = true;
            // 
            // CheckBox_S
            // 
            this.CheckBox_S.AutoSize = true;
            this.CheckBox_S.Location = new System.Drawing.Point(92, 82);
            this.CheckBox_S.Name = EncodedStrings.GetEncodedString(-257047899);
            this.CheckBox_S.Size = new System.Drawing.Size(48, 17);
            this.CheckBox_S.TabIndex = 18;
            this.CheckBox_S.Text = EncodedStrings.GetEncodedString(-257047980);
            this.CheckBox_S.UseVisualStyleBackColor = true;
            // 
            // CheckBox_C
            // 
            this.CheckBox_C.AutoSize = true;
            this.CheckBox_C.Location = new System.Drawing.Point(176, 36);
            this.CheckBox_C.Name = EncodedStrings.GetEncodedString(-257047997);
            this.CheckBox_C.Size = new System.Drawing.Size(94, 17);
            this.CheckBox_C.TabIndex = 15;
            this.CheckBox_C.Text = EncodedStrings.GetEncodedString(-257047941);
            this.CheckBox_C.UseVisualStyleBackColor = true;
            // 
            // CheckBox_W
            // 
            this.CheckBox_W.AutoSize = true;
            this.CheckBox_W.Location = new System.Drawing.Point(176, 59);
            this.CheckBox_W.Name = EncodedStrings.GetEncodedString(-257047954);
            this.CheckBox_W.Size = new System.Drawing.Size(84, 17);
            this.CheckBox_W.TabIndex = 17;
            this.CheckBox_W.Text = EncodedStrings.GetEncodedString(-257048058);
            this.CheckBox_W.UseVisualStyleBackColor = true;
            // 
            // TextBox_Comp
            // 
            this.TextBox_Comp.Location = new System.Drawing.Point(88, 3);
            this.TextBox_Comp.Name = EncodedStrings.GetEncodedString(-257048003);
            this.TextBox_Comp.Size = new System.Drawing.Size(196, 20);
            this.TextBox_Comp.TabIndex = 20;
            // 
            // TextBox_User
            // 
            this.TextBox_User.Location = new System.Drawing.Point(88, 29);
            this.TextBox_User.Name = EncodedStrings.GetEncodedString(-257048018);
            this.TextBox_User.Size = new System.Drawing.Size(196, 20);
            this.TextBox_User.TabIndex = 22;
            // 
            // TextBox_Event_source
            // 
            this.TextBox_Event_source.Location = new System.Drawing.Point(88, 55);
            this.TextBox_Event_source.Name = EncodedStrings.GetEncodedString(-257047585);
            this.TextBox_Event_source.Size = new System.Drawing.Size(196, 20);
            this.TextBox_Event_source.TabIndex = 24;
            // 
            // TextBox_Event_categ
            // 
            this.TextBox_Event_categ.Location = new System.Drawing.Point(88, 81);
            this.TextBox_Event_categ.Name = EncodedStrings.GetEncodedString(-257047602);
            this.TextBox_Event_categ.Size = new System.Drawing.Size(196, 20);
            this.TextBox_Event_categ.TabIndex = 26;
            // 
            // TextBox_Event_id
            // 
            this.TextBox_Event_id.Location = new System.Drawing.Point(92, 10);
            this.TextBox_Event_id.Name = EncodedStrings.GetEncodedString(-257047581);
            this.TextBox_Event_id.Size = new System.Drawing.Size(196, 20);
            this.TextBox_Event_id.TabIndex = 7;
            this.TextBox_Event_id.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_Event_id_KeyPress);
            // 
            // CheckBox_Strings
            // 
            this.CheckBox_Strings.AutoSize = true;
            this.CheckBox_Strings.Location = new System.Drawing.Point(4, 9);
            this.CheckBox_Strings.Name = EncodedStrings.GetEncodedString(-257047659);
            this.CheckBox_Strings.Size = new System.Drawing.Size(197, 17);
            this.CheckBox_Strings.TabIndex = 27;
            this.CheckBox_Strings.Text = EncodedStrings.GetEncodedString(-257047631);
            this.CheckBox_Strings.UseVisualStyleBackColor = true;
            this.CheckBox_Strings.CheckedChanged += new System.EventHandler(this.CheckBox_Strings_CheckedChanged);
            // 
            // Button_Add
            // 
            this.Button_Add.Location = new System.Drawing.Point(205, 38);
            this.Button_Add.Name = EncodedStrings.GetEncodedString(-257047716);
            this.Button_Add.Size = new System.Drawing.Size(75, 23);
            this.Button_Add.TabIndex = 29;
            this.Button_Add.Text = EncodedStrings.GetEncodedString(-257047730);
            this.Button_Add.UseVisualStyleBackColor = true;
            this.Button_Add.Click += new System.EventHandler(this.Button_Add_Click_1);
            // 
            // Button_Clear
            // 
            this.Button_Clear.Location = new System.Drawing.Point(205, 67);
            this.Button_Clear.Name = EncodedStrings.GetEncodedString(-257047684);
            this.Button_Clear.Size = new System.Drawing.Size(75, 23);
            this.Button_Clear.TabIndex = 30;
            this.Button_Clear.Text = EncodedStrings.GetEncodedString(-257047789);
            this.Button_Clear.UseVisualStyleBackColor = true;
            this.Button_Clear.Click += new System.EventHandler(this.Button_Clear_Click);
            // 
            // Button_OK
            // 
            this.Button_OK.Location = new System.Drawing.Point(155, 315);
            this.Button_OK.Name = EncodedStrings.GetEncodedString(-257048348);
            this.Button_OK.Size = new System.Drawing.Size(75, 23);
            this.Button_OK.TabIndex = 32;
            this.Button_OK.Text = EncodedStrings.GetEncodedString(-257048348);
            this.Button_OK.UseVisualStyleBackColor = true;
            this.Button_OK.Click += new System.EventHandler(this.OK_Click_1);
            // 
            // Button_Close
            // 
            this.Button_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Button_Close.Location = new System.Drawing.Point(236, 315);
            this.Button_Close.Name = EncodedStrings.GetEncodedString(-257048327);
            this.Button_Close.Size = new System.Drawing.Size(75, 23);
            this.Button_Close.TabIndex = 33;
            this.Button_Close.Text = EncodedStrings.GetEncodedString(-257048327);
            this.Button_Close.UseVisualStyleBackColor = true;
            this.Button_Close.Click += new System.EventHandler(this.Button_Close_Click_1);
            // 
            // CheckBox_Event_id
            // 
            this.CheckBox_Event_id.AutoSize = true;
            this.CheckBox_Event_id.Location = new System.Drawing.Point(7, 12);
            this.CheckBox_Event_id.Name = EncodedStrings.GetEncodedString(-257047807);
            this.CheckBox_Event_id.Size = new System.Drawing.Size(71, 17);
            this.CheckBox_Event_id.TabIndex = 6;
            this.CheckBox_Event_id.Text = EncodedStrings.GetEncodedString(-257047758);
            this.CheckBox_Event_id.UseVisualStyleBackColor = true;
            this.CheckBox_Event_id.CheckedChanged += new System.EventHandler(this.CheckBox_Event_id_CheckedChanged);
            // 
            // CheckBox_Comp
            // 
            this.CheckBox_Comp.AutoSize = true;
            this.CheckBox_Comp.Location = new System.Drawing.Point(3, 5);
            this.CheckBox_Comp.Name = EncodedStrings.GetEncodedString(-257047771);
            this.CheckBox_Comp.Size = new System.Drawing.Size(74, 17);
            this.CheckBox_Comp.TabIndex = 19;
            this.CheckBox_Comp.Text = EncodedStrings.GetEncodedString(-257047335);
            this.CheckBox_Comp.UseVisualStyleBackColor = true;
            this.CheckBox_Comp.CheckedChanged += new System.EventHandler(this.CheckBox_Comp_CheckedChanged);
            // 
            // CheckBox_User
            // 
            this.CheckBox_User.AutoSize = true;
            this.CheckBox_User.Location = new System.Drawing.Point(3, 31);
            this.CheckBox_User.Name = EncodedStrings.GetEncodedString(-257047352);
            this.CheckBox_User.Size = new System.Drawing.Size(51, 17);
            this.CheckBox_User.TabIndex = 21;
            this.CheckBox_User.Text = EncodedStrings.GetEncodedString(-257047304);
            this.CheckBox_User.UseVisualStyleBackColor = true;
            this.CheckBox_User.CheckedChanged += new System.EventHandler(this.CheckBox_User_CheckedChanged);
            // 
            // CheckBox_Event_source
            // 
            this.CheckBox_Event_source.AutoSize = true;
            this.CheckBox_Event_source.Location = new System.Drawing.Point(3, 57);
            this.CheckBox_Event_source.Name = EncodedStrings.GetEncodedString(-257047321);
            this.CheckBox_Event_source.Size = new System.Drawing.Size(63, 17);
            this.CheckBox_Event_source.TabIndex = 23;
            this.CheckBox_Event_source.Text = EncodedStrings.GetEncodedString(-257047399);
            this.CheckBox_Event_source.UseVisualStyleBackColor = true;
            this.CheckBox_Event_source.CheckedChanged += new System.EventHandler(this.CheckBox_Event_source_CheckedChanged);
            // 
            // CheckBox_Event_categ
            // 
            this.CheckBox_Event_categ.AutoSize = true;
            this.CheckBox_Event_categ.Location = new System.Drawing.Point(3, 83);
            this.CheckBox_Event_categ.Name = EncodedStrings.GetEncodedString(-257047418);
            this.CheckBox_Event_categ.Size = new System.Drawing.Size(71, 17);
            this.CheckBox_Event_categ.TabIndex = 25;
            this.CheckBox_Event_categ.Text = EncodedStrings.GetEncodedString(-257047366);
            this.CheckBox_Event_categ.UseVisualStyleBackColor = true;
            this.CheckBox_Event_categ.CheckedChanged += new System.EventHandler(this.CheckBox_Event_categ_CheckedChanged);
            // 
            // ListView_StringIndex
            // 
            this.ListView_StringIndex.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ColumnHeader_Index,
            this.ColumnHeader_String});
            this.ListView_StringIndex.FullRowSelect = true;
            this.ListView_StringIndex.GridLines = true;
            this.ListView_StringIndex.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ListView_StringIndex.HideSelection = false;
            this.ListView_StringIndex.Location = new System.Drawing.Point(4, 38);
            this.ListView_StringIndex.MultiSelect = false;
            this.ListView_StringIndex.Name = EncodedStrings.GetEncodedString(-257047379);
            this.ListView_StringIndex.Size = new System.Drawing.Size(195, 221);
            this.ListView_StringIndex.TabIndex = 28;
            this.ListView_StringIndex.UseCompatibleStateImageBehavior = false;
            this.ListView_StringIndex.View = System.Windows.Forms.View.Details;
            this.ListView_StringIndex.SelectedIndexChanged += new System.EventHandler(this.ListView_StringIndex_SelectedIndexChanged);
            // 
            // ColumnHeader_Index
            // 
            this.ColumnHeader_Index.Text = EncodedStrings.GetEncodedString(-257047482);
            this.ColumnHeader_Index.Width = 43;
            // 
            // ColumnHeader_String
            // 
            this.ColumnHeader_String.Text = EncodedStrings.GetEncodedString(-257047438);
            this.ColumnHeader_String.Width = 132;
            // 
            // Button_Edit
            // 
            this.Button_Edit.Location = new System.Drawing.Point(205, 98);
            this.Button_Edit.Name = EncodedStrings.GetEncodedString(-257047426);
            this.Button_Edit.Size = new System.Drawing.Size(75, 23);
            this.Button_Edit.TabIndex = 31;
            this.Button_Edit.Text = EncodedStrings.GetEncodedString(-257047533);
            this.Button_Edit.UseVisualStyleBackColor = true;
            this.Button_Edit.Click += new System.EventHandler(this.Button_Edit_Click);
            // 
            // Label_Event_log
            // 
            this.Label_Event_log.AutoSize = true;
            this.Label_Event_log.Location = new System.Drawing.Point(6, 153);
            this.Label_Event_log.Name = EncodedStrings.GetEncodedString(-257047552);
            this.Label_Event_log.Size = new System.Drawing.Size(59, 13);
            this.Label_Event_log.TabIndex = 4;
            this.Label_Event_log.Text = EncodedStrings.GetEncodedString(-257047537);
            // 
            // ComboBox_Event_logs
            // 
            this.ComboBox_Event_logs.FormattingEnabled = true;
            this.ComboBox_Event_logs.Location = new System.Drawing.Point(92, 150);
            this.ComboBox_Event_logs.Name = EncodedStrings.GetEncodedString(-257047519);
            this.ComboBox_Event_logs.Size = new System.Drawing.Size(194, 21);
            this.ComboBox_Event_logs.TabIndex = 5;
            this.ComboBox_Event_logs.SelectedIndexChanged += new System.EventHandler(this.ComboBox_Event_logs_SelectedIndexChanged);
            // 
            // TabControl_Main
            // 
            this.TabControl_Main.Controls.Add(this.TabPage_1);
            this.TabControl_Main.Controls.Add(this.TabPage_2);
            this.TabControl_Main.Controls.Add(this.TabPage_3);
            this.TabControl_Main.Location = new System.Drawing.Point(12, 12);
            this.TabControl_Main.Name = EncodedStrings.GetEncodedString(-257047083);
            this.TabControl_Main.SelectedIndex = 0;
            this.TabControl_Main.Size = new System.Drawing.Size(299, 297);
            this.TabControl_Main.TabIndex = 35;
            // 
            // TabPage_1
            // 
            this.TabPage_1.Controls.Add(this.Label_Filter);
            this.TabPage_1.Controls.Add(this.TextBox_Filter);
            this.TabPage_1.Controls.Add(this.ComboBox_Event_logs);
            this.TabPage_1.Controls.Add(this.Label_Comm);
            this.TabPage_1.Controls.Add(this.Label_Event_log);
            this.TabPage_1.Controls.Add(this.TextBox_Comm);
            this.TabPage_1.Location = new System.Drawing.Point(4, 22);
            this.TabPage_1.Name = EncodedStrings.GetEncodedString(-257047100);
            this.TabPage_1.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_1.Size = new System.Drawing.Size(291, 271);
            this.TabPage_1.TabIndex = 0;
            this.TabPage_1.Text = EncodedStrings.GetEncodedString(-257047051);
            this.TabPage_1.UseVisualStyleBackColor = true;
            // 
            // TabPage_2
            // 
            this.TabPage_2.Controls.Add(this.Panel_Options);
            this.TabPage_2.Controls.Add(this.TextBox_Event_id);
            this.TabPage_2.Controls.Add(this.DateTime_From);
            this.TabPage_2.Controls.Add(this.CheckBox_Time_from);
            this.TabPage_2.Controls.Add(this.CheckBox_Event_id);
            this.TabPage_2.Controls.Add(this.CheckBox_Time_to);
            this.TabPage_2.Controls.Add(this.DateTime_To);
            this.TabPage_2.Controls.Add(this.CheckBox_Types);
            this.TabPage_2.Controls.Add(this.CheckBox_S);
            this.TabPage_2.Controls.Add(this.CheckBox_W);
            this.TabPage_2.Controls.Add(this.CheckBox_I);
            this.TabPage_2.Controls.Add(this.CheckBox_F);
            this.TabPage_2.Controls.Add(this.CheckBox_C);
            this.TabPage_2.Location = new System.Drawing.Point(4, 22);
            this.TabPage_2.Name = EncodedStrings.GetEncodedString(-257047069);
            this.TabPage_2.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_2.Size = new System.Drawing.Size(291, 271);
            this.TabPage_2.TabIndex = 1;
            this.TabPage_2.Text = EncodedStrings.GetEncodedString(-257047152);
            this.TabPage_2.UseVisualStyleBackColor = true;
            // 
            // Panel_Options
            // 
            this.Panel_Options.Controls.Add(this.TextBox_Comp);
            this.Panel_Options.Controls.Add(this.CheckBox_Event_categ);
            this.Panel_Options.Controls.Add(this.TextBox_User);
            this.Panel_Options.Controls.Add(this.TextBox_Event_categ);
            this.Panel_Options.Controls.Add(this.CheckBox_Event_source);
            this.Panel_Options.Controls.Add(this.CheckBox_Comp);
            this.Panel_Options.Controls.Add(this.TextBox_Event_source);
            this.Panel_Options.Controls.Add(this.CheckBox_User);
            this.Panel_Options.Location = new System.Drawing.Point(4, 100);
            this.Panel_Options.Name = EncodedStrings.GetEncodedString(-257047163);
            this.Panel_Options.Size = new System.Drawing.Size(289, 107);
            this.Panel_Options.TabIndex = 36;
            this.Panel_Options.Enter += new System.EventHandler(this.OnTabPage_3_Enter);
            // 
            // TabPage_3
            // 
            this.TabPage_3.Controls.Add(this.Panel_StringIndex);
            this.TabPage_3.Location = new System.Drawing.Point(4, 22);
            this.TabPage_3.Name = EncodedStrings.GetEncodedString(-257047113);
            this.TabPage_3.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_3.Size = new System.Drawing.Size(291, 271);
            this.TabPage_3.TabIndex = 2;
            this.TabPage_3.Text = EncodedStrings.GetEncodedString(-257047132);
            this.TabPage_3.UseVisualStyleBackColor = true;
            // 
            // Panel_StringIndex
            // 
            this.Panel_StringIndex.Controls.Add(this.CheckBox_Strings);
            this.Panel_StringIndex.Controls.Add(this.Button_Clear);
            this.Panel_StringIndex.Controls.Add(this.ListView_StringIndex);
            this.Panel_StringIndex.Controls.Add(this.Button_Edit);
            this.Panel_StringIndex.Controls.Add(this.Button_Add);
            this.Panel_StringIndex.Location = new System.Drawing.Point(3, 3);
            this.Panel_StringIndex.Name = EncodedStrings.GetEncodedString(-257047204);
            this.Panel_StringIndex.Size = new System.Drawing.Size(283, 262);
            this.Panel_StringIndex.TabIndex = 32;
            this.Panel_StringIndex.Enter += new System.EventHandler(this.OnTabPage_3_Enter);
            // 
            // FormFilterProp
            // 
            this.AcceptButton = this.Button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Button_Close;
            this.ClientSize = new System.Drawing.Size(323, 350);
            this.Controls.Add(this.TabControl_Main);
            this.Controls.Add(this.Button_Close);
            this.Controls.Add(this.Button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = EncodedStrings.GetEncodedString(-257047217);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = EncodedStrings.GetEncodedString(-257047198);
            this.Load += new System.EventHandler(this.FormFilterProp_Load);
            this.TabControl_Main.ResumeLayout(false);
            this.TabPage_1.ResumeLayout(false);
            this.TabPage_1.PerformLayout();
            this.TabPage_2.ResumeLayout(false);
            this.TabPage_2.PerformLayout();
            this.Panel_Options.ResumeLayout(false);
            this.Panel_Options.PerformLayout();
            this.TabPage_3.ResumeLayout(false);
            this.Panel_StringIndex.ResumeLayout(false);
            this.Panel_StringIndex.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


    }
    #endregion
}
