/*
 * A Windows Forms window that tracks progress toward a skill level by rounds. Items picked from
 * the skill tree are summed into an xp-per-round value, and Calculate turns current xp, wanted
 * level and that value into a count of rounds left. Each "Got one!" click records the round's
 * duration, lowers the counter and adds the round's xp. An advanced layout and a small
 * always-on-top simple panel share this state, and their two counters mirror each other through
 * their TextChanged handlers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SELDANOR {
	public class MainForm : System.Windows.Forms.Form {

		private ArrayList addedItemsArrayList;		// The ArrayList with all the added items
		/// <summary>
		/// Zero means no round has started yet, so updateTimer only stamps the clock; counter edits
		/// and Calculate also restamp it.
		/// </summary>
		private long time;							// The time when you clicked on "Got one!"
		private ArrayList timerArrayList;			// The ArrayList with all the times when you clicked "Got one!"
		private System.Windows.Forms.TextBox timeLeftTextBox;
		private System.Windows.Forms.TextBox averageTimeTextBox;
		private System.Windows.Forms.TextBox numbersToGo;
		private System.Windows.Forms.Label timeLeftLabel;
		private System.Windows.Forms.Label averageTimeLabel;
		private System.Windows.Forms.Label individualTimeLabel;
		private System.Windows.Forms.ListBox individualTimeListbox;
		private System.Windows.Forms.Button extra;
		private System.Windows.Forms.Button gotOne;

		private System.Windows.Forms.Panel extraPanel;
		private System.Windows.Forms.Label opacityLabel;
		private System.Windows.Forms.TrackBar opacityTrackBar;
		private System.Windows.Forms.TextBox wantedLevelTextbox;
		private System.Windows.Forms.Label xpPrUnitLabel;
		private System.Windows.Forms.TextBox xpPrUnitTextbox;
		private System.Windows.Forms.Button calculateButton;
		private System.Windows.Forms.Label neededXpLabel;
		private System.Windows.Forms.Label wantedLevelLabel;
		private System.Windows.Forms.Label currentXpLabel;
		private System.Windows.Forms.TextBox neededXpTextbox;

		private System.Windows.Forms.Panel treePanel;
		private System.Windows.Forms.Label amountTextBoxLabel;
		private System.Windows.Forms.Label skillTreeLabel;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.TextBox amountTextBox;
		private System.Windows.Forms.ListBox addedItemsListBox;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.TreeView skillTreeView;

		private System.Windows.Forms.Label treeBoxLabel;
		private System.Windows.Forms.Label levelAndTimeBoxLabel;
		private System.Windows.Forms.Panel simplePanel;
		private System.Windows.Forms.Label simpleTimeLeftLabel;
		private System.Windows.Forms.Label simpleAverageTimeLabel;
		private System.Windows.Forms.TextBox simpleNumbersToGo;
		private System.Windows.Forms.Button simpleExtraButton;
		private System.Windows.Forms.Button simpleGotOneButton;
		private System.Windows.Forms.TextBox simpleTimeLeftTextBox;
		private System.Windows.Forms.TextBox simpleAverageTimeTextBox;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private TextBox currentXpTextbox;
		private IContainer components;

		public MainForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			addedItemsArrayList = new ArrayList();
			timerArrayList = new ArrayList();
			time = 0;
			buildTree();
			// Runs after InitializeComponent because it writes to the list box and the xp box;
			// with no items it shows "Minmum level: 1" and sets xp per unit to 0.
			updateAddedItemsListBox();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if(disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.timeLeftTextBox = new System.Windows.Forms.TextBox();
			this.averageTimeTextBox = new System.Windows.Forms.TextBox();
			this.numbersToGo = new System.Windows.Forms.TextBox();
			this.timeLeftLabel = new System.Windows.Forms.Label();
			this.averageTimeLabel = new System.Windows.Forms.Label();
			this.individualTimeLabel = new System.Windows.Forms.Label();
			this.individualTimeListbox = new System.Windows.Forms.ListBox();
			this.extra = new System.Windows.Forms.Button();
			this.gotOne = new System.Windows.Forms.Button();
			this.extraPanel = new System.Windows.Forms.Panel();
			this.opacityLabel = new System.Windows.Forms.Label();
			this.opacityTrackBar = new System.Windows.Forms.TrackBar();
			this.wantedLevelTextbox = new System.Windows.Forms.TextBox();
			this.xpPrUnitLabel = new System.Windows.Forms.Label();
			this.xpPrUnitTextbox = new System.Windows.Forms.TextBox();
			this.calculateButton = new System.Windows.Forms.Button();
			this.neededXpLabel = new System.Windows.Forms.Label();
			this.wantedLevelLabel = new System.Windows.Forms.Label();
			this.currentXpLabel = new System.Windows.Forms.Label();
			this.neededXpTextbox = new System.Windows.Forms.TextBox();
			this.currentXpTextbox = new System.Windows.Forms.TextBox();
			this.treePanel = new System.Windows.Forms.Panel();
			this.amountTextBoxLabel = new System.Windows.Forms.Label();
			this.skillTreeLabel = new System.Windows.Forms.Label();
			this.removeButton = new System.Windows.Forms.Button();
			this.amountTextBox = new System.Windows.Forms.TextBox();
			this.addedItemsListBox = new System.Windows.Forms.ListBox();
			this.addButton = new System.Windows.Forms.Button();
			this.skillTreeView = new System.Windows.Forms.TreeView();
			this.treeBoxLabel = new System.Windows.Forms.Label();
			this.levelAndTimeBoxLabel = new System.Windows.Forms.Label();
			this.simplePanel = new System.Windows.Forms.Panel();
			this.simpleTimeLeftTextBox = new System.Windows.Forms.TextBox();
			this.simpleAverageTimeTextBox = new System.Windows.Forms.TextBox();
			this.simpleTimeLeftLabel = new System.Windows.Forms.Label();
			this.simpleAverageTimeLabel = new System.Windows.Forms.Label();
			this.simpleNumbersToGo = new System.Windows.Forms.TextBox();
			this.simpleExtraButton = new System.Windows.Forms.Button();
			this.simpleGotOneButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.helpButton = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.extraPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.opacityTrackBar)).BeginInit();
			this.treePanel.SuspendLayout();
			this.simplePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// timeLeftTextBox
			// 
			this.timeLeftTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.timeLeftTextBox.Location = new System.Drawing.Point(184, 320);
			this.timeLeftTextBox.Name = "timeLeftTextBox";
			this.timeLeftTextBox.ReadOnly = true;
			this.timeLeftTextBox.Size = new System.Drawing.Size(96, 22);
			this.timeLeftTextBox.TabIndex = 31;
			this.timeLeftTextBox.TabStop = false;
			this.timeLeftTextBox.Text = "";
			this.toolTip1.SetToolTip(this.timeLeftTextBox, "Time remaining before you get your level (calculated from average time)");
			// 
			// averageTimeTextBox
			// 
			this.averageTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.averageTimeTextBox.Location = new System.Drawing.Point(184, 264);
			this.averageTimeTextBox.Name = "averageTimeTextBox";
			this.averageTimeTextBox.ReadOnly = true;
			this.averageTimeTextBox.Size = new System.Drawing.Size(96, 22);
			this.averageTimeTextBox.TabIndex = 27;
			this.averageTimeTextBox.TabStop = false;
			this.averageTimeTextBox.Text = "";
			this.toolTip1.SetToolTip(this.averageTimeTextBox, "Your average time taken pr. round");
			// 
			// numbersToGo
			// 
			this.numbersToGo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.numbersToGo.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.numbersToGo.Location = new System.Drawing.Point(56, 0);
			this.numbersToGo.MaxLength = 9;
			this.numbersToGo.Name = "numbersToGo";
			this.numbersToGo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.numbersToGo.Size = new System.Drawing.Size(67, 32);
			this.numbersToGo.TabIndex = 23;
			this.numbersToGo.Text = "1";
			this.toolTip1.SetToolTip(this.numbersToGo, "Rounds to go before you get a level");
			this.numbersToGo.TextChanged += new System.EventHandler(this.numbersToGo_TextChanged);
			// 
			// timeLeftLabel
			// 
			this.timeLeftLabel.Location = new System.Drawing.Point(184, 296);
			this.timeLeftLabel.Name = "timeLeftLabel";
			this.timeLeftLabel.Size = new System.Drawing.Size(104, 16);
			this.timeLeftLabel.TabIndex = 30;
			this.timeLeftLabel.Text = "Time left";
			// 
			// averageTimeLabel
			// 
			this.averageTimeLabel.Location = new System.Drawing.Point(184, 248);
			this.averageTimeLabel.Name = "averageTimeLabel";
			this.averageTimeLabel.Size = new System.Drawing.Size(96, 16);
			this.averageTimeLabel.TabIndex = 29;
			this.averageTimeLabel.Text = "Average Time";
			// 
			// individualTimeLabel
			// 
			this.individualTimeLabel.Location = new System.Drawing.Point(184, 16);
			this.individualTimeLabel.Name = "individualTimeLabel";
			this.individualTimeLabel.Size = new System.Drawing.Size(104, 16);
			this.individualTimeLabel.TabIndex = 28;
			this.individualTimeLabel.Text = "Time taken";
			// 
			// individualTimeListbox
			// 
			this.individualTimeListbox.BackColor = System.Drawing.SystemColors.Window;
			this.individualTimeListbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.individualTimeListbox.Enabled = false;
			this.individualTimeListbox.ItemHeight = 16;
			this.individualTimeListbox.Location = new System.Drawing.Point(184, 32);
			this.individualTimeListbox.Name = "individualTimeListbox";
			this.individualTimeListbox.Size = new System.Drawing.Size(96, 210);
			this.individualTimeListbox.TabIndex = 26;
			this.individualTimeListbox.TabStop = false;
			this.toolTip1.SetToolTip(this.individualTimeListbox, "The time taken on each round");
			// 
			// extra
			// 
			this.extra.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.extra.Location = new System.Drawing.Point(24, 96);
			this.extra.Name = "extra";
			this.extra.Size = new System.Drawing.Size(125, 21);
			this.extra.TabIndex = 25;
			this.extra.Text = "Simple";
			this.toolTip1.SetToolTip(this.extra, "Show the simple version of RS");
			this.extra.Click += new System.EventHandler(this.extra_Click);
			// 
			// gotOne
			// 
			this.gotOne.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.gotOne.Location = new System.Drawing.Point(24, 32);
			this.gotOne.Name = "gotOne";
			this.gotOne.Size = new System.Drawing.Size(125, 55);
			this.gotOne.TabIndex = 24;
			this.gotOne.Text = "Got one!";
			this.toolTip1.SetToolTip(this.gotOne, "Click here when you get an xp unit");
			this.gotOne.Click += new System.EventHandler(this.gotOne_Click);
			// 
			// extraPanel
			// 
			this.extraPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.extraPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.opacityLabel,
																					 this.opacityTrackBar,
																					 this.wantedLevelTextbox,
																					 this.xpPrUnitLabel,
																					 this.xpPrUnitTextbox,
																					 this.calculateButton,
																					 this.neededXpLabel,
																					 this.wantedLevelLabel,
																					 this.currentXpLabel,
																					 this.neededXpTextbox,
																					 this.currentXpTextbox,
																					 this.individualTimeListbox,
																					 this.individualTimeLabel,
																					 this.numbersToGo,
																					 this.gotOne,
																					 this.extra,
																					 this.timeLeftLabel,
																					 this.averageTimeTextBox,
																					 this.timeLeftTextBox,
																					 this.averageTimeLabel});
			this.extraPanel.Location = new System.Drawing.Point(416, 24);
			this.extraPanel.Name = "extraPanel";
			this.extraPanel.Size = new System.Drawing.Size(304, 352);
			this.extraPanel.TabIndex = 32;
			// 
			// opacityLabel
			// 
			this.opacityLabel.Location = new System.Drawing.Point(8, 280);
			this.opacityLabel.Name = "opacityLabel";
			this.opacityLabel.Size = new System.Drawing.Size(120, 18);
			this.opacityLabel.TabIndex = 26;
			this.opacityLabel.Text = "Opacity";
			// 
			// opacityTrackBar
			// 
			this.opacityTrackBar.Location = new System.Drawing.Point(8, 296);
			this.opacityTrackBar.Maximum = 100;
			this.opacityTrackBar.Minimum = 10;
			this.opacityTrackBar.Name = "opacityTrackBar";
			this.opacityTrackBar.Size = new System.Drawing.Size(163, 53);
			this.opacityTrackBar.TabIndex = 25;
			this.opacityTrackBar.TabStop = false;
			this.opacityTrackBar.Value = 100;
			this.opacityTrackBar.Scroll += new System.EventHandler(this.opacityTrackBar_Scroll);
			// 
			// wantedLevelTextbox
			// 
			this.wantedLevelTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.wantedLevelTextbox.Location = new System.Drawing.Point(96, 152);
			this.wantedLevelTextbox.Name = "wantedLevelTextbox";
			this.wantedLevelTextbox.Size = new System.Drawing.Size(67, 22);
			this.wantedLevelTextbox.TabIndex = 17;
			this.wantedLevelTextbox.Text = "3";
			this.wantedLevelTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTip1.SetToolTip(this.wantedLevelTextbox, "Your wanted level in a skill");
			// 
			// xpPrUnitLabel
			// 
			this.xpPrUnitLabel.Location = new System.Drawing.Point(96, 184);
			this.xpPrUnitLabel.Name = "xpPrUnitLabel";
			this.xpPrUnitLabel.Size = new System.Drawing.Size(76, 18);
			this.xpPrUnitLabel.TabIndex = 24;
			this.xpPrUnitLabel.Text = "Xp per unit";
			// 
			// xpPrUnitTextbox
			// 
			this.xpPrUnitTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.xpPrUnitTextbox.Location = new System.Drawing.Point(96, 208);
			this.xpPrUnitTextbox.Name = "xpPrUnitTextbox";
			this.xpPrUnitTextbox.Size = new System.Drawing.Size(67, 22);
			this.xpPrUnitTextbox.TabIndex = 18;
			this.xpPrUnitTextbox.Text = "";
			this.xpPrUnitTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTip1.SetToolTip(this.xpPrUnitTextbox, "The amount of xp you get pr unit");
			// 
			// calculateButton
			// 
			this.calculateButton.Location = new System.Drawing.Point(8, 240);
			this.calculateButton.Name = "calculateButton";
			this.calculateButton.Size = new System.Drawing.Size(163, 37);
			this.calculateButton.TabIndex = 21;
			this.calculateButton.Text = "Calculate";
			this.toolTip1.SetToolTip(this.calculateButton, "Calcylate the rounds you need before you get the desired level");
			this.calculateButton.Click += new System.EventHandler(this.calculateButton_Click);
			// 
			// neededXpLabel
			// 
			this.neededXpLabel.Location = new System.Drawing.Point(8, 184);
			this.neededXpLabel.Name = "neededXpLabel";
			this.neededXpLabel.Size = new System.Drawing.Size(70, 18);
			this.neededXpLabel.TabIndex = 23;
			this.neededXpLabel.Text = "Needed xp";
			// 
			// wantedLevelLabel
			// 
			this.wantedLevelLabel.Location = new System.Drawing.Point(88, 128);
			this.wantedLevelLabel.Name = "wantedLevelLabel";
			this.wantedLevelLabel.Size = new System.Drawing.Size(86, 18);
			this.wantedLevelLabel.TabIndex = 22;
			this.wantedLevelLabel.Text = "Wanted level";
			// 
			// currentXpLabel
			// 
			this.currentXpLabel.Location = new System.Drawing.Point(8, 128);
			this.currentXpLabel.Name = "currentXpLabel";
			this.currentXpLabel.Size = new System.Drawing.Size(70, 18);
			this.currentXpLabel.TabIndex = 20;
			this.currentXpLabel.Text = "Current xp";
			// 
			// neededXpTextbox
			// 
			this.neededXpTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.neededXpTextbox.Location = new System.Drawing.Point(8, 208);
			this.neededXpTextbox.Name = "neededXpTextbox";
			this.neededXpTextbox.ReadOnly = true;
			this.neededXpTextbox.Size = new System.Drawing.Size(67, 22);
			this.neededXpTextbox.TabIndex = 19;
			this.neededXpTextbox.TabStop = false;
			this.neededXpTextbox.Text = "0";
			this.neededXpTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTip1.SetToolTip(this.neededXpTextbox, "The remaining xp before you get a level");
			// 
			// currentXpTextbox
			// 
			this.currentXpTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.currentXpTextbox.Location = new System.Drawing.Point(8, 152);
			this.currentXpTextbox.Name = "currentXpTextbox";
			this.currentXpTextbox.Size = new System.Drawing.Size(67, 22);
			this.currentXpTextbox.TabIndex = 16;
			this.currentXpTextbox.Text = "1";
			this.currentXpTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTip1.SetToolTip(this.currentXpTextbox, "Your current xp in a skill");
			// 
			// treePanel
			// 
			this.treePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.linkLabel1,
																					this.helpButton,
																					this.amountTextBoxLabel,
																					this.skillTreeLabel,
																					this.removeButton,
																					this.amountTextBox,
																					this.addedItemsListBox,
																					this.addButton,
																					this.skillTreeView});
			this.treePanel.Location = new System.Drawing.Point(8, 24);
			this.treePanel.Name = "treePanel";
			this.treePanel.Size = new System.Drawing.Size(400, 352);
			this.treePanel.TabIndex = 41;
			// 
			// amountTextBoxLabel
			// 
			this.amountTextBoxLabel.Location = new System.Drawing.Point(224, 0);
			this.amountTextBoxLabel.Name = "amountTextBoxLabel";
			this.amountTextBoxLabel.Size = new System.Drawing.Size(112, 16);
			this.amountTextBoxLabel.TabIndex = 47;
			this.amountTextBoxLabel.Text = "Number of items";
			// 
			// skillTreeLabel
			// 
			this.skillTreeLabel.Location = new System.Drawing.Point(0, 0);
			this.skillTreeLabel.Name = "skillTreeLabel";
			this.skillTreeLabel.Size = new System.Drawing.Size(56, 16);
			this.skillTreeLabel.TabIndex = 46;
			this.skillTreeLabel.Text = "Skills";
			// 
			// removeButton
			// 
			this.removeButton.Location = new System.Drawing.Point(328, 48);
			this.removeButton.Name = "removeButton";
			this.removeButton.Size = new System.Drawing.Size(64, 32);
			this.removeButton.TabIndex = 45;
			this.removeButton.Text = "Remove";
			this.toolTip1.SetToolTip(this.removeButton, "Remove an item and an amount to the round");
			this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
			// 
			// amountTextBox
			// 
			this.amountTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.amountTextBox.Location = new System.Drawing.Point(224, 16);
			this.amountTextBox.Name = "amountTextBox";
			this.amountTextBox.Size = new System.Drawing.Size(168, 22);
			this.amountTextBox.TabIndex = 42;
			this.amountTextBox.Text = "1";
			this.toolTip1.SetToolTip(this.amountTextBox, "Number of items pr unit");
			// 
			// addedItemsListBox
			// 
			this.addedItemsListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.addedItemsListBox.ItemHeight = 16;
			this.addedItemsListBox.Location = new System.Drawing.Point(224, 88);
			this.addedItemsListBox.Name = "addedItemsListBox";
			this.addedItemsListBox.Size = new System.Drawing.Size(168, 226);
			this.addedItemsListBox.TabIndex = 44;
			this.toolTip1.SetToolTip(this.addedItemsListBox, "List of items giving you xp in this unit");
			// 
			// addButton
			// 
			this.addButton.Location = new System.Drawing.Point(224, 48);
			this.addButton.Name = "addButton";
			this.addButton.Size = new System.Drawing.Size(96, 32);
			this.addButton.TabIndex = 43;
			this.addButton.Text = "Add";
			this.toolTip1.SetToolTip(this.addButton, "Add an item and an amount to the round");
			this.addButton.Click += new System.EventHandler(this.addButton_Click);
			// 
			// skillTreeView
			// 
			this.skillTreeView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.skillTreeView.ImageIndex = -1;
			this.skillTreeView.Location = new System.Drawing.Point(8, 16);
			this.skillTreeView.Name = "skillTreeView";
			this.skillTreeView.SelectedImageIndex = -1;
			this.skillTreeView.Size = new System.Drawing.Size(206, 296);
			this.skillTreeView.TabIndex = 41;
			// 
			// treeBoxLabel
			// 
			this.treeBoxLabel.Location = new System.Drawing.Point(136, 8);
			this.treeBoxLabel.Name = "treeBoxLabel";
			this.treeBoxLabel.Size = new System.Drawing.Size(168, 16);
			this.treeBoxLabel.TabIndex = 42;
			this.treeBoxLabel.Text = "The things that give you xp";
			// 
			// levelAndTimeBoxLabel
			// 
			this.levelAndTimeBoxLabel.Location = new System.Drawing.Point(536, 8);
			this.levelAndTimeBoxLabel.Name = "levelAndTimeBoxLabel";
			this.levelAndTimeBoxLabel.Size = new System.Drawing.Size(96, 16);
			this.levelAndTimeBoxLabel.TabIndex = 43;
			this.levelAndTimeBoxLabel.Text = "Level and time";
			// 
			// simplePanel
			// 
			this.simplePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.simpleTimeLeftTextBox,
																					  this.simpleAverageTimeTextBox,
																					  this.simpleTimeLeftLabel,
																					  this.simpleAverageTimeLabel,
																					  this.simpleNumbersToGo,
																					  this.simpleExtraButton,
																					  this.simpleGotOneButton});
			this.simplePanel.Location = new System.Drawing.Point(8, 8);
			this.simplePanel.Name = "simplePanel";
			this.simplePanel.Size = new System.Drawing.Size(264, 128);
			this.simplePanel.TabIndex = 44;
			this.simplePanel.Visible = false;
			// 
			// simpleTimeLeftTextBox
			// 
			this.simpleTimeLeftTextBox.Enabled = false;
			this.simpleTimeLeftTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.simpleTimeLeftTextBox.Location = new System.Drawing.Point(152, 80);
			this.simpleTimeLeftTextBox.Name = "simpleTimeLeftTextBox";
			this.simpleTimeLeftTextBox.ReadOnly = true;
			this.simpleTimeLeftTextBox.Size = new System.Drawing.Size(96, 22);
			this.simpleTimeLeftTextBox.TabIndex = 35;
			this.simpleTimeLeftTextBox.Text = "";
			this.toolTip1.SetToolTip(this.simpleTimeLeftTextBox, "Time remaining before you get your level (calculated from average time)");
			// 
			// simpleAverageTimeTextBox
			// 
			this.simpleAverageTimeTextBox.Enabled = false;
			this.simpleAverageTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.simpleAverageTimeTextBox.Location = new System.Drawing.Point(152, 24);
			this.simpleAverageTimeTextBox.Name = "simpleAverageTimeTextBox";
			this.simpleAverageTimeTextBox.ReadOnly = true;
			this.simpleAverageTimeTextBox.Size = new System.Drawing.Size(96, 22);
			this.simpleAverageTimeTextBox.TabIndex = 32;
			this.simpleAverageTimeTextBox.Text = "";
			this.toolTip1.SetToolTip(this.simpleAverageTimeTextBox, "Your average time taken pr. round");
			// 
			// simpleTimeLeftLabel
			// 
			this.simpleTimeLeftLabel.Location = new System.Drawing.Point(152, 56);
			this.simpleTimeLeftLabel.Name = "simpleTimeLeftLabel";
			this.simpleTimeLeftLabel.Size = new System.Drawing.Size(104, 16);
			this.simpleTimeLeftLabel.TabIndex = 34;
			this.simpleTimeLeftLabel.Text = "Time left";
			// 
			// simpleAverageTimeLabel
			// 
			this.simpleAverageTimeLabel.Location = new System.Drawing.Point(152, 8);
			this.simpleAverageTimeLabel.Name = "simpleAverageTimeLabel";
			this.simpleAverageTimeLabel.Size = new System.Drawing.Size(96, 16);
			this.simpleAverageTimeLabel.TabIndex = 33;
			this.simpleAverageTimeLabel.Text = "Average Time";
			// 
			// simpleNumbersToGo
			// 
			this.simpleNumbersToGo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.simpleNumbersToGo.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.simpleNumbersToGo.Location = new System.Drawing.Point(40, 8);
			this.simpleNumbersToGo.Name = "simpleNumbersToGo";
			this.simpleNumbersToGo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.simpleNumbersToGo.Size = new System.Drawing.Size(67, 32);
			this.simpleNumbersToGo.TabIndex = 26;
			this.simpleNumbersToGo.Text = "1";
			this.toolTip1.SetToolTip(this.simpleNumbersToGo, "Rounds to go before you get a level");
			this.simpleNumbersToGo.TextChanged += new System.EventHandler(this.simpleNumbersToGo_TextChanged);
			// 
			// simpleExtraButton
			// 
			this.simpleExtraButton.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.simpleExtraButton.Location = new System.Drawing.Point(8, 104);
			this.simpleExtraButton.Name = "simpleExtraButton";
			this.simpleExtraButton.Size = new System.Drawing.Size(125, 21);
			this.simpleExtraButton.TabIndex = 28;
			this.simpleExtraButton.Text = "Advanced";
			this.toolTip1.SetToolTip(this.simpleExtraButton, "Show the advanced version of RS");
			this.simpleExtraButton.Click += new System.EventHandler(this.extra_Click);
			// 
			// simpleGotOneButton
			// 
			this.simpleGotOneButton.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.simpleGotOneButton.Location = new System.Drawing.Point(8, 40);
			this.simpleGotOneButton.Name = "simpleGotOneButton";
			this.simpleGotOneButton.Size = new System.Drawing.Size(125, 55);
			this.simpleGotOneButton.TabIndex = 27;
			this.simpleGotOneButton.Text = "Got one!";
			this.toolTip1.SetToolTip(this.simpleGotOneButton, "Click here when you completed an xp round");
			this.simpleGotOneButton.Click += new System.EventHandler(this.simpleGotOne_Click);
			// 
			// helpButton
			// 
			this.helpButton.Location = new System.Drawing.Point(16, 320);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(192, 24);
			this.helpButton.TabIndex = 48;
			this.helpButton.Text = "Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(240, 320);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(120, 16);
			this.linkLabel1.TabIndex = 49;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "rsmap.example";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(728, 383);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.levelAndTimeBoxLabel,
																		  this.treeBoxLabel,
																		  this.treePanel,
																		  this.extraPanel,
																		  this.simplePanel});
			this.Name = "MainForm";
			this.Text = "RS!";
			this.extraPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.opacityTrackBar)).EndInit();
			this.treePanel.ResumeLayout(false);
			this.simplePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.Run(new MainForm());
		}

		private void buildTree() {
			XpObjectsCollection allXpObjects=new XpObjectsCollection();
			// Only the top-level nodes returned by XpObjectsCollection are added here; their
			// children come with them.
			foreach(TreeNode node in allXpObjects.getTreeNodes())
				skillTreeView.Nodes.Add(node);
		}


		/// <summary>
		/// Rebuilds the list from addedItemsArrayList, so row i matches item i, plus one trailing
		/// minimum-level row. The summed xp becomes the xp-per-round value; e.g. 20 at 17.5 and 6
		/// at 80 give 350+480=830.
		/// </summary>
		private void updateAddedItemsListBox() {
			double xp=0;
			int minLevel=1;
			addedItemsListBox.Items.Clear();
			foreach(XpObject xpObj in addedItemsArrayList) {
				addedItemsListBox.Items.Add(xpObj.getAmount() + " * " + xpObj.getName() + " (" + xpObj.getXp() +") = " + (xpObj.getXp()*xpObj.getAmount()));
				xp+=xpObj.getXp()*xpObj.getAmount();
				// The shown minimum is the highest minimum level among the added items, never
				// below 1.
				if(minLevel<xpObj.getMinLevel())
					minLevel=xpObj.getMinLevel();
			}
			addedItemsListBox.Items.Add("Minmum level: " + minLevel);
			xpPrUnitTextbox.Text=xp.ToString();
		}

		private void addButton_Click(object sender, System.EventArgs e) {

			// The exact type check rejects category nodes and any subclass of XpObject, so only
			// item nodes can be added.
			if(skillTreeView.SelectedNode != null && skillTreeView.SelectedNode.GetType()==typeof(XpObject)) {
				XpObject selectedXpObj=(XpObject) skillTreeView.SelectedNode;

				// A fresh node is built so the one in the tree stays where it is while its copy
				// carries its own amount.
				XpObject newXpObj=new XpObject(selectedXpObj.getName(),selectedXpObj.getMinLevel(),selectedXpObj.getXp(), selectedXpObj.getMembers());
				newXpObj.setAmount(int.Parse(amountTextBox.Text));
				addedItemsArrayList.Add(newXpObj);
				
				addedItemsListBox.Items.Add(newXpObj.Text + " * " + newXpObj.getName() + "  (" + newXpObj.getXp() +") = " + (newXpObj.getXp()* int.Parse(amountTextBox.Text)));
				updateAddedItemsListBox();
				// Recomputes the rounds to go from the new xp-per-round value.
				updateForm(true);
			}
		}

		private void removeButton_Click(object sender, System.EventArgs e) {

			// The upper bound keeps the trailing minimum-level row, which has no matching item,
			// from being removed.
			if(addedItemsListBox.SelectedIndex>=0 && skillTreeView.SelectedNode != null  && addedItemsListBox.SelectedIndex < addedItemsArrayList.Count) {
				addedItemsArrayList.RemoveAt(addedItemsListBox.SelectedIndex);
				addedItemsListBox.Items.RemoveAt(addedItemsListBox.SelectedIndex);
				// Only the list and xp-per-round value change; the counter keeps its value until
				// Calculate is pressed.
				updateAddedItemsListBox();
			}
		}		

		private void gotOne_Click(object sender, System.EventArgs e) {
			// Runs before the counter drops, so time left is worked out from the count that still
			// includes this round.
			updateTimer();
			try {
				int n=int.Parse(numbersToGo.Text);
				// At zero the counter stays put and no xp is added, though the round's time is
				// still recorded.
				if (n>0) {
					n--;
					// Setting the text fires numbersToGo_TextChanged, which copies it to the
					// simple counter and restamps time.
					numbersToGo.Text=n.ToString();
					updateForm(false);
				}
				simpleNumbersToGo.Text=numbersToGo.Text;
			}
			catch (FormatException) {}
		}

		/// <summary>
		/// Mirror of gotOne_Click for the simple panel's own counter.
		/// </summary>
		private void simpleGotOne_Click(object sender, System.EventArgs e) {
			updateTimer();
			try {
				int n=int.Parse(simpleNumbersToGo.Text);
				if (n>0) {
					n--;
					simpleNumbersToGo.Text=n.ToString();
					updateForm(false);
				}
				numbersToGo.Text=simpleNumbersToGo.Text;
			}
				catch (FormatException) {}
		}

		/// <summary>
		/// Both the "Simple" and "Advanced" buttons use this handler.
		/// </summary>
		private void extra_Click(object sender, System.EventArgs e) {
			reSize();
		}

		private void calculateButton_Click(object sender, System.EventArgs e) {
			// Recounts rounds, then clears the timing so earlier durations do not skew the average
			// for the new target.
			updateForm(true);
			resetTimeForm();		
		}

		private void opacityTrackBar_Scroll(object sender, System.EventArgs e) {
			// The bar runs 10 to 100, so opacity spans 0.1 to 1.0; e.g. 55 gives 0.55.
			this.Opacity=((double)opacityTrackBar.Value/100);
		}

		private void numbersToGo_TextChanged(object sender, System.EventArgs e) {
			// Pasted text can bypass MaxLength, so it is cut to MaxLength (9) here, the limit the
			// simple counter uses too. Nine digits hold the rounds to level 99 even at 0.1 xp a
			// round, and always parse as an int.
			if(numbersToGo.Text.Length>numbersToGo.MaxLength) {
				numbersToGo.Text=numbersToGo.Text.Substring(0,numbersToGo.MaxLength);
				numbersToGo.SelectAll();
			}
			simpleNumbersToGo.Text=numbersToGo.Text;
			time=DateTime.Now.Ticks;
		}

		private void simpleNumbersToGo_TextChanged(object sender, System.EventArgs e) {
			// Uses the advanced box's MaxLength so both counters share one limit.
			if (simpleNumbersToGo.Text.Length>numbersToGo.MaxLength) {
				simpleNumbersToGo.Text=simpleNumbersToGo.Text.Substring(0,numbersToGo.MaxLength);
				simpleNumbersToGo.SelectAll();
			}
			// The two TextChanged handlers feed each other; the echo ends once both boxes hold the
			// same text.
			numbersToGo.Text=simpleNumbersToGo.Text;
			time=DateTime.Now.Ticks;
		}


		private void reSize() {
			// The simple panel's visibility decides which way to switch.
			if(!simplePanel.Visible) {
				this.TopMost=true;
				extraPanel.Visible=false;
				treePanel.Visible=false;
				treeBoxLabel.Visible=false;
				levelAndTimeBoxLabel.Visible=false;
				simplePanel.Visible=true;
				// The window fits the panel with equal margins plus 20; with the designer values
				// that is 264+16+20=300 by 128+16+20=164.
				this.Width=(simplePanel.Width+simplePanel.Left*2)+20;
				this.Height=(simplePanel.Height+simplePanel.Top*2)+20;
			}
			else {
				this.TopMost=false;
				extraPanel.Visible=true;
				treePanel.Visible=true;
				treeBoxLabel.Visible=true;
				levelAndTimeBoxLabel.Visible=true;
				simplePanel.Visible=false;
				// Going back restores a fixed size for the advanced layout.
				this.Height=400+16;
				this.Width=747+16;
			}
		}

		private void updateTimer() {
			if (time==0)
				// starting up
				time=DateTime.Now.Ticks;
			else {
				// DateTime ticks are 100-nanosecond units, so durations stay in ticks until
				// Util.timeFormat shows them.
				long usedTime=DateTime.Now.Ticks-time;
				timerArrayList.Add(usedTime);
				individualTimeListbox.Items.Add((individualTimeListbox.Items.Count+1) + "    " + Util.timeFormat(usedTime)); 

				long totalTime=0;
				foreach(long tmpTime in timerArrayList) totalTime+=tmpTime;

				// Average of all recorded rounds; e.g. 60 s and 90 s give 75 s.
				simpleAverageTimeTextBox.Text=averageTimeTextBox.Text=Util.timeFormat(totalTime/timerArrayList.Count);
				
				try {
					// The time left is the average round time multiplied by the rounds still to
					// go after this one: updateTimer runs before the click handler lowers the
					// counter (which stops at zero), so one round is taken off here.
					totalTime=(totalTime/timerArrayList.Count)*Math.Max(int.Parse(numbersToGo.Text)-1,0);
					simpleTimeLeftTextBox.Text=timeLeftTextBox.Text=Util.timeFormat(totalTime);
				}
				catch (FormatException) {}
			}

			// Restamps so the next round is measured from this click.
			time=DateTime.Now.Ticks;
		}

		/// <summary>
		/// With true it sets the counter from the xp still needed; with false it adds one round's
		/// xp. If any of the three boxes fails to parse, nothing is written.
		/// </summary>
		private void updateForm(bool updateNumbersToGo) {
			try {
				double xp=double.Parse(currentXpTextbox.Text);
				double xpPrUnit=double.Parse(xpPrUnitTextbox.Text);
				int neededXp=Util.getNeededXp(int.Parse(wantedLevelTextbox.Text)-1);
				double neededXpRemaining=neededXp-xp;
				
				if (updateNumbersToGo)
					simpleNumbersToGo.Text=numbersToGo.Text=Math.Ceiling(neededXpRemaining/xpPrUnit).ToString();
				else {
					// The whole per-round xp is added, fractions included, so the current xp
					// keeps up with the true total.
					xp+=xpPrUnit;
					currentXpTextbox.Text=xp.ToString();
					neededXpRemaining=neededXp-xp;
				}
				neededXpTextbox.Text=neededXpRemaining.ToString();
			}
			catch (FormatException) {}
		}


		/// <summary>
		/// Clears the list of durations and the time boxes, and stamps the clock so the first click
		/// afterwards measures a full round.
		/// </summary>
		private void resetTimeForm() {
			timerArrayList=new ArrayList();
			time=DateTime.Now.Ticks;
			individualTimeListbox.Items.Clear();
			simpleAverageTimeTextBox.Text=averageTimeTextBox.Text="";
			simpleTimeLeftTextBox.Text=timeLeftTextBox.Text="";
		}

		private void helpButton_Click(object sender, System.EventArgs e) {
			string text="An xp unit is anything you define, it can be one rune ore, a bag full of logs or 3 bow strings.\n\n";
			text+="Example: If you mine 20 coal, 6 mithril and 2 iron, you first select coal in the tree view under mining, type 20 in the \"Number of times\" field and click add. Do the same for the rest for the items.\n";
			text+="The amount of xp all this gives is added to the \"Xp pr unit\" field.\n";
			text+="You can then enter your xp in the skill (mining in this case) into the \"Current xp\" field and the level you want in the \"Wanted level\" field and press \"Calculate\".\n";
			text+="Each time you get the entered items you press \"Got one!\" and the program updates the values.\n\n";
			text+="You can also enter a custom amount of xp in the \"Xp pr unit\" field if you like, or even just a number in the counter.\n\n";
			text+="The simple view shows only the essential values and is \"Always on top\".\n\n";
			text+="NOTICE! If you mix xp from different skills the program adds it all together in the \"Xp pr unit\" field. (I will probably find a solution in a later version).\n";
			text+="If you find some of the missing numbers (they are now entered as -1), bugs or have any suggestions you can get my mail address on my page.";
			// Shows the usage text in a message box titled "Help".
			MessageBox.Show(text, "Help");
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			System.Diagnostics.Process.Start("www.rsmap.example/rsmap");
		}
	}
}
