using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace PowerAppGUI
{
   /// <summary>
   /// One editable row of the mask point table: the point number, its voltage and its current.
   /// </summary>
   public class CagMaskPointCtl : UserControl
   {
      private Label   lblID      = new Label();
      private TextBox txtVoltage = new TextBox();
      private TextBox txtCurrent = new TextBox();
      private double  nVoltage   = 0;
      private double  nCurrent   = 0;

      // events...
      public event ChangedValueHandler ChangedValue;
      public event EventHandler KeypadPopUp;

      public CagMaskPointCtl()
      {
         // the widths follow the header of the point table...
         lblID.SetBounds(0, 2, 19, 20);
         lblID.TextAlign = ContentAlignment.MiddleRight;
         txtVoltage.SetBounds(19, 2, 62, 20);
         txtCurrent.SetBounds(85, 2, 62, 20);
         txtVoltage.Text = FormatValue(nVoltage);
         txtCurrent.Text = FormatValue(nCurrent);
         txtVoltage.TextChanged += new EventHandler(txtValue_TextChanged);
         txtCurrent.TextChanged += new EventHandler(txtValue_TextChanged);
         txtVoltage.Click += new EventHandler(txtValue_Click);
         txtCurrent.Click += new EventHandler(txtValue_Click);
         Controls.AddRange(new Control[] { lblID, txtVoltage, txtCurrent });
      }

      #region Properties
      public double Voltage
      {
         get { return nVoltage; }
         set { txtVoltage.Text = FormatValue(value); }
      }  // Voltage property

      public double Current
      {
         get { return nCurrent; }
         set { txtCurrent.Text = FormatValue(value); }
      }  // Current property

      public ushort ID
      {
         set { lblID.Text = value.ToString(); }
      }  // ID property
      #endregion

      /// <summary>
      /// Highlights the row, or clears the highlight.
      /// </summary>
      public void Select(bool bSelect)
      {
         BackColor = bSelect ? SystemColors.Highlight : SystemColors.Control;
      }  // Select() method

      private static string FormatValue(double nValue)
      {
         return nValue.ToString("G6", CultureInfo.CurrentCulture);
      }

      private void txtValue_TextChanged(object sender, EventArgs e)
      {
         // text that is not a number leaves the value as it was...
         double nValue;
         if( !double.TryParse(((TextBox)sender).Text, NumberStyles.Float, CultureInfo.CurrentCulture, out nValue) )
            return;
         if( sender == txtVoltage )
            nVoltage = nValue;
         else
            nCurrent = nValue;
         if( ChangedValue != null )
            ChangedValue(this, e);
      }  // txtValue_TextChanged() method

      private void txtValue_Click(object sender, EventArgs e)
      {
         if( KeypadPopUp != null )
            KeypadPopUp(this, e);
      }  // txtValue_Click() method
   }  // CagMaskPointCtl class
}  // PowerAppGUI namespace
