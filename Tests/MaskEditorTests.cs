/*
 * Builds a CagMaskPointsCtl over a CagMask and takes one row per point from its inner panel. The
 * tests check that typing into a row updates the matching point, raises ChangedValue and
 * highlights the row, and that rows track the points after each UpdateDisplay. They also check how
 * non-editable points are laid out. The ControlClicks extension raises Click through reflection,
 * so a test can fire the keypad without a mouse.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PowerAppGUI;
using Xunit;

namespace Tests
{
    public class MaskEditorTests
    {
        /// <summary>
        /// UpdateDisplay builds the rows; each child of panelInnerContent is one row, in point
        /// order.
        /// </summary>
        private static CagMaskPointsCtl Editor(CagMask mask, out Control[] rows)
        {
            CagMaskPointsCtl editor = new CagMaskPointsCtl { Mask = mask, Size = new Size(200, 200) };
            editor.UpdateDisplay();
            rows = editor.Controls.Find("panelInnerContent", true)[0].Controls.Cast<Control>().ToArray();
            return editor;
        }

        [Fact]
        public void EditedRowIsCopiedBackIntoTheMaskAndSelected()
        {
            CagMask mask = new CagMask();
            mask.Points.Add(new CagMaskPoint(0, 10));
            mask.Points.Add(new CagMaskPoint(400, 0.5));
            Control[] rows;
            CagMaskPointsCtl editor = Editor(mask, out rows);
            object changed = null;
            object keypad = null;
            editor.ChangedValue += (sender, e) => changed = sender;
            editor.KeypadPopUp += (sender, e) => keypad = sender;

            Assert.Equal(2, rows.Length);
            // Each row holds a voltage box and then a current box.
            Assert.Equal(new[] { "0", "10" }, rows[0].Controls.OfType<TextBox>().Select(t => t.Text));
            rows[1].Controls.OfType<TextBox>().Last().Text = "0.75";
            // The valid 0.75 in the current box is copied into the point. The non-numeric voltage
            // text leaves the point's 400 V untouched.
            rows[1].Controls.OfType<TextBox>().First().Text = "not a number";

            Assert.Equal(0.75, mask.Points[1].Current);
            Assert.Equal(400, mask.Points[1].Voltage);
            Assert.Same(rows[1], changed);
            Assert.Equal(SystemColors.Highlight, rows[1].BackColor);
            Assert.NotEqual(SystemColors.Highlight, rows[0].BackColor);
            Assert.Null(keypad);
            // The keypad event fires only on a click, and its sender is the editor, not the row.
            rows[0].Controls.OfType<TextBox>().First().InvokeOnClick();
            Assert.Same(editor, keypad);
        }

        [Fact]
        public void RowsFollowTheMaskPoints()
        {
            CagMask mask = new CagMask();
            mask.Points.Add(new CagMaskPoint(0, 10));
            mask.Points.Add(new CagMaskPoint(100, 5));
            mask.Points.Add(new CagMaskPoint(400, 0.5));
            Control[] rows;
            CagMaskPointsCtl editor = Editor(mask, out rows);

            Assert.Equal(3, rows.Length);
            // Removing a point changes nothing on screen until UpdateDisplay rebuilds the rows.
            mask.Points.RemoveAt(2);
            editor.UpdateDisplay();
            Assert.Equal(2, editor.Controls.Find("panelInnerContent", true)[0].Controls.Count);

            editor.Mask = new CagMask();
            editor.UpdateDisplay();
            Assert.Empty(editor.Controls.Find("panelInnerContent", true)[0].Controls);
        }

        [Fact]
        public void HiddenPointsLeaveNoGapBetweenTheRows()
        {
            CagMask mask = new CagMask();
            mask.Points.Add(new CagMaskPoint(0, 10, false));
            mask.Points.Add(new CagMaskPoint(100, 5));
            mask.Points.Add(new CagMaskPoint(400, 0.5));
            Control[] rows;
            CagMaskPointsCtl editor = Editor(mask, out rows);

            // The first point is not editable: its row still exists but takes no space. The next
            // rows therefore sit at 0 and 24, one 24-pixel row apart.
            Assert.Equal(new[] { 0, 24 }, new[] { rows[1].Top, rows[2].Top });
            Assert.True(rows[2].Bottom <= editor.Controls.Find("panelInnerContent", true)[0].Height);
        }

        [Fact]
        public void MaskPointClonesWholeAndShowsMillivoltsAndMicroamps()
        {
            CagMaskPoint clone = (CagMaskPoint)new CagMaskPoint(3, 400, 0.5, false).Clone();

            Assert.Equal(3, clone.Index);
            // The four-argument constructor takes index, voltage, current and editable, and the
            // clone keeps all four.
            Assert.Equal(new object[] { 400.0, 0.5, false }, new object[] { clone.Voltage, clone.Current, clone.Editable });
            Assert.Equal("2.5 mV", new CagMaskPoint(0.0025, 1).GetVoltageAsString());
            Assert.Equal("500 uA", new CagMaskPoint(1, 0.0005).GetCurrentAsString());
        }
    }

    internal static class ControlClicks
    {
        public static void InvokeOnClick(this Control control)
        {
            // OnClick is protected, so it is looked up on Control by reflection and invoked with
            // empty event data, which raises Click as a real click would.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}
