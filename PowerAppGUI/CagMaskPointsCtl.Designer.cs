namespace PowerAppGUI
{
   partial class CagMaskPointsCtl
   {
      /// <summary> 
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose( bool disposing )
      {
         if( disposing && (components != null) )
         {
            components.Dispose();
         }
         base.Dispose( disposing );
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.panelTop = new System.Windows.Forms.Panel();
         this.lblCurrent = new System.Windows.Forms.Label();
         this.panelSplit = new System.Windows.Forms.Panel();
         this.lblVoltage = new System.Windows.Forms.Label();
         this.lblID = new System.Windows.Forms.Label();
         this.vScrollBar = new System.Windows.Forms.VScrollBar();
         this.panelOuterContent = new System.Windows.Forms.Panel();
         this.panelInnerContent = new System.Windows.Forms.Panel();
         this.panelTop.SuspendLayout();
         this.panelOuterContent.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelTop
         // 
         this.panelTop.BackColor = System.Drawing.SystemColors.ControlLight;
         this.panelTop.Controls.Add(this.lblCurrent);
         this.panelTop.Controls.Add(this.panelSplit);
         this.panelTop.Controls.Add(this.lblVoltage);
         this.panelTop.Controls.Add(this.lblID);
         this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelTop.Location = new System.Drawing.Point(0, 0);
         this.panelTop.Name = "panelTop";
         this.panelTop.Size = new System.Drawing.Size(406, 18);
         this.panelTop.TabIndex = 0;
         // 
         // lblCurrent
         // 
         this.lblCurrent.Dock = System.Windows.Forms.DockStyle.Left;
         this.lblCurrent.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblCurrent.Location = new System.Drawing.Point(85, 0);
         this.lblCurrent.Name = "lblCurrent";
         this.lblCurrent.Size = new System.Drawing.Size(62, 18);
         this.lblCurrent.TabIndex = 2;
         this.lblCurrent.Text = "Current";
         this.lblCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // panelSplit
         // 
         this.panelSplit.Dock = System.Windows.Forms.DockStyle.Left;
         this.panelSplit.Location = new System.Drawing.Point(81, 0);
         this.panelSplit.Name = "panelSplit";
         this.panelSplit.Size = new System.Drawing.Size(4, 18);
         this.panelSplit.TabIndex = 4;
         // 
         // lblVoltage
         // 
         this.lblVoltage.Dock = System.Windows.Forms.DockStyle.Left;
         this.lblVoltage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblVoltage.Location = new System.Drawing.Point(19, 0);
         this.lblVoltage.Name = "lblVoltage";
         this.lblVoltage.Size = new System.Drawing.Size(62, 18);
         this.lblVoltage.TabIndex = 1;
         this.lblVoltage.Text = "Voltage";
         this.lblVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // lblID
         // 
         this.lblID.Dock = System.Windows.Forms.DockStyle.Left;
         this.lblID.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.lblID.Location = new System.Drawing.Point(0, 0);
         this.lblID.Name = "lblID";
         this.lblID.Size = new System.Drawing.Size(19, 18);
         this.lblID.TabIndex = 0;
         this.lblID.Text = "#";
         this.lblID.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
         // 
         // vScrollBar
         // 
         this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
         this.vScrollBar.LargeChange = 1;
         this.vScrollBar.Location = new System.Drawing.Point(388, 18);
         this.vScrollBar.Name = "vScrollBar";
         this.vScrollBar.Size = new System.Drawing.Size(18, 384);
         this.vScrollBar.TabIndex = 1;
         this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
         // 
         // panelOuterContent
         // 
         this.panelOuterContent.Controls.Add(this.panelInnerContent);
         this.panelOuterContent.Dock = System.Windows.Forms.DockStyle.Top;
         this.panelOuterContent.Location = new System.Drawing.Point(0, 18);
         this.panelOuterContent.Name = "panelOuterContent";
         this.panelOuterContent.Size = new System.Drawing.Size(388, 384);
         this.panelOuterContent.TabIndex = 2;
         this.panelOuterContent.Resize += new System.EventHandler(this.panelOuterContent_Resize);
         // 
         // panelInnerContent
         // 
         this.panelInnerContent.BackColor = System.Drawing.SystemColors.ControlLight;
         this.panelInnerContent.Location = new System.Drawing.Point(0, 0);
         this.panelInnerContent.Name = "panelInnerContent";
         this.panelInnerContent.Size = new System.Drawing.Size(170, 106);
         this.panelInnerContent.TabIndex = 0;
         // 
         // CagMaskPointsCtl
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.panelOuterContent);
         this.Controls.Add(this.vScrollBar);
         this.Controls.Add(this.panelTop);
         this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
         this.Name = "CagMaskPointsCtl";
         this.Size = new System.Drawing.Size(406, 402);
         this.Load += new System.EventHandler(this.CagMaskPointsCtl_Load);
         this.Resize += new System.EventHandler(this.CagMaskPointsCtl_Resize);
         this.panelTop.ResumeLayout(false);
         this.panelOuterContent.ResumeLayout(false);
         this.ResumeLayout(false);

      }

      #endregion

      private System.Windows.Forms.Panel panelTop;
      private System.Windows.Forms.VScrollBar vScrollBar;
      private System.Windows.Forms.Label lblCurrent;
      private System.Windows.Forms.Label lblVoltage;
      private System.Windows.Forms.Label lblID;
      private System.Windows.Forms.Panel panelSplit;
      private System.Windows.Forms.Panel panelOuterContent;
      private System.Windows.Forms.Panel panelInnerContent;
   }
}
