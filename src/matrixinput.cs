/*
 * Edits a rows×cols grid of entries holding integers, fractions or decimals, and rewrites the
 * entries in place. The constructor runs Build, which creates the layout and wires the four
 * buttons, and then fills vbox4 with the entry grid and fixed4 with a status label. Reduce, Step
 * and Enter in any cell go through reduce_or_step, which uses parse_entry to turn every cell into
 * a numerator/denominator pair, passes the pairs to ReductionAlgo.reduce_matrix, and writes the
 * result back as text. The entries array is indexed [column,row], while the numeric arrays are
 * indexed [row,column,part].
 */
using System;
using Gtk;
using guimatrix;

public class matrixinput : Gtk.Window
{
	private Gtk.Entry[,] entries;
	private Gtk.Table t;
	private Gtk.Label status;
	private uint rows;
	private uint cols;
	private VBox vbox1;
	private VBox vbox3;
	private Fixed fixed10;
	private VBox vbox4;
	private Fixed fixed2;
	private Fixed fixed3;
	private HBox hbox1;
	private Fixed fixed4;
	private Button button2;
	private HBox hbox2;
	private Button button3;
	private Button button5;
	private Button button4;

	/// <summary>
	/// Build must run first because it creates vbox4, fixed4 and button2, which are used below.
	/// Attach takes left, right, top and bottom, so entries[i,j] sits in column i, row j; with r=2
	/// and c=3, the bottom-right cell is entries[2,1].
	/// </summary>
	public matrixinput (uint r, uint c) : base (WindowType.Toplevel)
	{
		rows = r;
		cols = c;
		Build ();
		t = new Table(r, c, true);
		entries = new Gtk.Entry[c,r];
		for(uint i=0; i<c; i++) {
			for(uint j=0; j<r; j++) {
				Gtk.Entry entry = new Gtk.Entry("");
				entries[i,j] = entry;
				t.Attach(entry,i,i+1,j,j+1);
				entry.Activated += reduce;
				entry.Show();
			}
		}
		vbox4.Add(t);
		status = new Gtk.Label("Ready");
		fixed4.Add(status);
		ShowAll ();
		button2.GrabDefault();
		entries[0,0].GrabFocus();
	}
	
	protected void reduce (object sender, EventArgs e) 
	{
		reduce_or_step(false);
	}
	
	protected void step(object sender, EventArgs e)
	{
		reduce_or_step(true);
	}
	
	protected void cancel(object sender, EventArgs e)
	{
		this.Destroy();
	}
	
	/// <summary>
	/// When parse_entry returns null, indexing buf throws, so cells that fail to parse are left as
	/// typed. Dividing as doubles turns "-3/4" into "-0.75", and a zero denominator produces
	/// infinity or NaN text instead of an exception.
	/// </summary>
	protected void decimal_approx(object sender, EventArgs e)
	{
		long[] buf;
		for(uint i = 0; i < rows; i++) {
			for(uint j = 0; j < cols; j++) {
				try {
					buf = parse_entry(entries[j,i].Text);
					entries[j,i].Text = System.Convert.ToString((double)buf[0] / (double)buf[1]);
				} catch {
				}
			}
		}
		status.Text = "Converted to decimal approx";
	}

	private void reduce_or_step(bool step)
	{
		// Part 0 holds each cell's numerator and part 1 its denominator.
		long[,,] matrix = new long[rows,cols,2];
		
		for(uint i=0; i< rows; i++) {
			for(uint j=0; j< cols; j++) {
				try {
					long[] buf;
					buf = parse_entry(entries[j,i].Text);
					matrix[i,j,0] = buf[0];
					matrix[i,j,1] = buf[1];
				} catch {
					// Parsing stops at the first invalid cell and selects its text, so
					// reduce_matrix is never called with a partly filled matrix.
					status.Text = "Invalid cell";
					entries[j,i].SelectRegion(0,entries[j,i].Text.Length);
					return;
				}
			}
		}
		ReductionAlgo.output output = ReductionAlgo.reduce_matrix(matrix, rows, cols, step);
		long[,,] results = output.matrix;
			
		for(uint i=0; i< rows; i++) {
			for(uint j=0; j< cols; j++) {
				entries[j,i].Text = System.Convert.ToString(results[i,j,0]);
				// The denominator is shown only when it is not 1 and the numerator is not 0, so
				// 6/1 shows "6", 0/5 shows "0" and -1/2 shows "-1/2".
				if(results[i,j,1] != 1 && results[i,j,0] != 0) {
					entries[j,i].Text += "/" + System.Convert.ToString(results[i,j,1]);
				}
			}
		}
		if(step) {
			status.Text = output.step;
		} else {
			status.Text = "Reduced";
		}
	}
	
	/// <summary>
	/// Returns {numerator, denominator}, or null. A minus sign is allowed only once and only at the
	/// start, so "3-4" and "--3" give null; the sign goes on the numerator. A fraction's
	/// denominator is taken as typed, zero included. A decimal is scaled before the sign is
	/// applied: "-2.25" becomes 2*100+25 = 225 and then {-225, 100}, where applying the sign to the
	/// whole part first would give -175. Empty parts such as "-" or ".5" make ToInt64 throw, which
	/// gives null.
	/// </summary>
	private long[] parse_entry(string buf)
	{
		long[] ret = new long[2];
		string[] bufs= new string[2];
		int sign = 1;
		if(buf.Split('-').Length == 2) {
			sign = -1;
			if(!(buf.Split('-')[0].Length == 0)) {
				return null;
			}
			buf = buf.Split('-')[1];
		}
		if(buf.Split('/').Length == 2) {
			bufs = buf.Split('/');
			try {
				ret[0] = System.Convert.ToInt64(bufs[0])*sign;
				ret[1] = System.Convert.ToInt64(bufs[1]);
				return ret;
			} catch {
				return null;
			}
		} else if(buf.Split('.').Length == 2) {
			bufs = buf.Split('.');
			try {
				ret[1] = (long)System.Math.Pow(10, bufs[1].Length);
				ret[0] = (System.Convert.ToInt64(bufs[0])*ret[1])+System.Convert.ToInt64(bufs[1]);
				ret[0] *= sign;
				return ret;
			} catch {
				return null;
			}
		} else {
			try {
				ret[0] = System.Convert.ToInt64(buf)*sign;
				ret[1] = 1;
				return ret;
			} catch {
				return null;
			}
		}
	}

	/// <summary>
	/// Stacks vbox3 (spacer, the vbox4 grid slot, spacer) above a spacer and hbox1. hbox1 holds the
	/// fixed4 status slot, Reduce, and hbox2 with Step, Decimal approx. and Close; handlers are
	/// attached last.
	/// </summary>
	protected virtual void Build ()
	{
		Stetic.Gui.Initialize (this);
		this.Name = "matrixinput";
		this.Title = Mono.Unix.Catalog.GetString ("Matrix Input");
		this.WindowPosition = Gtk.WindowPosition.CenterOnParent;

		vbox1 = new Gtk.VBox ();
		vbox1.Name = "vbox1";
		vbox1.Spacing = 2;

		vbox3 = new Gtk.VBox ();
		vbox3.Name = "vbox3";
		vbox3.Spacing = 6;

		fixed10 = new Gtk.Fixed ();
		fixed10.Name = "fixed10";
		fixed10.HasWindow = false;
		vbox3.Add (fixed10);
		Gtk.Box.BoxChild w1 = (Gtk.Box.BoxChild)vbox3 [fixed10];
		w1.Position = 0;
		w1.Fill = false;

		vbox4 = new Gtk.VBox ();
		vbox4.Name = "vbox4";
		vbox4.Spacing = 6;
		vbox3.Add (vbox4);
		Gtk.Box.BoxChild w2 = (Gtk.Box.BoxChild)vbox3 [vbox4];
		w2.Position = 1;

		fixed2 = new Gtk.Fixed ();
		fixed2.Name = "fixed2";
		fixed2.HasWindow = false;
		vbox3.Add (fixed2);
		Gtk.Box.BoxChild w3 = (Gtk.Box.BoxChild)vbox3 [fixed2];
		w3.Position = 2;
		w3.Fill = false;

		vbox1.Add (vbox3);
		Gtk.Box.BoxChild w4 = (Gtk.Box.BoxChild)vbox1 [vbox3];
		w4.Position = 0;

		fixed3 = new Gtk.Fixed ();
		fixed3.Name = "fixed3";
		fixed3.HasWindow = false;
		vbox1.Add (fixed3);
		Gtk.Box.BoxChild w5 = (Gtk.Box.BoxChild)vbox1 [fixed3];
		w5.Position = 1;
		w5.Expand = false;
		w5.Fill = false;

		hbox1 = new Gtk.HBox ();
		hbox1.Name = "hbox1";
		hbox1.Spacing = 6;

		fixed4 = new Gtk.Fixed ();
		fixed4.Name = "fixed4";
		fixed4.HasWindow = false;
		hbox1.Add (fixed4);
		Gtk.Box.BoxChild w6 = (Gtk.Box.BoxChild)hbox1 [fixed4];
		w6.Position = 0;

		button2 = new Gtk.Button ();
		button2.CanDefault = true;
		button2.CanFocus = true;
		button2.Name = "button2";
		button2.UseUnderline = true;
		button2.Label = Mono.Unix.Catalog.GetString ("_Reduce");
		hbox1.Add (button2);
		Gtk.Box.BoxChild w7 = (Gtk.Box.BoxChild)hbox1 [button2];
		w7.Position = 1;
		w7.Expand = false;
		w7.Fill = false;

		hbox2 = new Gtk.HBox ();
		hbox2.Name = "hbox2";
		hbox2.Spacing = 6;

		button3 = new Gtk.Button ();
		button3.CanFocus = true;
		button3.Name = "button3";
		button3.UseUnderline = true;
		button3.Label = Mono.Unix.Catalog.GetString ("_Step");
		hbox2.Add (button3);
		Gtk.Box.BoxChild w8 = (Gtk.Box.BoxChild)hbox2 [button3];
		w8.Position = 0;
		w8.Expand = false;
		w8.Fill = false;

		button5 = new Gtk.Button ();
		button5.CanFocus = true;
		button5.Name = "button5";
		button5.UseUnderline = true;
		button5.Label = Mono.Unix.Catalog.GetString ("_Decimal approx.");
		hbox2.Add (button5);
		Gtk.Box.BoxChild w9 = (Gtk.Box.BoxChild)hbox2 [button5];
		w9.Position = 1;
		w9.Expand = false;
		w9.Fill = false;

		button4 = new Gtk.Button ();
		button4.CanFocus = true;
		button4.Name = "button4";
		button4.UseStock = true;
		button4.UseUnderline = true;
		button4.Label = "gtk-close";
		hbox2.Add (button4);
		Gtk.Box.BoxChild w10 = (Gtk.Box.BoxChild)hbox2 [button4];
		w10.Position = 2;
		w10.Expand = false;
		w10.Fill = false;

		hbox1.Add (hbox2);
		Gtk.Box.BoxChild w11 = (Gtk.Box.BoxChild)hbox1 [hbox2];
		w11.Position = 2;
		w11.Expand = false;
		w11.Fill = false;

		vbox1.Add (hbox1);
		Gtk.Box.BoxChild w12 = (Gtk.Box.BoxChild)vbox1 [hbox1];
		w12.Position = 2;
		w12.Expand = false;
		w12.Fill = false;

		this.Add (vbox1);
		if (this.Child != null) {
			this.Child.ShowAll ();
		}
		this.DefaultWidth = 534;
		this.DefaultHeight = 308;
		button2.HasDefault = true;
		this.Show ();
		button2.Clicked += new System.EventHandler (this.reduce);
		button3.Clicked += new System.EventHandler (this.step);
		button5.Clicked += new System.EventHandler (this.decimal_approx);
		// Close destroys only this window; the dimensions window and the application keep running.
		button4.Clicked += new System.EventHandler (this.cancel);
	}
}
