/*
 * Builds a movable calculator panel inside a parent control and evaluates arithmetic entered with
 * its buttons or the keyboard. Clicking any of the other controls hides them all and shows the
 * panel, and the title bar's close label reverses that. Every input path edits the shared
 * calculationStatement string and then writes it to the text box. That text box's TextChanged
 * handler re-filters and validates the text, and it can rewrite or reject it. Each operator press
 * first collapses the statement to the result of its first operation, and resetFlag marks a shown
 * result so that the next digit starts a new statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using App.Strings;

namespace App.CaptureCrypto
{
    public class CalculatorPanel
    {
        /// <summary>
        /// The constructor stores the sizes first because BuildPanel reads controlWidth,
        /// buttonWidth and buttonHeight. Instance field initializers such as border, leftOff and
        /// buttonCols have already run, so the formula sees their values. The panel is built
        /// visible, while the other controls stay visible until one of them is clicked.
        /// </summary>
        public CalculatorPanel(Control parent, Control[] controlArray, int width)
        {
            control = parent;
            controlWidth = width;
            // Five square buttons, each with a border margin on both sides, must fit inside the
            // width minus the two left offsets, and integer division truncates. Example: a width
            // of 260 gives (260 - 10 - 10) / 5 = 48, so each button slot is 48 + 2 = 50 pixels and
            // a row is 250.
            buttonWidth = (width - 2 * leftOff - 2 * buttonCols * border) / buttonCols;
            buttonHeight = buttonWidth;

            otherControls = controlArray;

            // otherControls must be assigned before this call, since AssociateEvents enumerates
            // it.
            AssociateEvents();
            BuildPanel();
        }

        public bool Visible
        {
            // Reports panelMain.Visible, which Toggle uses to choose between Close and Open.
            get { return panelMain.Visible; }
        }

        private void AssociateEvents()
        {
            // A click on any of these controls opens the calculator; the handlers are added once
            // here and never removed.
            foreach (Control control in otherControls)
            {
                control.Click += new EventHandler(ShowButtonClick);
            }
        }

        /// <summary>
        /// Hides every other control and shows the panel. sender and e are ignored, which lets Open
        /// pass nulls.
        /// </summary>
        private void ShowButtonClick(object sender, EventArgs e)
        {
            foreach (Control control in otherControls)
            {
                control.Visible = false;
            }
            SetPanelVisible(true);
        }

        public void Open()
        {
            ShowButtonClick(null, null);
        }

        public void Close()
        {
            HideButtonClick(null, null);
        }

        public void Toggle()
        {
            if (Visible) Close();
            else Open();
        }

        private void BuildPanel()
        {
            // The width is set before GetButtonPanel runs, because that method sizes the button
            // grid from panelMain.Width.
            panelMain.Width = controlWidth;
            panelMain.FlowDirection = FlowDirection.TopDown;
            panelMain.BorderStyle = BorderStyle.FixedSingle;
            panelMain.Visible = true;
            panelMain.AutoSize = true;

            // Only red and blue are scaled by the factor, which gives a slightly green-tinted copy
            // of the parent's background. Example: a parent colour of (200, 200, 200) becomes
            // (180, 200, 180). The Math.Min bound never changes a value here, because the inputs
            // are at most 255.
            double factor = 0.9;
            int redValue = Convert.ToInt32(Math.Min(255, factor * control.BackColor.R + 0));
            int greenValue = Convert.ToInt32(Math.Min(255, control.BackColor.G + 0));
            int blueValue = Convert.ToInt32(Math.Min(255, factor * control.BackColor.B + 0));
            panelMain.BackColor = Color.FromArgb(redValue, greenValue, blueValue);
            panelMain.Top = 5;
            panelMain.Left = 5;
            // The bottom padding of one border leaves a gap below the button grid.
            panelMain.Padding = new Padding(0, 0, 0, border);
            // Children are added in this order so that the top-down flow stacks the title bar,
            // then the text box, then the button grid.
            panelMain.Controls.Add(GetTitleBarPanel());
            panelMain.Controls.Add(GetTextBoxPanel());
            panelMain.Controls.Add(GetButtonPanel());
            control.Controls.Add(panelMain);
            // BringToFront places the panel above sibling controls already in the parent.
            panelMain.BringToFront();
        }

        /// <summary>
        /// Builds the title row from two parts: a drag label that moves the whole panel, and a
        /// close label that hides it. The width is split 80 to 20 between them.
        /// </summary>
        private FlowLayoutPanel GetTitleBarPanel()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel()
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                Left = 0,
                Visible = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Margin = new Padding(0, 0, 0, 0)
            };
            // The title label
            Label labelDrag = new Label();
            labelDrag.TextAlign = ContentAlignment.MiddleLeft;
            labelDrag.Text = StringTable.GetText20();
            int padding = 2;
            labelDrag.Margin = new Padding(padding, padding, padding, padding);
            labelDrag.Padding = new Padding(padding, padding, padding, padding);
            labelDrag.Font = new Font(StringTable.GetText21(), 8, FontStyle.Regular);
            labelDrag.AutoSize = false;
            double factor = 0.8;
            // For a width of 260, the drag label gets 0.8 * (260 - 8) = 201.6, rounded to 202, and
            // the close label below gets about 0.2 * 252 = 50.4, rounded to 50. Adding the 2-pixel
            // margins on both sides of both labels, the row totals 260.
            labelDrag.Width = Convert.ToInt32(factor * (controlWidth - 4 * padding));
            labelDrag.Visible = true;
            // A null Tag means no drag is in progress; while the mouse button is held, the drag
            // handlers store the last cursor position here.
            labelDrag.Tag = null;
            labelDrag.Cursor = Cursors.SizeAll;
            labelDrag.MouseDown += new MouseEventHandler(DragLabelMouseDown);
            labelDrag.MouseUp += new MouseEventHandler(DragLabelMouseUp);
            labelDrag.MouseMove += new MouseEventHandler(DragLabelMouseMove);
            ToolTip.SetToolTip(labelDrag, StringTable.GetText22());

            // The close button
            Label buttonClose = GeneralUtility.Clone<Label>(labelDrag);
            buttonClose.Width = Convert.ToInt32((1 - factor) * (controlWidth - 4 * padding));
            buttonClose.Text = StringTable.GetText23();
            buttonClose.Font = new Font(StringTable.GetText24(), 10, FontStyle.Bold);
            // highlightColour is the resting colour. ButtonMouseEnter and ButtonMouseLeave swap it
            // with highlightMouseClickColour while the pointer is over the label.
            buttonClose.BackColor = highlightColour;
            buttonClose.TextAlign = ContentAlignment.MiddleCenter;
            buttonClose.ForeColor = Color.White;
            buttonClose.Cursor = Cursors.Hand;
            buttonClose.Click += new EventHandler(HideButtonClick);
            buttonClose.MouseEnter += new EventHandler(ButtonMouseEnter);
            buttonClose.MouseHover += new EventHandler(ButtonMouseEnter);
            buttonClose.MouseLeave += new EventHandler(ButtonMouseLeave);
            ToolTip.SetToolTip(buttonClose, StringTable.GetText25());

            panel.Controls.Add(labelDrag);
            panel.Controls.Add(buttonClose);

            return panel;
        }

        /// <summary>
        /// Builds the single-line entry box that mirrors calculationStatement and also accepts
        /// direct typing.
        /// </summary>
        private FlowLayoutPanel GetTextBoxPanel()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel()
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Left = leftOff
            };

            textBoxPanel = new TextBox();
            // The box spans the width less the left offsets and its own margins: 260 - 10 - 2 =
            // 248 for a width of 260.
            textBoxPanel.Width = controlWidth - 2 * leftOff - 2 * border;
            textBoxPanel.Font = new Font(StringTable.GetText26(), 12, FontStyle.Bold);
            textBoxPanel.Height = textBoxHeightFraction;
            textBoxPanel.Margin = new Padding(border, border, border, border);
            textBoxPanel.Visible = true;
            // MaxLength limits what the user can type; statements that the handlers assign through
            // the Text property are not cut by it.
            textBoxPanel.MaxLength = 20;
            // All three handlers feed the shared statement. TextChanged filters and validates each
            // edit, KeyUp evaluates on Enter, and KeyPress evaluates before an operator key is
            // added.
            textBoxPanel.TextChanged += new EventHandler(TextBoxChangeEvent);
            textBoxPanel.KeyUp += new KeyEventHandler(TextBoxKeyUpEvent);
            textBoxPanel.KeyPress += new KeyPressEventHandler(TextBoxKeyPressEvent);

            panel.Controls.Add(textBoxPanel);
            return panel;
        }

        /// <summary>
        /// Lays out the 19 button texts in a grid of five columns and four rows, and picks each
        /// button's click handler from its text.
        /// </summary>
        private FlowLayoutPanel GetButtonPanel()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();

            panel.FlowDirection = FlowDirection.LeftToRight;
            panel.Width = panelMain.Width - 2 * leftOff;
            panel.Left = leftOff;

            // The order fills the grid row by row from the left. Every entry but the last is one
            // slot wide and the last is two slots wide, so 18 + 2 = 20 slots fill the grid
            // exactly. The fifteenth entry is built the same way as sup2, so that it can match
            // that field below.
            string[] text = { StringTable.GetText8(), StringTable.GetText9(), StringTable.GetText10(), StringTable.GetText14(),
                 StringTable.GetText27(), StringTable.GetText5(), StringTable.GetText6(), StringTable.GetText7(), StringTable.GetText13(),
                 StringTable.GetText28(), StringTable.GetText2(), StringTable.GetText3(), StringTable.GetText4(), StringTable.GetText12(),
                 StringTable.GetText16() + (char)178, StringTable.GetText1(), StringTable.GetText17(), StringTable.GetText11(), StringTable.GetText29()};

            // count is 19, which matches the length of buttonArray, where every button is stored
            // below.
            int count = text.Count();

            //FOR EACH BUTTON
            for (int i = 0; i < count; i++)
            {
                Button button;

                // Only the final text gets the double-width size (sz 2). A width of 48 becomes 2 *
                // (48 + 1) = 98, which with its margins fills two 50-pixel slots.
                if (i < count - 1)
                {
                    button = CreateButton(text[i]);
                }
                else
                {
                    button = CreateButton(text[i], 2);
                }

                //register click event
                if (operatorList.Contains(button.Text.Trim()))
                {
                    button.Click += new EventHandler(NumberClick);
                }
                else if (mathOperatorList.Contains(button.Text.Trim()))
                {
                    button.Click += new EventHandler(PerformOperation);
                }
                else if (StringTable.GetText29().Equals(button.Text.Trim()))
                {
                    button.Click += new EventHandler(EqualsOperation);
                }
                else if (StringTable.GetText17().Equals(button.Text.Trim()))
                {
                    button.Click += new EventHandler(DecimalPointOperation);
                }
                else if (StringTable.GetText27().Equals(button.Text.Trim()))
                {
                    button.Click += new EventHandler(ClearOperation);
                }
                else if (sup2.Equals(button.Text.Trim()))
                {
                    // The sup2 and GetText28 buttons share one handler, which tells them apart by
                    // comparing the sender's text again.
                    button.Click += new EventHandler(PerformOperationOnTextBox);
                }
                else if (StringTable.GetText28().Equals(button.Text.Trim()))
                {
                    button.Click += new EventHandler(PerformOperationOnTextBox);
                }

                buttonArray[i] = button;
                panel.Controls.Add(button);
            }

            //SET THE PANEL HEIGHT
            panel.Height = 2 * buttonRows * border + buttonRows * buttonHeight;
            return panel;
        }

        /// <summary>
        /// sz 0 gives one slot, sz 1 a button two rows tall, and any other value a button two
        /// columns wide. The extra span includes the inner margins so the button lines up with the
        /// grid. Two stacked slots take 2 * (h + 2 * border), and a tall button of 2 * (h + border)
        /// plus its own two margins takes the same.
        /// </summary>
        private Button CreateButton(String _text, int sz = 0)
        {
            Button button = new Button();
            button.Text = _text;
            button.Margin = new Padding(border, border, border, border);
            button.TextAlign = ContentAlignment.MiddleCenter;
            button.Visible = true;
            button.Font = new Font(StringTable.GetText26(), 12, FontStyle.Bold);
            if (sz == 0)
            {
                button.Width = buttonWidth;
                button.Height = buttonHeight;
            }
            else if (sz == 1)
            {
                button.Width = buttonWidth;
                button.Height = 2 * (buttonHeight + border);
            }
            else
            {
                button.Width = 2 * (buttonWidth + border);
                button.Height = buttonHeight;
            }
            return button;
        }

        ///                       <summary>
        /// /                       Appends the clicked digit to the statement.
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void NumberClick(object sender, EventArgs e)
        {
            try
            {
                Button button = (Button)sender;
                // After a result is shown, resetFlag makes the next digit start a new statement
                // instead of appending to the result.
                if (resetFlag)
                {
                    calculationStatement = StringTable.GetText0();
                    resetFlag = false;
                }
                // The button text is appended as it is. Assigning it to the text box then raises
                // TextChanged, which re-validates the whole statement and may rewrite it.
                calculationStatement += button.Text;
                textBoxPanel.Text = calculationStatement;
                textBoxPanel.Focus();
                textBoxPanel.SelectionStart = textBoxPanel.TextLength;
            }
            catch
            {
                // Any exception in these steps, such as a sender that is not a Button, is answered
                // with a beep rather than propagated.
                beepSound.Play();
            }
        }

        ///                       <summary>
        /// /                       Performs mathematical operation between numbers and could perform math on its own.
        /// /                    1) " k x + " 
        /// /                    2) " k x - "
        /// /                    3) " k x ÷ "
        /// /                    4) " k x × "
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void PerformOperation(object sender, EventArgs e)
        {
            try
            {
                String operation = ((Button)sender).Text;
                int length = calculationStatement.Length;
                //  This statement might has oper at the end because we want to override it
                if (length > 1)
                {
                    // If the statement already ends with an operator, the new operator replaces
                    // it, so pressing two operators in a row keeps only the last one. A statement
                    // of one character is left alone, so a lone leading operator is not replaced.
                    if (mathOperatorList.Contains(calculationStatement[length - 1].ToString()))
                    {
                        calculationStatement = calculationStatement.Substring(0, length - 1) + operation;
                    }
                }

                // Handle first operation differently
                if (ValidateTextStatementForLevel1Operation(operation))
                {
                    // This runs only when the statement does not end with an operator, or when it
                    // is empty and the operator is GetText12. The pending operation is evaluated
                    // first and then the new operator is appended. So 12, GetText11, 3 followed by
                    // another operator becomes 15 followed by that operator. For an empty
                    // statement, PerformOnDemandMath returns the GetText0 value, so the statement
                    // starts with GetText12.
                    calculationStatement = PerformOnDemandMath(calculationStatement) + operation;
                }

                textBoxPanel.Text = calculationStatement;
                textBoxPanel.Focus();
                textBoxPanel.SelectionStart = textBoxPanel.TextLength;
                // Clearing resetFlag lets digits entered after an operator append, which keeps a
                // previous result as the left operand.
                resetFlag = false;
            }
            catch
            {
                beepSound.Play();
            }
        }

        ///                       <summary>
        /// /                       Evaluates the current statement and shows the result.
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void EqualsOperation(object sender, EventArgs e)
        {
            try
            {
                // A statement at its GetText0 value, or one holding only an operator, has nothing
                // to evaluate and just beeps.
                if (calculationStatement.Equals(StringTable.GetText0()) || mathOperatorList.Contains(calculationStatement))
                {
                    beepSound.Play();
                }
                else
                {
                    // Only the first operation is evaluated, and a trailing operator is dropped.
                    // For example, 5 followed by an operator evaluates to 5, because GetNumberList
                    // yields one number and one operator.
                    calculationStatement = PerformOnDemandMath(calculationStatement);
                    textBoxPanel.Text = calculationStatement;
                    textBoxPanel.Focus();
                    textBoxPanel.SelectionStart = textBoxPanel.TextLength;
                }
                // This is set even after a beep, so the next digit or decimal point starts a fresh
                // statement.
                resetFlag = true;
            }
            catch
            {
                beepSound.Play();
            }
        }

        ///                       <summary>
        /// /                       Adds a decimal point unless the current number already has one.
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void DecimalPointOperation(object sender, EventArgs e)
        {
            try
            {
                if (resetFlag)
                {
                    // As in NumberClick, a point entered after a result starts a new statement.
                    calculationStatement = StringTable.GetText0();
                    resetFlag = false;
                }
                int length = calculationStatement.Length;
                // A point is appended directly when the statement is empty or ends with an
                // operator, because that begins a new number.
                if (length == 0)
                {
                    calculationStatement += StringTable.GetText17();
                }
                else if (mathOperatorList.Contains(calculationStatement[length - 1].ToString()))
                {
                    calculationStatement += StringTable.GetText17();
                }
                else
                {
                    // Otherwise the last number from GetNumberList decides. For 1.5, an operator
                    // and 2, the last number is 2, so a point is appended; if the last number were
                    // 2.5, the press would beep.
                    List<String> numbers = GetNumberList(calculationStatement)[StringTable.GetText30()];
                    length = numbers.Count();
                    if (numbers[length - 1].Contains(StringTable.GetText17()))
                    {
                        beepSound.Play();
                    }
                    else
                    {
                        calculationStatement += StringTable.GetText17();
                    }
                }
                textBoxPanel.Text = calculationStatement;
                textBoxPanel.Focus();
                textBoxPanel.SelectionStart = textBoxPanel.TextLength;
            }
            catch
            {
                beepSound.Play();
            }
        }

        ///                       <summary>
        /// /                       Clears the statement and the textbox.
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void ClearOperation(object sender, EventArgs e)
        {
            // Resets to the GetText0 starting value and clears resetFlag. The text box assignment
            // raises TextChanged with that value.
            calculationStatement = StringTable.GetText0();
            textBoxPanel.Text = calculationStatement;
            textBoxPanel.Focus();
            textBoxPanel.SelectionStart = textBoxPanel.TextLength;
            resetFlag = false;
        }

        ///                       <summary>
        /// /                       Applies the square or the square root to the last number
        /// /                       of the statement and rebuilds the statement.
        /// /                       </summary>
        /// /                       <param name="sender">Sender.</param>
        /// /                       <param name="e">E.</param>
        private void PerformOperationOnTextBox(object sender, EventArgs e)
        {
            // Replaces the last number of the statement with that number raised to a power: the
            // power is parsed from GetText3 for the sup2 button, and from GetText32 for the
            // GetText28 button. The result is rounded to 10 decimal places.
            int length = calculationStatement.Length;
            if (calculationStatement.Equals(StringTable.GetText0()) || mathOperatorList.Contains(calculationStatement))
            {
                beepSound.Play();
            }
            else if (!operatorList.Contains(calculationStatement[length - 1].ToString()))
            {
                beepSound.Play();
            }
            else
            {
                // current button
                string button_Text = ((Button)sender).Text;

                // get all the numbers and opetators
                Dictionary<string, List<string>> array_list = GetNumberList(calculationStatement);
                // Only the last entry of the numbers list changes. The operator list is reused
                // unchanged, and FormulateStatementFromGroupedList interleaves the two lists
                // again.
                List<string> numbersArray = array_list[StringTable.GetText30()];

                length = numbersArray.Count();
                string currentNumber = numbersArray[length - 1];
                string returnStatement = StringTable.GetText0();

                if (button_Text.Equals(sup2))
                {
                    // Both branches pass GetText31 as supression, which is the only value for
                    // which PerformOperatorSingleOperationStatement computes anything.
                    returnStatement = PerformOperatorSingleOperationStatement(currentNumber, StringTable.GetText3(), StringTable.GetText31());
                }
                else if (button_Text.Equals(StringTable.GetText28()))
                {
                    returnStatement = PerformOperatorSingleOperationStatement(currentNumber, StringTable.GetText32(), StringTable.GetText31());
                }
                numbersArray[length - 1] = returnStatement;
                array_list[StringTable.GetText30()] = numbersArray;
                calculationStatement = FormulateStatementFromGroupedList(array_list);
            }

            // common functionality between two operators
            textBoxPanel.Text = calculationStatement;
            textBoxPanel.Focus();
            textBoxPanel.SelectionStart = textBoxPanel.TextLength;
            // resetFlag is set after the text box update, so the next digit starts a new statement
            // rather than extending the transformed one.
            resetFlag = true;
        }

        /// <summary>
        /// Gets the single operator operation statement.
        /// It raises the first number to the power of the second (a^b).
        /// </summary>
        /// <returns>The single operator operation statement.</returns>
        /// <param name="number1">Number1.</param>
        /// <param name="number2">Number2.</param>
        /// <param name="supression">Supression.</param>
        private string PerformOperatorSingleOperationStatement(string number1, string number2, string supression)
        {
            string returnStatement = StringTable.GetText0();

            if (supression.Equals(StringTable.GetText31()))
            {
                returnStatement = Math.Round(Math.Pow(Convert.ToDouble(number1), Convert.ToDouble(number2)), 10).ToString();
            }
            return returnStatement;
        }

        ///                       <summary>
        /// /                       Formulates the statement from grouped list.
        /// /                   - the dictionary has two keys: numbers and operators.
        /// /                   - this will give us formulate anything as
        /// /                     1 + 2 + 3 + 4 +.....
        /// /                     Thereby, producing a singular string   
        /// /                       </summary>
        /// /                       <returns>The from grouped list.</returns>
        /// /                       <param name="numberOperationAlgo">Number operation algo.</param>
        private string FormulateStatementFromGroupedList(Dictionary<string, List<string>> numberOperationAlgo)
        {
            // Writes each number followed by the operator at the same index. Numbers [12, 4] with
            // operators [op] give 12 op 4. When there are as many operators as numbers, the
            // trailing operator is kept; operators beyond the number count are dropped.
            string newStatement = StringTable.GetText0();
            List<string> numbers = numberOperationAlgo[StringTable.GetText30()];
            List<string> operators = numberOperationAlgo[StringTable.GetText33()];
            int operatorCount = operators.Count();
            int index = 0;
            foreach (string number in numbers)
            {
                newStatement += number;
                if (index < operatorCount)
                {
                    newStatement += operators[index];
                }
                index += 1;
            }

            return newStatement;
        }

        ///                       <summary>
        /// /                       Validates whether the statement can take an arithmetic operator.
        /// /                       </summary>
        /// /                       <returns><c>true</c>, if text statement for level1 operation was valided, <c>false</c> otherwise.</returns>
        /// /                       <param name="currentButton">Current button.</param>
        private bool ValidateTextStatementForLevel1Operation(string currentButton)
        {
            // An empty statement accepts only GetText12, which PerformSingleStatement treats as
            // subtraction, so that a number can begin with that sign. Any other statement accepts
            // an operator unless it already ends with one of the four in mathOperatorList.
            bool flag = true;
            if (calculationStatement.Equals(StringTable.GetText0()))
            {
                if (currentButton.Equals(StringTable.GetText12()))
                {
                    return flag;
                }
                else
                {
                    return !flag;
                }
            }
            else
            {
                int length = calculationStatement.Length;
                string stmt = calculationStatement[length - 1].ToString();
                if (mathOperatorList.Contains(stmt))
                {
                    return !flag;
                }

                return flag;
            }
        }

        ///                       <summary>
        /// /                       Performs on demand math.   
        ///                    - Performs the first operation of the current statement
        /// /                     and returns the result.
        /// /                       </summary>
        /// /                       <returns>The on demand math.</returns>
        /// /                       <param name="statement">Statement.</param>
        private string PerformOnDemandMath(string statement)
        {
            string returnStatement = StringTable.GetText0();

            //remove empty space
            statement = statement.Trim();

            //if it is empty
            if (statement.Equals(StringTable.GetText0())) return returnStatement;

            //If we have just one number
            if (statement.Length == 1)
            {
                // A single character, whether digit or operator, is returned unchanged without
                // parsing.
                returnStatement = statement;
                return returnStatement;
            }

            Dictionary<string, List<string>> numberList = GetNumberList(statement);
            List<string> operators = numberList[StringTable.GetText33()];
            List<string> numbers = numberList[StringTable.GetText30()];
            int operatorSize = operators.Count();
            int numberSize = numbers.Count();

            // With no operator, or with an operator but only one number (as in a statement ending
            // with its operator), the first number is the result.
            if (operatorSize == 0 || numberSize == 1)
            {
                returnStatement = numbers[0];
            }
            else
            {
                // Only numbers[0], numbers[1] and operators[0] are used. For 1, GetText11, 2,
                // GetText11, 3 the result is 3, and the last operand is lost. PerformOperation
                // keeps statements to one pending operation, so the usual input has just two
                // numbers.
                returnStatement = PerformSingleStatement(numbers[0], numbers[1], operators[0]);
            }

            return returnStatement;
        }

        /// <summary>
        /// Performs the single statement operation betweeen two numbers.
        /// </summary>
        /// <returns>The single statement.</returns>
        /// <param name="number1">Number1.</param>
        /// <param name="number2">Number2.</param>
        /// <param name="performer">Performer.</param>
        private string PerformSingleStatement(string number1, string number2, string performer)
        {
            string returnStatement = StringTable.GetText0();
            // Addition and subtraction results are not rounded, while multiplication and division
            // results are rounded to 10 decimal places. Dividing a double by zero does not throw;
            // it produces the text of an infinity or NaN. A performer that matches none of the
            // four returns the GetText0 value.
            if (performer.Equals(StringTable.GetText11()))
            {
                returnStatement = (Convert.ToDouble(number1) + Convert.ToDouble(number2)).ToString();
            }
            else if (performer.Equals(StringTable.GetText12()))
            {
                returnStatement = (Convert.ToDouble(number1) - Convert.ToDouble(number2)).ToString();
            }
            else if (performer.Equals(StringTable.GetText13()))
            {
                returnStatement = Math.Round(Convert.ToDouble(number1) * Convert.ToDouble(number2), 10).ToString();
            }
            else if (performer.Equals(StringTable.GetText14()))
            {
                returnStatement = Math.Round(Convert.ToDouble(number1) / Convert.ToDouble(number2), 10).ToString();
            }
            return returnStatement;
        }

        /// <summary>
        /// Goes through a statement and figures out all the numbers
        /// and all the operators on that statement.
        /// Eg. 12 + 2 × 2 will return 
        ///     numbers: list(12, 2, 2) 
        ///     operators: list(+, ×)
        /// </summary>
        /// <returns>The number list.</returns>
        /// <param name="statement">Statement.</param>
        private Dictionary<string, List<string>> GetNumberList(string statement)
        {
            // Scans left to right. Characters in the operatorList field, the GetText17 character
            // and the first character build the current number; every other character ends that
            // number and is recorded as an operator. The local operatorList shadows the field,
            // hence this.operatorList in the test. Example: GetText12, 5, GetText11, 3 yields the
            // numbers GetText12 5 and 3 with one operator, because the leading character stays in
            // the first number. Two operators in a row add an empty number.
            Dictionary<string, List<string>> returnList = new Dictionary<string, List<string>>();
            List<string> numberList = new List<string>();
            List<string> operatorList = new List<string>();

            string tempNumber = StringTable.GetText0();
            int position = 0;
            foreach (char c in statement)
            {
                position += 1;
                string character = c.ToString();
                if (this.operatorList.Contains(character) || StringTable.GetText17().Equals(character) || position == 1)
                {
                    tempNumber += character;
                }
                else
                {
                    operatorList.Add(character);
                    numberList.Add(tempNumber);
                    tempNumber = StringTable.GetText0();
                }
            }
            // A trailing operator leaves tempNumber at its reset value, so no number is added for
            // it. For 5 followed by an operator, both lists then hold one entry.
            if (!tempNumber.Equals(StringTable.GetText0()))
            {
                numberList.Add(tempNumber);
            }
            returnList[StringTable.GetText30()] = numberList;
            returnList[StringTable.GetText33()] = operatorList;
            return returnList;
        }

        /// <summary>
        /// Sets the visibility of the calculator panel.
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public void SetPanelVisible(bool value)
        {
            panelMain.Visible = value;
        }

        /// <summary>
        /// Hides the calculator and shows the other controls.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HideButtonClick(object sender, EventArgs e)
        {
            // Hides the panel and makes every other control visible again, which undoes
            // ShowButtonClick.
            SetPanelVisible(false);

            foreach (Control control in otherControls)
            {
                control.Visible = true;
            }
        }

        /// <summary>
        /// Buttons the mouse hover.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void ButtonMouseEnter(object sender, EventArgs e)
        {
            // Only the close label is wired to these hover handlers, so the cast to Label holds
            // for them.
            Label button = (Label)sender;
            button.BackColor = highlightMouseClickColour;
        }

        /// <summary>
        /// Buttons the mouse hover.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void ButtonMouseLeave(object sender, EventArgs e)
        {
            Label button = (Label)sender;
            button.BackColor = highlightColour;
        }

        /// <summary>
        /// Dragging enabler. MouseDown.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void DragLabelMouseDown(object sender, MouseEventArgs e)
        {
            Label label = (Label)sender;
            // Stores the screen position where the drag starts. The null check keeps an existing
            // start point if MouseDown repeats before MouseUp.
            if (label.Tag == null)
            {
                label.Tag = System.Windows.Forms.Cursor.Position;
            }
        }

        /// <summary>
        /// Dragging enabler. MouseUp.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void DragLabelMouseUp(object sender, MouseEventArgs e)
        {
            Label label = (Label)sender;
            label.Tag = null;
        }

        /// <summary>
        /// Dragging enabler. MouseMove.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void DragLabelMouseMove(object sender, MouseEventArgs e)
        {
            Label label = (Label)sender;
            if (label.Tag != null)
            {
                // Moves the panel by the cursor movement since the last event, then stores the new
                // position, so each step applies only its own delta. Example: starting at (100,
                // 100), a cursor at (110, 95) moves the panel 10 right and 5 up.
                Point formerLocation = (Point)label.Tag;
                Point newLocation = System.Windows.Forms.Cursor.Position;
                int deltaX = newLocation.X - formerLocation.X;
                int deltaY = newLocation.Y - formerLocation.Y;

                panelMain.Left += deltaX;
                panelMain.Top += deltaY;

                label.Tag = newLocation;
            }
        }

        /// <summary>
        /// On Keyboard event fired from typing something
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void TextBoxChangeEvent(object sender, EventArgs e)
        {
            // Validate values here
            TextBox tbox = (TextBox)sender;
            // Rebuilds the typed text character by character. Characters in operandList are kept,
            // GetText15 is converted to GetText13 (multiplication), and GetText14 is kept. Any
            // other character restores calculationStatement and stops. This handler also runs
            // whenever the other handlers assign the text, so their statements pass through the
            // same filter.
            string value = tbox.Text;
            string returnValue = StringTable.GetText0();

            int lengthValue = value.Length;
            int previousLength;
            for (int i = 0; i < lengthValue; ++i)
            {
                string currentValue = value[i].ToString();
                if (operandList.Contains(currentValue))
                {
                    returnValue += currentValue;
                }
                else if (currentValue.Equals(StringTable.GetText15()))
                {
                    returnValue += StringTable.GetText13();
                }
                else if (currentValue.Equals(StringTable.GetText14()))
                {
                    returnValue += StringTable.GetText14();
                }
                else
                {
                    tbox.Text = calculationStatement;
                    tbox.SelectionStart = tbox.TextLength;
                    return;
                }
            }
            // ValidateTextBoxInput rejects doubled operators or points, a leading GetText13 or
            // GetText14, and a second point in one number. A rejected edit is undone by restoring
            // calculationStatement.
            if (!ValidateTextBoxInput(returnValue))
            {
                tbox.Text = calculationStatement;
                tbox.SelectionStart = tbox.TextLength;
                return;
            }
            // Occurrences of GetText34 are removed before the statement is committed.
            returnValue = returnValue.Replace(StringTable.GetText34(), StringTable.GetText0());
            previousLength = calculationStatement.Length;
            calculationStatement = returnValue;
            // To prevent double time resetting this thing
            if (resetFlag && previousLength < lengthValue && previousLength > 0)
            {
                // Typing after a result clears resetFlag when the text grew and the previous
                // statement was not empty. The typed characters then extend the result, and a
                // following digit button does not clear it. Example: with a result of 15, typing 2
                // gives 152 and clears the flag.
                resetFlag = false;
            }
            // Writing the text back keeps the box in step with the statement when characters were
            // mapped or removed, and moves the caret to the end.
            tbox.Text = calculationStatement;
            tbox.SelectionStart = tbox.TextLength;
        }

        /// <summary>
        /// Key up event from the keyboard
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void TextBoxKeyUpEvent(object sender, KeyEventArgs e)
        {
            // Enter evaluates the statement; EqualsOperation ignores the throwaway button passed
            // as sender.
            if (e.KeyData.Equals(Keys.Return))
            {
                Button button = new Button();
                button.Text = StringTable.GetText29();
                EqualsOperation(button, null);
            }
        }

        /// <summary>
        /// Key press event from the keyboard
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void TextBoxKeyPressEvent(object sender, KeyPressEventArgs e)
        {
            // Typing one of the four keyboard operators first evaluates the pending operation,
            // then shows the result followed by the key character. Writing that text raises
            // TextChanged, which maps GetText15 to GetText13. Because the text grew from a
            // non-empty result, TextChanged also clears the resetFlag that EqualsOperation set.
            if (keyBoardOperandList.Contains(e.KeyChar.ToString()))
            {
                Button button = new Button();
                button.Text = StringTable.GetText29();
                EqualsOperation(button, null);
                textBoxPanel.Text = calculationStatement + e.KeyChar.ToString();
                textBoxPanel.Focus();
                textBoxPanel.SelectionStart = textBoxPanel.TextLength;
            }
        }

        /// <summary>
        /// Validates the text box input.
        /// </summary>
        /// <returns><c>true</c>, if text box input was validated, <c>false</c> otherwise.</returns>
        /// <param name="statement">Statement.</param>
        private bool ValidateTextBoxInput(string statement)
        {
            // Walks the characters once, comparing each with the previous one. Example: 1.2.3
            // fails at the second point because the current number already has one. By contrast,
            // 1.2 GetText11 3.4 passes, because the operator resets alreadyHasOneDecimal. A
            // leading GetText11 or GetText12 is allowed.
            bool returnValue = true;
            int lengthStatement = statement.Length;
            string prevStatement = StringTable.GetText0();
            bool alreadyHasOneDecimal = false;
            for (int i = 0; i < lengthStatement; ++i)
            {
                string ch = statement[i].ToString();
                if (StringTable.GetText17().Equals(prevStatement) && StringTable.GetText17().Equals(ch))
                {
                    return false;
                }
                if (mathOperatorList.Contains(prevStatement) && mathOperatorList.Contains(ch))
                {
                    return false;
                }
                if (i == 0 && (ch.Equals(StringTable.GetText13()) || ch.Equals(StringTable.GetText14())))
                {
                    return false;
                }
                if (mathOperatorList.Contains(prevStatement))
                {
                    alreadyHasOneDecimal = false;
                }
                if (StringTable.GetText17().Equals(ch) && alreadyHasOneDecimal)
                {
                    return false;
                }
                if (StringTable.GetText17().Equals(ch))
                {
                    alreadyHasOneDecimal = true;
                }

                prevStatement = ch;
            }
            return returnValue;
        }

        private Control control;
        private int controlWidth;
        private int buttonWidth;
        private int buttonHeight;
        /// <summary>
        /// The statement that every handler shares; the text box shows it after each update, and
        /// GetText0 is its starting and cleared value.
        /// </summary>
        private string calculationStatement = StringTable.GetText0();

        private string[] operatorList = { StringTable.GetText1(), StringTable.GetText2(), StringTable.GetText3(), StringTable.GetText4(), StringTable.GetText5(), StringTable.GetText6(), StringTable.GetText7(), StringTable.GetText8(), StringTable.GetText9(), StringTable.GetText10() };
        /// <summary>
        /// The four operators that PerformSingleStatement evaluates: GetText11 adds, GetText12
        /// subtracts, GetText13 multiplies and GetText14 divides.
        /// </summary>
        private string[] mathOperatorList = { StringTable.GetText11(), StringTable.GetText12(), StringTable.GetText13(), StringTable.GetText14() };
        /// <summary>
        /// Keys that trigger evaluation in TextBoxKeyPressEvent. GetText15 is accepted in place of
        /// GetText13 and mapped to it in TextBoxChangeEvent.
        /// </summary>
        private string[] keyBoardOperandList = { StringTable.GetText11(), StringTable.GetText12(), StringTable.GetText15(), StringTable.GetText14() };

        /// <summary>
        /// Text of the power button, built the same way as its entry in GetButtonPanel so that the
        /// two compare equal.
        /// </summary>
        private string sup2 = StringTable.GetText16() + (char)178;

        /// <summary>
        /// Every character the text box keeps unchanged; GetText15 is accepted too, but converted.
        /// </summary>
        private string[] operandList = { StringTable.GetText1(), StringTable.GetText2(), StringTable.GetText3(), StringTable.GetText4(), StringTable.GetText5(), StringTable.GetText6(), StringTable.GetText7(), StringTable.GetText8(), StringTable.GetText9(), StringTable.GetText10(), StringTable.GetText13(), StringTable.GetText11(), StringTable.GetText12(), StringTable.GetText14(), StringTable.GetText17() };
        /// <summary>
        /// Holds exactly the 19 buttons created in GetButtonPanel.
        /// </summary>
        private Button[] buttonArray = new Button[19];
        private TextBox textBoxPanel = new TextBox();
        private FlowLayoutPanel panelMain = new FlowLayoutPanel();
        /// <summary>
        /// Layout values read by the constructor's button-size formula and by the panel builders.
        /// Changing buttonCols or buttonRows also requires the button texts to fill the new grid.
        /// </summary>
        private int border = 1;
        private int leftOff = 5;
        private int buttonCols = 5;
        private int buttonRows = 4;
        private int textBoxHeightFraction = 40;
        private Color highlightColour = ColorTranslator.FromHtml(StringTable.GetText18());
        private Color highlightMouseClickColour = ColorTranslator.FromHtml(StringTable.GetText19());

        // Tool tip
        private ToolTip ToolTip = new ToolTip();

        // Common Icons
        private SystemSound beepSound = SystemSounds.Beep;

        /// <summary>
        /// True while a result is shown. NumberClick and DecimalPointOperation then start a new
        /// statement, and TextBoxChangeEvent clears the flag when the user types onto the result.
        /// </summary>
        private bool resetFlag = false;
        private Control[] otherControls;
    }
}
