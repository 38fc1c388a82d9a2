using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Strings;

namespace App.CaptureCrypto
{
    /// <summary>
    /// A small form of labelled inputs (text boxes, drop-down lists, check boxes) with OK and Cancel (ChartBuilder's
    /// edit menu). The OK button carries in its Tag the input controls (key GetText345) and the caller's target
    /// (key GetText346), then the caller's handler runs and the form closes.
    /// </summary>
    class InputDialog
    {
        public enum InputType
        {
            TEXT,
            COMBO,
            CHECK
        }

        const int LabelWidth = 140;
        const int InputWidth = 220;
        const int RowHeight = 32;

        readonly Form owner;

        public InputDialog(Form owner)
        {
            this.owner = owner;
        }

        // values: a TEXT's text, a COMBO's items (comma separated), a CHECK's caption; selected: a COMBO's chosen item
        // or a CHECK's state ("True"/"False") by row.
        public void ShowInputs(string[] labels, InputType[] types, string title, string[] values, string okText, string cancelText,
            EventHandler onConfirm, EventHandler onCancel, string target, Dictionary<int, string> selected)
        {
            Form form = new Form
            {
                Text = title,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                ClientSize = new Size(LabelWidth + InputWidth + 36, (types.Length + 1) * RowHeight + 36)
            };
            object[] inputs = new object[types.Length];
            for (int i = 0; i < types.Length; i++)
            {
                int top = 12 + i * RowHeight;
                form.Controls.Add(new Label { Text = labels[i], Left = 12, Top = top + 4, Width = LabelWidth, AutoSize = false });
                string value = values[i];
                string chosen = selected != null && selected.ContainsKey(i) ? selected[i] : null;
                Control input;
                if (types[i] == InputType.COMBO)
                {
                    ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                    combo.Items.AddRange(value.Split(','));
                    combo.SelectedItem = chosen;
                    input = combo;
                }
                else if (types[i] == InputType.CHECK)
                {
                    input = new CheckBox { Text = value, Checked = chosen == bool.TrueString };
                }
                else
                {
                    input = new TextBox { Text = value };
                }
                input.Left = 24 + LabelWidth;
                input.Top = top;
                input.Width = InputWidth;
                form.Controls.Add(input);
                inputs[i] = input;
            }
            int buttonTop = 12 + types.Length * RowHeight + 4;
            Button ok = new Button { Text = okText, Top = buttonTop, Width = 96, Left = form.ClientSize.Width - 2 * 96 - 24, DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = cancelText, Top = buttonTop, Width = 96, Left = form.ClientSize.Width - 96 - 12, DialogResult = DialogResult.Cancel };
            ok.Tag = new Dictionary<string, object>
            {
                [StringTable.GetText345()] = inputs,
                [StringTable.GetText346()] = target
            };
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            DialogResult result = owner == null ? form.ShowDialog() : form.ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                onConfirm?.Invoke(ok, EventArgs.Empty);
            }
            else
            {
                onCancel?.Invoke(cancel, EventArgs.Empty);
            }
            form.Dispose();
        }
    }
}
