/*
 * A dialog for editing the points of an advanced gradient fill, plus its background color, an
 * alias and a store-in-gallery flag. The AGEditorUC preview holds the gradient and its active
 * point. The point-property controls mirror that point, and the current-point selector mirrors its
 * index. Edits in the controls go through UpdatePreview, which copies every control value into the
 * active point and redraws. Loading a point into the controls uses UpdateAPControls(false),
 * guarded by a flag so the ValueChanged events it fires neither write back nor redraw. Callers set
 * AdvancedGradientDescription, Alias and StoreInGallery before showing the form, and read Alias
 * and StoreInGallery after OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.Chart.GraphicsCore;

namespace Xceed.Chart.Standard
{
	/// <summary>
	/// Summary description for AdvancedGradientEditor.
	/// </summary>
	internal class AdvancedGradientEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button ButtonOK;
		private System.Windows.Forms.Button ButtonCancel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox PointPropertiesGroupBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox PointStyleComboBox;
		private System.Windows.Forms.GroupBox CurrentPointGroupBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown PointAngleNumericUpDown;
		private System.Windows.Forms.NumericUpDown PointXNumericUpDown;
		private System.Windows.Forms.NumericUpDown PointYNumericUpDown;

		private AdvancedGradientFill m_AdvancedGradientDescription;
		private AGEditorUC nAGEditorUC;
		private ColorButton nBackgroundColorButton;
		private System.Windows.Forms.NumericUpDown CurrrentPointNumericUpDown;
		private ColorButton nPointColorButton;
		private System.Windows.Forms.NumericUpDown IntensityNumericUpDown;
	
		/// <summary>
		/// True only while UpdateAPControls is moving values between the active point and the
		/// controls. Handlers fired during that move return early instead of writing back or
		/// refreshing the preview.
		/// </summary>
		private bool m_bUpdatingPointControls;
		private System.Windows.Forms.TextBox AliasTextBox;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox StoreInGalleryCheckBox;
		private System.ComponentModel.Container components = null;

		private string m_sAlias;
		private bool m_bStoreInGallery;

		public AdvancedGradientEditor()
		{
			InitializeComponent();

			m_bUpdatingPointControls = false;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Properties

		public String Alias
		{
			get
			{
				return m_sAlias;
			}

			set
			{
				m_sAlias = value;
			}
		}

		public bool StoreInGallery
		{
			get
			{
				return m_bStoreInGallery;
			}

			set
			{
				m_bStoreInGallery = value;
			}
		}

		/// <summary>
		/// Load reads the point list and background color from this description through
		/// nAGEditorUC, so it has to be assigned before the form is shown.
		/// </summary>
		public AdvancedGradientFill AdvancedGradientDescription
		{
			get
			{
				return m_AdvancedGradientDescription;
			}

			set
			{
				m_AdvancedGradientDescription = value;
				nAGEditorUC.AdvancedGradientDescription = m_AdvancedGradientDescription;
			}
		}
	
		#endregion

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdvancedGradientEditor));
			this.ButtonOK = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.nBackgroundColorButton = new Xceed.Chart.Standard.ColorButton();
			this.nAGEditorUC = new Xceed.Chart.Standard.AGEditorUC();
			this.label8 = new System.Windows.Forms.Label();
			this.PointPropertiesGroupBox = new System.Windows.Forms.GroupBox();
			this.nPointColorButton = new Xceed.Chart.Standard.ColorButton();
			this.IntensityNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.PointYNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.PointXNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.PointAngleNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.PointStyleComboBox = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.CurrentPointGroupBox = new System.Windows.Forms.GroupBox();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.AddButton = new System.Windows.Forms.Button();
			this.CurrrentPointNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.AliasTextBox = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.StoreInGalleryCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.PointPropertiesGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.IntensityNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PointYNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PointXNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.PointAngleNumericUpDown)).BeginInit();
			this.CurrentPointGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.CurrrentPointNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// ButtonOK
			// 
			this.ButtonOK.Location = new System.Drawing.Point(286, 327);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.TabIndex = 0;
			this.ButtonOK.Text = "OK";
			this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.Location = new System.Drawing.Point(367, 327);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.TabIndex = 1;
			this.ButtonCancel.Text = "Cancel";
			this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.nBackgroundColorButton,
																					this.nAGEditorUC,
																					this.label8});
			this.groupBox1.Location = new System.Drawing.Point(5, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(253, 287);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Preview";
			// 
			// nBackgroundColorButton
			// 
			this.nBackgroundColorButton.ButtonImageType = Xceed.Chart.Standard.ButtonImageType.Arrow;
			this.nBackgroundColorButton.DrawImageBoundRect = true;
			this.nBackgroundColorButton.Location = new System.Drawing.Point(160, 257);
			this.nBackgroundColorButton.Name = "nBackgroundColorButton";
			this.nBackgroundColorButton.TabIndex = 6;
			this.nBackgroundColorButton.ColorChanged += new System.EventHandler(this.nBackgroundColorButton_ColorChanged);
			// 
			// nAGEditorUC
			// 
			this.nAGEditorUC.ActivePointIndex = 0;
			this.nAGEditorUC.AdvancedGradientDescription = null;
			this.nAGEditorUC.Location = new System.Drawing.Point(11, 17);
			this.nAGEditorUC.Name = "nAGEditorUC";
			this.nAGEditorUC.Size = new System.Drawing.Size(234, 229);
			this.nAGEditorUC.TabIndex = 5;
			this.nAGEditorUC.GradientChanged += new System.EventHandler(this.nAGEditorUC_GradientChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(53, 262);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(95, 18);
			this.label8.TabIndex = 4;
			this.label8.Text = "Background color:";
			// 
			// PointPropertiesGroupBox
			// 
			this.PointPropertiesGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																								  this.nPointColorButton,
																								  this.IntensityNumericUpDown,
																								  this.PointYNumericUpDown,
																								  this.PointXNumericUpDown,
																								  this.PointAngleNumericUpDown,
																								  this.PointStyleComboBox,
																								  this.label6,
																								  this.label5,
																								  this.label4,
																								  this.label3,
																								  this.label2,
																								  this.label1});
			this.PointPropertiesGroupBox.Location = new System.Drawing.Point(267, 7);
			this.PointPropertiesGroupBox.Name = "PointPropertiesGroupBox";
			this.PointPropertiesGroupBox.Size = new System.Drawing.Size(175, 195);
			this.PointPropertiesGroupBox.TabIndex = 4;
			this.PointPropertiesGroupBox.TabStop = false;
			this.PointPropertiesGroupBox.Text = "Point properties";
			// 
			// nPointColorButton
			// 
			this.nPointColorButton.ButtonImageType = Xceed.Chart.Standard.ButtonImageType.Arrow;
			this.nPointColorButton.DrawImageBoundRect = true;
			this.nPointColorButton.Location = new System.Drawing.Point(90, 20);
			this.nPointColorButton.Name = "nPointColorButton";
			this.nPointColorButton.TabIndex = 12;
			this.nPointColorButton.ColorChanged += new System.EventHandler(this.nPointColorButton_ColorChanged);
			// 
			// IntensityNumericUpDown
			// 
			this.IntensityNumericUpDown.Location = new System.Drawing.Point(90, 160);
			this.IntensityNumericUpDown.Name = "IntensityNumericUpDown";
			this.IntensityNumericUpDown.Size = new System.Drawing.Size(58, 20);
			this.IntensityNumericUpDown.TabIndex = 11;
			this.IntensityNumericUpDown.ValueChanged += new System.EventHandler(this.IntensityNumericUpDown_ValueChanged);
			// 
			// PointYNumericUpDown
			// 
			this.PointYNumericUpDown.Location = new System.Drawing.Point(90, 133);
			this.PointYNumericUpDown.Name = "PointYNumericUpDown";
			this.PointYNumericUpDown.Size = new System.Drawing.Size(58, 20);
			this.PointYNumericUpDown.TabIndex = 10;
			this.PointYNumericUpDown.ValueChanged += new System.EventHandler(this.PointYNumericUpDown_ValueChanged);
			// 
			// PointXNumericUpDown
			// 
			this.PointXNumericUpDown.Location = new System.Drawing.Point(90, 104);
			this.PointXNumericUpDown.Name = "PointXNumericUpDown";
			this.PointXNumericUpDown.Size = new System.Drawing.Size(58, 20);
			this.PointXNumericUpDown.TabIndex = 9;
			this.PointXNumericUpDown.ValueChanged += new System.EventHandler(this.PointXNumericUpDown_ValueChanged);
			// 
			// PointAngleNumericUpDown
			// 
			this.PointAngleNumericUpDown.Location = new System.Drawing.Point(90, 77);
			this.PointAngleNumericUpDown.Maximum = new System.Decimal(new int[] {
																					360,
																					0,
																					0,
																					0});
			this.PointAngleNumericUpDown.Name = "PointAngleNumericUpDown";
			this.PointAngleNumericUpDown.Size = new System.Drawing.Size(58, 20);
			this.PointAngleNumericUpDown.TabIndex = 8;
			this.PointAngleNumericUpDown.ValueChanged += new System.EventHandler(this.PointAngleNumericUpDown_ValueChanged);
			// 
			// PointStyleComboBox
			// 
			this.PointStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.PointStyleComboBox.Items.AddRange(new object[] {
																	"Circle",
																	"Rectangle",
																	"Line"});
			this.PointStyleComboBox.Location = new System.Drawing.Point(90, 49);
			this.PointStyleComboBox.Name = "PointStyleComboBox";
			this.PointStyleComboBox.Size = new System.Drawing.Size(75, 21);
			this.PointStyleComboBox.TabIndex = 7;
			this.PointStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.PointStyleComboBox_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(9, 162);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(62, 16);
			this.label6.TabIndex = 5;
			this.label6.Text = "Intensity:";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(9, 135);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(62, 16);
			this.label5.TabIndex = 4;
			this.label5.Text = "Y:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(9, 108);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(62, 16);
			this.label4.TabIndex = 3;
			this.label4.Text = "X:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(9, 81);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(62, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Angle:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(9, 54);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(62, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Style:";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Color:";
			// 
			// CurrentPointGroupBox
			// 
			this.CurrentPointGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																							   this.DeleteButton,
																							   this.AddButton,
																							   this.CurrrentPointNumericUpDown,
																							   this.label7});
			this.CurrentPointGroupBox.Location = new System.Drawing.Point(267, 210);
			this.CurrentPointGroupBox.Name = "CurrentPointGroupBox";
			this.CurrentPointGroupBox.Size = new System.Drawing.Size(175, 83);
			this.CurrentPointGroupBox.TabIndex = 5;
			this.CurrentPointGroupBox.TabStop = false;
			this.CurrentPointGroupBox.Text = "Current point";
			// 
			// DeleteButton
			// 
			this.DeleteButton.Location = new System.Drawing.Point(92, 50);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.TabIndex = 3;
			this.DeleteButton.Text = "Delete";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// AddButton
			// 
			this.AddButton.Location = new System.Drawing.Point(11, 50);
			this.AddButton.Name = "AddButton";
			this.AddButton.TabIndex = 2;
			this.AddButton.Text = "Add";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// CurrrentPointNumericUpDown
			// 
			this.CurrrentPointNumericUpDown.Location = new System.Drawing.Point(90, 16);
			this.CurrrentPointNumericUpDown.Name = "CurrrentPointNumericUpDown";
			this.CurrrentPointNumericUpDown.Size = new System.Drawing.Size(58, 20);
			this.CurrrentPointNumericUpDown.TabIndex = 1;
			this.CurrrentPointNumericUpDown.ValueChanged += new System.EventHandler(this.CurrrentPointNumericUpDown_ValueChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(9, 24);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(77, 23);
			this.label7.TabIndex = 0;
			this.label7.Text = "Current point:";
			// 
			// AliasTextBox
			// 
			this.AliasTextBox.Location = new System.Drawing.Point(50, 305);
			this.AliasTextBox.Name = "AliasTextBox";
			this.AliasTextBox.Size = new System.Drawing.Size(206, 20);
			this.AliasTextBox.TabIndex = 6;
			this.AliasTextBox.Text = "";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(10, 306);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(41, 18);
			this.label9.TabIndex = 7;
			this.label9.Text = "Alias:";
			// 
			// StoreInGalleryCheckBox
			// 
			this.StoreInGalleryCheckBox.Location = new System.Drawing.Point(50, 328);
			this.StoreInGalleryCheckBox.Name = "StoreInGalleryCheckBox";
			this.StoreInGalleryCheckBox.Size = new System.Drawing.Size(104, 21);
			this.StoreInGalleryCheckBox.TabIndex = 8;
			this.StoreInGalleryCheckBox.Text = "Store in gallery";
			// 
			// AdvancedGradientEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(452, 355);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.StoreInGalleryCheckBox,
																		  this.label9,
																		  this.AliasTextBox,
																		  this.CurrentPointGroupBox,
																		  this.PointPropertiesGroupBox,
																		  this.groupBox1,
																		  this.ButtonCancel,
																		  this.ButtonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedGradientEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Advanced Gradient Editor";
			this.Load += new System.EventHandler(this.AdvancedGradientEditor_Load);
			this.groupBox1.ResumeLayout(false);
			this.PointPropertiesGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.IntensityNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PointYNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PointXNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.PointAngleNumericUpDown)).EndInit();
			this.CurrentPointGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.CurrrentPointNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// With true it copies the control values into the active point; with false it loads the
		/// point into the controls. When no point is active it only disables the property controls.
		/// </summary>
		private void UpdateAPControls(bool bSaveAndValidate)
		{
			if (m_bUpdatingPointControls)
				return;

			AdvancedGradientPoint agp = nAGEditorUC.ActivePoint;
			bool bEnabled = (agp != null);

			nPointColorButton.Enabled = bEnabled;
			PointStyleComboBox.Enabled = bEnabled;
			PointAngleNumericUpDown.Enabled = bEnabled;
			PointXNumericUpDown.Enabled = bEnabled;
			PointYNumericUpDown.Enabled = bEnabled;
			IntensityNumericUpDown.Enabled = bEnabled;

			if (!bEnabled) return;

			// From here the flag stays set until the end, so ValueChanged events raised by the
			// assignments below re-enter UpdatePreview harmlessly.
			m_bUpdatingPointControls = true;

			if (bSaveAndValidate)
			{
				agp.Color = nPointColorButton.Color;
				agp.Shape = (AGPointShape)PointStyleComboBox.SelectedIndex;
				agp.Angle = (float)PointAngleNumericUpDown.Value;
				// The int casts truncate, so a value of 12.7 is stored as 12.
				agp.X = (float)((int)PointXNumericUpDown.Value);
				agp.Y = (float)((int)PointYNumericUpDown.Value);
				agp.Intensity = (float)((int)IntensityNumericUpDown.Value);
			}
			else
			{
				nPointColorButton.Color = agp.Color;
				PointStyleComboBox.SelectedIndex = (int)agp.Shape;
				PointAngleNumericUpDown.Value = (decimal)agp.Angle;
				PointXNumericUpDown.Value = (decimal)agp.X;
				PointYNumericUpDown.Value = (decimal)agp.Y;
				IntensityNumericUpDown.Value = (decimal)agp.Intensity;
			}

			m_bUpdatingPointControls = false;
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			int nIndex = (int)CurrrentPointNumericUpDown.Value;

			nAGEditorUC.DeletePoint( nIndex );	

			// The selector is re-synced to the index the preview chose after deletion, and its
			// range shrinks to Count-1. With no points left both are pinned to 0.
			if (nAGEditorUC.AdvancedGradientDescription.Points.Count!=0)
			{
				CurrrentPointNumericUpDown.Value = (decimal)nAGEditorUC.ActivePointIndex;
				CurrrentPointNumericUpDown.Maximum = (decimal)(nAGEditorUC.AdvancedGradientDescription.Points.Count-1);
			}
			else
			{
				CurrrentPointNumericUpDown.Value = (decimal)0;
				CurrrentPointNumericUpDown.Maximum = (decimal)0;
			}

			UpdateAPControls(false);

			// With an empty list, Delete and the selector are disabled until Add enables them
			// again.
			if (nAGEditorUC.AdvancedGradientDescription.Points.Count==0)
			{
				this.DeleteButton.Enabled = false;
				this.CurrrentPointNumericUpDown.Enabled = false;	
			}

			CurrrentPointNumericUpDown.Minimum =  (decimal) 0;
		}

		/// <summary>
		/// Maximum is raised before Value is set, because NumericUpDown rejects a value above its
		/// Maximum. For example, a third point gives Maximum 2 before the new index 2 is assigned.
		/// </summary>
		private void AddButton_Click(object sender, System.EventArgs e)
		{
			nAGEditorUC.AddPoint();
			
			CurrrentPointNumericUpDown.Maximum = (decimal)(nAGEditorUC.AdvancedGradientDescription.Points.Count-1);
			CurrrentPointNumericUpDown.Minimum = (decimal) 0;
			CurrrentPointNumericUpDown.Value = (decimal)nAGEditorUC.ActivePointIndex;
			
			this.DeleteButton.Enabled = true;
			this.CurrrentPointNumericUpDown.Enabled = true;
			UpdateAPControls(false);
		}

		private void PointStyleComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		/// <summary>
		/// The background color is written straight into the description rather than through
		/// UpdateAPControls, since it belongs to the gradient and not to a point.
		/// </summary>
		private void nBackgroundColorButton_ColorChanged(object sender, System.EventArgs e)
		{
			nAGEditorUC.AdvancedGradientDescription.BackgroundColor = nBackgroundColorButton.Color;
			UpdatePreview();
		}

		private void nPointColorButton_ColorChanged(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		private void PointAngleNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		private void PointXNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		private void PointYNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			UpdatePreview();
		}

		private void AdvancedGradientEditor_Load(object sender, System.EventArgs e)
		{
			// The last point becomes active. For 3 points the index is 2; for none it is -1, and
			// the check below uses that to disable Delete and the selector.
			nAGEditorUC.ActivePointIndex = nAGEditorUC.AdvancedGradientDescription.Points.Count -1;
			CurrrentPointNumericUpDown.Maximum = (decimal)(nAGEditorUC.AdvancedGradientDescription.Points.Count-1);
			CurrrentPointNumericUpDown.Minimum =  (decimal) 0;

			UpdateAPControls(false);

			if (nAGEditorUC.ActivePointIndex == -1)
			{
				this.DeleteButton.Enabled = false;
				this.CurrrentPointNumericUpDown.Enabled = false;	
			}

			nBackgroundColorButton.Color = nAGEditorUC.AdvancedGradientDescription.BackgroundColor;
			UpdatePreview();

			StoreInGalleryCheckBox.Checked = m_bStoreInGallery;
			AliasTextBox.Text = m_sAlias;
		}

		/// <summary>
		/// Only OK copies the alias and gallery flag back into the properties; Cancel leaves them
		/// as they were.
		/// </summary>
		private void ButtonOK_Click(object sender, System.EventArgs e)
		{
			m_bStoreInGallery = StoreInGalleryCheckBox.Checked;
			m_sAlias = AliasTextBox.Text;
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void ButtonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The intensity is written to the active point directly, and then UpdatePreview copies all
		/// the point controls again.
		/// </summary>
		private void IntensityNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			nAGEditorUC.ActivePoint.Intensity = (float)((int)IntensityNumericUpDown.Value);
			UpdatePreview();
		}

		/// <summary>
		/// When the preview raises GradientChanged, the selector follows its active index and the
		/// point controls are reloaded.
		/// </summary>
		private void nAGEditorUC_GradientChanged(object sender, System.EventArgs e)
		{
			CurrrentPointNumericUpDown.Value = (decimal)nAGEditorUC.ActivePointIndex;
			UpdateAPControls(false);
		}

		private void CurrrentPointNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			nAGEditorUC.ActivePointIndex = (int)CurrrentPointNumericUpDown.Value;
			UpdateAPControls(false);
		}

		/// <summary>
		/// The redraw is skipped while the flag is set, so loading a point into the controls does
		/// not trigger one preview refresh per control.
		/// </summary>
		private void UpdatePreview()
		{
			UpdateAPControls(true);

			if (!m_bUpdatingPointControls)
				nAGEditorUC.UpdatePreview();
		}
	}
}
