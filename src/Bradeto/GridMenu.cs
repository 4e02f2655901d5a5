/*
 * Turns three menu handlers into table switches on the grid handler passed to the constructor,
 * which all three share.
 */
using System;
using System.Windows.Forms;

namespace Bradeto;

internal class GridMenu
{
	private ToolStrip ToolStrip1;

	private ToolStripDropDownButton ToolStripDropDownButton1;

	private ToolStripMenuItem ProfileTableToolStripMenuItem;

	private ToolStripMenuItem MaterialTableToolStripMenuItem;

	private ToolStripMenuItem CombinationTableToolStripMenuItem;

	private GridCtlHandler GridHandler;

	public GridMenu(GridCtlHandler Hndl)
	{
		GridHandler = Hndl;
	}

	private void OnMenu1(object sender, EventArgs e)
	{
		// Each handler ignores its sender and event data and only sets the mode: OnMenu1 selects
		// profiles, OnMenu2 materials and OnMenu3 combinations.
		GridHandler.SetMode(TableEnum.ProfileTable);
		GC.KeepAlive(this);
	}

	private void OnMenu2(object sender, EventArgs e)
	{
		GridHandler.SetMode(TableEnum.MaterialTable);
		GC.KeepAlive(this);
	}

	private void OnMenu3(object sender, EventArgs e)
	{
		GridHandler.SetMode(TableEnum.CombinationTable);
		GC.KeepAlive(this);
	}
}
