/*
 * Collects matrix dimensions and opens an editor window for them. Main initializes GTK, shows a
 * MainWindow and runs the event loop until Application.Quit is called. MainWindow's Build lays out
 * a 5×4 table with Rows and Columns entries, spacer widgets and an OK/Quit button column. It wires
 * OK and Enter in either entry to ok_button, and Quit and window close to quitting. ok_button
 * validates both numbers and, when they pass, creates a matrixinput window that shows itself.
 */
using System;
using Gtk;
using guimatrix;

public class MainWindow: Gtk.Window
{
	private Gtk.Table table1;
	private Gtk.Entry entry1;
	private Gtk.Entry entry2;
	private Gtk.Fixed fixed10;
	private Gtk.Fixed fixed11;
	private Gtk.Fixed fixed12;
	private Gtk.Fixed fixed13;
	private Gtk.Fixed fixed14;
	private Gtk.Fixed fixed15;
	private Gtk.Fixed fixed16;
	private Gtk.Fixed fixed2;
	private Gtk.Fixed fixed3;
	private Gtk.Fixed fixed4;
	private Gtk.Fixed fixed5;
	private Gtk.Fixed fixed6;
	private Gtk.Fixed fixed7;
	private Gtk.Fixed fixed8;
	private Gtk.Fixed fixed9;
	private Gtk.Label label2;
	private Gtk.Label label3;
	private Gtk.VBox vbox2;
	private Gtk.Button button1;
	private Gtk.Button button2;

	/// <summary>
	/// Build must run first because it creates entry1 and button1. Build's last HasDefault
	/// assignment goes to button2, so GrabDefault here makes OK the default button again, and the
	/// rows entry starts with focus.
	/// </summary>
	public MainWindow () : base (Gtk.WindowType.Toplevel)
	{
		Build ();
		entry1.GrabFocus();
		button1.GrabDefault();
	}

	/// <summary>
	/// Quitting here ends Application.Run in Main. Setting RetVal to true marks the delete event as
	/// handled, so GTK's default handler does not destroy the window itself.
	/// </summary>
	protected void OnDeleteEvent (object sender, DeleteEventArgs a)
	{
		Application.Quit ();
		a.RetVal = true;
	}

	protected void quit_button (object sender, EventArgs e)
	{
		Application.Quit ();
	}

	/// <summary>
	/// Shared by the OK button and by Enter in either entry. Convert.ToInt16 throws for empty,
	/// non-numeric or out-of-range text (outside -32768..32767), and values below 1 are turned into
	/// a FormatException, so the one catch covers every rejected case: "0", "abc" and "70000" all
	/// show the same dialog, while "3" and "4" open a 3-row, 4-column editor.
	/// </summary>
	protected void ok_button (object sender, EventArgs e)
	{
		int rows, cols;
		try {
			rows = System.Convert.ToInt16(entry1.Text);
			cols = System.Convert.ToInt16(entry2.Text);
			if(rows < 1 || cols < 1) {
				throw new FormatException();
			}
		} catch {
			// Run blocks until the modal dialog is answered, Destroy then releases it, and the
			// return keeps the editor from opening.
			Gtk.MessageDialog err = new Gtk.MessageDialog(this, Gtk.DialogFlags.Modal, Gtk.MessageType.Error, Gtk.ButtonsType.Ok, "Invalid dimensions");
			err.Run();
			err.Destroy();
			return;
		}
		// The window is not stored; its constructor shows it, so every accepted click opens a
		// further independent editor while this window stays open.
		new matrixinput((uint)rows, (uint)cols);
	}

	/// <summary>
	/// Lays out a non-homogeneous 5-row, 4-column table whose attach values are half-open cell
	/// ranges, so TopAttach 1, BottomAttach 2, LeftAttach 2, RightAttach 3 means row 1, column 2.
	/// The labels sit in column 1 and the entries in column 2 of rows 1 and 2, with the button box
	/// in row 3, column 2. The empty Fixed widgets fill the surrounding cells as spacers, and any
	/// attach value left unset stays at row or column 0.
	/// </summary>
	protected virtual void Build ()
	{
		Stetic.Gui.Initialize (this);
		this.Name = "MainWindow";
		this.Title = Mono.Unix.Catalog.GetString ("Dimensions choice");
		this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
		table1 = new Gtk.Table (5, 4, false);
		table1.Name = "table1";
		table1.RowSpacing = 6;
		table1.ColumnSpacing = 6;

		entry1 = new Gtk.Entry ();
		entry1.CanFocus = true;
		entry1.Name = "entry1";
		entry1.IsEditable = true;
		entry1.InvisibleChar = '●';
		table1.Add (entry1);
		Gtk.Table.TableChild w1 = (Gtk.Table.TableChild)table1 [entry1];
		w1.TopAttach = 1;
		w1.BottomAttach = 2;
		w1.LeftAttach = 2;
		w1.RightAttach = 3;
		w1.XOptions = Gtk.AttachOptions.Fill;
		w1.YOptions = Gtk.AttachOptions.Fill;

		entry2 = new Gtk.Entry ();
		entry2.CanFocus = true;
		entry2.Name = "entry2";
		entry2.IsEditable = true;
		entry2.InvisibleChar = '●';
		table1.Add (entry2);
		Gtk.Table.TableChild w2 = (Gtk.Table.TableChild)table1 [entry2];
		w2.TopAttach = 2;
		w2.BottomAttach = 3;
		w2.LeftAttach = 2;
		w2.RightAttach = 3;
		w2.XOptions = Gtk.AttachOptions.Fill;
		w2.YOptions = Gtk.AttachOptions.Fill;

		fixed10 = new Gtk.Fixed ();
		fixed10.Name = "fixed10";
		fixed10.HasWindow = false;
		table1.Add (fixed10);
		Gtk.Table.TableChild w3 = (Gtk.Table.TableChild)table1 [fixed10];
		w3.TopAttach = 4;
		w3.BottomAttach = 5;
		w3.LeftAttach = 2;
		w3.RightAttach = 3;
		w3.XOptions = Gtk.AttachOptions.Fill;
		w3.YOptions = Gtk.AttachOptions.Fill;

		fixed11 = new Gtk.Fixed ();
		fixed11.Name = "fixed11";
		fixed11.HasWindow = false;
		table1.Add (fixed11);
		Gtk.Table.TableChild w4 = (Gtk.Table.TableChild)table1 [fixed11];
		w4.TopAttach = 3;
		w4.BottomAttach = 4;
		w4.LeftAttach = 1;
		w4.RightAttach = 2;
		w4.XOptions = Gtk.AttachOptions.Fill;
		w4.YOptions = Gtk.AttachOptions.Fill;

		fixed12 = new Gtk.Fixed ();
		fixed12.Name = "fixed12";
		fixed12.HasWindow = false;
		table1.Add (fixed12);
		Gtk.Table.TableChild w5 = (Gtk.Table.TableChild)table1 [fixed12];
		w5.TopAttach = 3;
		w5.BottomAttach = 4;
		w5.XOptions = Gtk.AttachOptions.Fill;
		w5.YOptions = Gtk.AttachOptions.Fill;

		fixed13 = new Gtk.Fixed ();
		fixed13.Name = "fixed13";
		fixed13.HasWindow = false;
		table1.Add (fixed13);
		Gtk.Table.TableChild w6 = (Gtk.Table.TableChild)table1 [fixed13];
		w6.TopAttach = 2;
		w6.BottomAttach = 3;
		w6.XOptions = Gtk.AttachOptions.Fill;
		w6.YOptions = Gtk.AttachOptions.Fill;

		fixed14 = new Gtk.Fixed ();
		fixed14.Name = "fixed14";
		fixed14.HasWindow = false;
		table1.Add (fixed14);
		Gtk.Table.TableChild w7 = (Gtk.Table.TableChild)table1 [fixed14];
		w7.TopAttach = 1;
		w7.BottomAttach = 2;
		w7.XOptions = Gtk.AttachOptions.Fill;
		w7.YOptions = Gtk.AttachOptions.Fill;

		fixed15 = new Gtk.Fixed ();
		fixed15.Name = "fixed15";
		fixed15.HasWindow = false;
		table1.Add (fixed15);
		Gtk.Table.TableChild w8 = (Gtk.Table.TableChild)table1 [fixed15];
		w8.TopAttach = 4;
		w8.BottomAttach = 5;
		w8.XOptions = Gtk.AttachOptions.Fill;
		w8.YOptions = Gtk.AttachOptions.Fill;

		fixed16 = new Gtk.Fixed ();
		fixed16.Name = "fixed16";
		fixed16.HasWindow = false;
		table1.Add (fixed16);
		Gtk.Table.TableChild w9 = (Gtk.Table.TableChild)table1 [fixed16];
		w9.TopAttach = 4;
		w9.BottomAttach = 5;
		w9.LeftAttach = 1;
		w9.RightAttach = 2;
		w9.XOptions = Gtk.AttachOptions.Fill;

		fixed2 = new Gtk.Fixed ();
		fixed2.Name = "fixed2";
		fixed2.HasWindow = false;
		table1.Add (fixed2);

		fixed3 = new Gtk.Fixed ();
		fixed3.Name = "fixed3";
		fixed3.HasWindow = false;
		table1.Add (fixed3);
		Gtk.Table.TableChild w10 = (Gtk.Table.TableChild)table1 [fixed3];
		w10.LeftAttach = 1;
		w10.RightAttach = 2;
		w10.XOptions = Gtk.AttachOptions.Fill;
		w10.YOptions = Gtk.AttachOptions.Fill;

		fixed4 = new Gtk.Fixed ();
		fixed4.Name = "fixed4";
		fixed4.HasWindow = false;
		table1.Add (fixed4);
		Gtk.Table.TableChild w11 = (Gtk.Table.TableChild)table1 [fixed4];
		w11.LeftAttach = 2;
		w11.RightAttach = 3;
		w11.XOptions = Gtk.AttachOptions.Fill;
		w11.YOptions = Gtk.AttachOptions.Fill;

		fixed5 = new Gtk.Fixed ();
		fixed5.Name = "fixed5";
		fixed5.HasWindow = false;
		table1.Add (fixed5);
		Gtk.Table.TableChild w12 = (Gtk.Table.TableChild)table1 [fixed5];
		// The widgets in column 3 set only YOptions, so XOptions keeps GTK's default of Expand and
		// Fill, and this column absorbs any spare window width.
		w12.LeftAttach = 3;
		w12.RightAttach = 4;
		w12.YOptions = Gtk.AttachOptions.Fill;

		fixed6 = new Gtk.Fixed ();
		fixed6.Name = "fixed6";
		fixed6.HasWindow = false;
		table1.Add (fixed6);
		Gtk.Table.TableChild w13 = (Gtk.Table.TableChild)table1 [fixed6];
		w13.TopAttach = 1;
		w13.BottomAttach = 2;
		w13.LeftAttach = 3;
		w13.RightAttach = 4;
		w13.YOptions = Gtk.AttachOptions.Fill;

		fixed7 = new Gtk.Fixed ();
		fixed7.Name = "fixed7";
		fixed7.HasWindow = false;
		table1.Add (fixed7);
		Gtk.Table.TableChild w14 = (Gtk.Table.TableChild)table1 [fixed7];
		w14.TopAttach = 2;
		w14.BottomAttach = 3;
		w14.LeftAttach = 3;
		w14.RightAttach = 4;
		w14.YOptions = Gtk.AttachOptions.Fill;

		fixed8 = new Gtk.Fixed ();
		fixed8.Name = "fixed8";
		fixed8.HasWindow = false;
		table1.Add (fixed8);
		Gtk.Table.TableChild w15 = (Gtk.Table.TableChild)table1 [fixed8];
		w15.TopAttach = 3;
		w15.BottomAttach = 4;
		w15.LeftAttach = 3;
		w15.RightAttach = 4;
		w15.YOptions = Gtk.AttachOptions.Fill;

		fixed9 = new Gtk.Fixed ();
		fixed9.Name = "fixed9";
		fixed9.HasWindow = false;
		table1.Add (fixed9);
		Gtk.Table.TableChild w16 = (Gtk.Table.TableChild)table1 [fixed9];
		w16.TopAttach = 4;
		w16.BottomAttach = 5;
		w16.LeftAttach = 3;
		w16.RightAttach = 4;
		w16.YOptions = Gtk.AttachOptions.Fill;

		label2 = new Gtk.Label ();
		label2.Name = "label2";
		label2.LabelProp = Mono.Unix.Catalog.GetString ("Rows:");
		table1.Add (label2);
		Gtk.Table.TableChild w17 = (Gtk.Table.TableChild)table1 [label2];
		w17.TopAttach = 1;
		w17.BottomAttach = 2;
		w17.LeftAttach = 1;
		w17.RightAttach = 2;
		w17.XOptions = Gtk.AttachOptions.Fill;
		w17.YOptions = Gtk.AttachOptions.Fill;

		label3 = new Gtk.Label ();
		label3.Name = "label3";
		label3.LabelProp = Mono.Unix.Catalog.GetString ("Columns:");
		table1.Add (label3);
		Gtk.Table.TableChild w18 = (Gtk.Table.TableChild)table1 [label3];
		w18.TopAttach = 2;
		w18.BottomAttach = 3;
		w18.LeftAttach = 1;
		w18.RightAttach = 2;
		w18.XOptions = Gtk.AttachOptions.Fill;
		w18.YOptions = Gtk.AttachOptions.Fill;

		vbox2 = new Gtk.VBox ();
		vbox2.Name = "vbox2";
		vbox2.Spacing = 6;

		button1 = new Gtk.Button ();
		button1.CanDefault = true;
		button1.CanFocus = true;
		button1.Name = "button1";
		// With UseStock set, the label "gtk-ok" is a stock id that GTK replaces with the stock
		// text and icon; "gtk-quit" below works the same way.
		button1.UseStock = true;
		button1.UseUnderline = true;
		button1.Label = "gtk-ok";
		vbox2.Add (button1);
		Gtk.Box.BoxChild w19 = (Gtk.Box.BoxChild)vbox2 [button1];
		w19.Position = 0;
		w19.Expand = false;
		w19.Fill = false;

		button2 = new Gtk.Button ();
		button2.CanDefault = true;
		button2.CanFocus = true;
		button2.Name = "button2";
		button2.UseStock = true;
		button2.UseUnderline = true;
		button2.Label = "gtk-quit";
		vbox2.Add (button2);
		Gtk.Box.BoxChild w20 = (Gtk.Box.BoxChild)vbox2 [button2];
		w20.Position = 1;
		w20.Expand = false;
		w20.Fill = false;

		table1.Add (vbox2);
		Gtk.Table.TableChild w21 = (Gtk.Table.TableChild)table1 [vbox2];
		w21.TopAttach = 3;
		w21.BottomAttach = 4;
		w21.LeftAttach = 2;
		w21.RightAttach = 3;
		w21.XOptions = Gtk.AttachOptions.Fill;
		w21.YOptions = Gtk.AttachOptions.Fill;

		// ShowAll on the table makes every child visible before the window itself is shown at its
		// default size of 400×300.
		this.Add (table1);
		if (this.Child != null) {
			this.Child.ShowAll ();
		}
		this.DefaultWidth = 400;
		this.DefaultHeight = 300;
		button1.HasDefault = true;
		button2.HasDefault = true;
		this.Show ();
		// Handlers are attached only after all widgets exist. Activated fires when Enter is
		// pressed in an entry, so typing a number and pressing Enter behaves like clicking OK.
		this.DeleteEvent += new Gtk.DeleteEventHandler (this.OnDeleteEvent);
		button1.Clicked += new System.EventHandler (this.ok_button);
		button2.Clicked += new System.EventHandler (this.quit_button);
		entry2.Activated += new System.EventHandler (this.ok_button);
		entry1.Activated += new System.EventHandler (this.ok_button);
	}
}

namespace guimatrix {

	class MainClass
	{
		public static void Main(string[] args)
		{
			// Init must precede the creation of any widget, and Run blocks until Application.Quit
			// is called from either quit path in MainWindow.
			Application.Init ();
			MainWindow win = new MainWindow ();
			win.Show ();
			Application.Run ();
		}
	}
}
