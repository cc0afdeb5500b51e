using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PowerAppGUI
{
   public partial class CagMaskPointsCtl : UserControl
   {
      // metrics...
      const int nControlHeight = 24;

      // member variables...
      private CagMask              agMask          = null;

      private List<CagMaskPointCtl> agPointControls = new List<CagMaskPointCtl>();

      /// <summary>
      /// This flag is true only while UpdateDisplay is refreshing the rows.
      /// </summary>
      private bool bSkipChangedValueEvent = false;

      // events...
      public event ChangedValueHandler ChangedValue;

      public event EventHandler KeypadPopUp;

      public CagMaskPointsCtl()
      {
         InitializeComponent();
      }

      #region Properties

      public CagMask Mask
      {
         get { return agMask; }
         set { agMask = value; }
      }  // Mask property

      #endregion

      private void CagMaskPointsCtl_Load(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// This requires agMask to be non-null; UpdateDisplay checks that before calling
      /// UpdateScrollBar.
      /// </summary>
      private ushort GetNumberOfEditablePoints()
      {
         ushort nReturn = 0;
         foreach( CagMaskPoint agPoint in agMask.Points )
         {
            if( agPoint.Editable )
               nReturn++;
         }  // foreach...

         return nReturn;
      }  // GetNumberOfEditablePoints() method

      /// <summary>
      /// The index counts positions in agPointControls. An index past the end clears the highlight
      /// on every row.
      /// </summary>
      public void Select(ushort nControlToSelect)
      {
         ushort nIndex = 0;
         foreach( CagMaskPointCtl agControl in agPointControls )
         {
            if( nIndex == nControlToSelect )
            {
               agControl.Select(true);
            }  // if...
            else
            {
               agControl.Select(false);
            }  // else...

            nIndex++;
         }  // foreach...
      }  // Select() method

      public void UpdateDisplay()
      {
         // make sure the mask and points collection isnt null...
         if( agMask == null )
            return;
         if( agMask.Points == null )
            return;
         if( agMask.Points.Count == 0 && agPointControls.Count == 0 )
            return;

         // set this flag to avoid processing value changes since we will obviously 
         // change all of the values...
         bSkipChangedValueEvent = true;

         // make sure all the controls are added...
         ushort nIndex = (ushort)agPointControls.Count;
         while( agPointControls.Count < agMask.Points.Count )
         {
            CagMaskPoint agPoint = agMask.Points[nIndex];

            // create a new control as one doesnt exist...
            CagMaskPointCtl agControlNew = new CagMaskPointCtl();

            // set the control as visible and position it...
            agControlNew.Visible = true;
            agControlNew.Height = nControlHeight;
            agControlNew.Width = panelInnerContent.Width;
            agControlNew.Left = 0;
            agControlNew.Top = nControlHeight * nIndex;

            // set the values...
            agControlNew.Voltage = agPoint.Voltage;
            agControlNew.Current = agPoint.Current;
            // The ID shown is the 1-based row number.
            agControlNew.ID = (ushort)(nIndex + 1);
            agControlNew.ChangedValue += new ChangedValueHandler(agMaskPointCtl_ChangedValue);
            agControlNew.KeypadPopUp += new EventHandler(agMaskPointCtl_KeypadPopUp);

            // add the control...
            this.panelInnerContent.Controls.Add(agControlNew);
            agPointControls.Add(agControlNew);
            nIndex++;
         }  // while...

         // make sure the extra controls are removed...
         while( agPointControls.Count > agMask.Points.Count )
         {
            CagMaskPointCtl agControlToRemove = agPointControls[0];
            agPointControls.Remove(agControlToRemove);
            panelInnerContent.Controls.Remove(agControlToRemove);
            agControlToRemove.Dispose();
         }  // while...

         // initialize the index, and the row count that places the visible rows...
         nIndex = 0;
         ushort nRow = 0;

         // update the control values and visibility...
         foreach( CagMaskPoint agPoint in agMask.Points )
         {
            // update the control...
            CagMaskPointCtl agControl = agPointControls[nIndex];

            // determine the visibility of the control...
            agControl.Visible = agPoint.Editable;

            agControl.Voltage = agPoint.Voltage;
            agControl.Current = agPoint.Current;
            agControl.ID = (ushort)(nIndex + 1);
            agControl.Left = 0;
            agControl.Top = nControlHeight * nRow;
            if( agPoint.Editable )
               nRow++;
            // Detaching and then reattaching leaves each handler subscribed exactly once, however
            // many times UpdateDisplay runs on the same control.
            agControl.ChangedValue -= new ChangedValueHandler(agMaskPointCtl_ChangedValue);
            agControl.KeypadPopUp -= new EventHandler(agMaskPointCtl_KeypadPopUp);
            agControl.ChangedValue += new ChangedValueHandler(agMaskPointCtl_ChangedValue);
            agControl.KeypadPopUp += new EventHandler(agMaskPointCtl_KeypadPopUp);

            nIndex++;
         }  // foreach...

         // update the height of the inner panel and the scroll bar...
         panelInnerContent.Height = (GetNumberOfEditablePoints()) * nControlHeight;
         UpdateScrollBar();

         // turn off this flag to resume updating the mask points...
         bSkipChangedValueEvent = false;
      }  // UpdateDisplay() method

      private void agMaskPointCtl_KeypadPopUp(object sender, EventArgs e)
      {
         // The request is raised with this control as the sender, whereas ChangedValue passes on
         // the row that changed.
         if( KeypadPopUp != null )
            KeypadPopUp(this, e);
      }  // agMaskPointCtl_KeypadPopUp() method

      private void agMaskPointCtl_ChangedValue(object sender, EventArgs e)
      {
         // UpdateDisplay sets this flag while it writes values into the rows, so those writes are
         // not copied back into the mask or passed on as user edits.
         if( bSkipChangedValueEvent )
            return;

         // select the changed control...
         CagMaskPointCtl agChangedControl = (CagMaskPointCtl)sender;
         // The row at this index is highlighted and every other row is cleared.
         int nControlToSelect = agPointControls.IndexOf(agChangedControl);
         Select((ushort)nControlToSelect);

         int nIndex = 0;
         foreach( CagMaskPointCtl agControl in agPointControls )
         {
            // Every row is copied back by position, so the row list order must match the order of
            // agMask.Points.
            agMask.Points[nIndex].Voltage = agControl.Voltage;
            agMask.Points[nIndex].Current = agControl.Current;
            nIndex++;
         }  // foreach...

         // propagate the event...
         if( ChangedValue != null )
            ChangedValue(sender, e);
      }  // agMaskPointCtl_ChangedValue() method

      private void UpdateScrollBar()
      {
         // The scroll bar appears only when the rows are taller than the visible area.
         if( panelInnerContent.Height > panelOuterContent.Height )
         {
            vScrollBar.Visible = true;
            vScrollBar.Minimum = 0;
            // The maximum is counted in rows, not pixels. For example, 20 editable points and a
            // 384 px outer panel (16 rows) give a maximum of 4.
            vScrollBar.Maximum = GetNumberOfEditablePoints() - panelOuterContent.Height / nControlHeight;
            vScrollBar.Refresh();
         }  // if...
         else
         {
            vScrollBar.Visible = false;
         }  // else...
      }  // UpdateScrollBar() method

      private void panelOuterContent_Resize(object sender, EventArgs e)
      {
         // This keeps the inner panel, and the rows sized from it, as wide as the visible area.
         panelInnerContent.Width = panelOuterContent.Width;
         UpdateScrollBar();
      }  // panelOuterContent_Resize() method

      private void vScrollBar_ValueChanged(object sender, EventArgs e)
      {
         // Scrolling moves by whole rows, so a value of 3 shifts the inner panel up by 72 px.
         panelInnerContent.Top = -(nControlHeight * vScrollBar.Value);
      }  // vScrollBar_ValueChanged() method

      private void CagMaskPointsCtl_Resize(object sender, EventArgs e)
      {
         // 18 is the height of the header panel. The division is integer division, so only whole
         // rows fit. For example, a height of 402 gives (402 - 18) / 24 = 16 rows, or 384 px.
         int nRows  = (int)Math.Floor( (double)((this.Height - 18) / nControlHeight) );
         panelOuterContent.Height = nRows * nControlHeight;
      }
   }  // CagMaskPointsCtl class
}  // PowerAppGUI namespace
