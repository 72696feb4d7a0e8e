/*
 * These tests drive the GTK windows in-process. GtkSetUp initialises GTK before any fixture runs,
 * and each test opens a fresh MainWindow, types dimensions, clicks its buttons and picks out the
 * matrixinput window that appeared by comparing the toplevel lists before and after. Cells, grid
 * and status are read through the private fields "entries", "t" and "status" by reflection, so
 * renaming those fields breaks every helper. TearDown destroys the windows so the next test's
 * comparison starts clean.
 */
using System;
using System.Linq;
using System.Reflection;
using Gtk;
using NUnit.Framework;

namespace guimatrix.Tests
{
	[SetUpFixture]
	public class GtkSetUp
	{
		/// <summary>
		/// As a SetUpFixture setup, this runs once before the fixtures in the namespace, and GTK
		/// has to be initialised before any widget is built.
		/// </summary>
		[SetUp]
		public void Init ()
		{
			Application.Init ();
		}
	}

	/// <summary>
	/// Drives the dimensions window and the matrix windows it opens, as MainClass.Main joins them.
	/// Widgets are found by name in each window's tree, cells and status through matrixinput's fields.
	/// </summary>
	[TestFixture]
	public class WindowTests
	{
		MainWindow main;

		[SetUp]
		public void Open_main ()
		{
			main = new MainWindow ();
			main.Show ();
		}

		[TearDown]
		public void Close_all ()
		{
			// Only these two window types are destroyed; any other toplevel is left open.
			foreach (Window w in Window.ListToplevels ())
				if (w is MainWindow || w is matrixinput)
					w.Destroy ();
		}

		/// <summary>
		/// Depth-first search in child order that returns the first widget of type T with that
		/// name, or null if none matches.
		/// </summary>
		static T Find<T> (Widget w, string name) where T : Widget
		{
			if (w is T && w.Name == name)
				return (T)w;
			Container c = w as Container;
			if (c != null) {
				foreach (Widget child in c.Children) {
					T found = Find<T> (child, name);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		static matrixinput[] matrix_windows ()
		{
			return Window.ListToplevels ().OfType<matrixinput> ().ToArray ();
		}

		matrixinput open (string rows, string cols)
		{
			matrixinput[] before = matrix_windows ();
			Find<Entry> (main, "entry1").Text = rows;
			Find<Entry> (main, "entry2").Text = cols;
			Find<Button> (main, "button1").Click ();
			// SingleOrDefault gives null when the click opened no window, and it throws if more
			// than one window appeared.
			return matrix_windows ().Except (before).SingleOrDefault ();
		}

		static T field<T> (matrixinput win, string name)
		{
			// A wrong field name makes GetField return null, so the call fails with
			// NullReferenceException rather than an assertion.
			return (T)typeof (matrixinput).GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (win);
		}

		/// <summary>Fills the cells row by row.</summary>
		static void fill (matrixinput win, params string[] cells)
		{
			Entry[,] entries = field<Entry[,]> (win, "entries");
			for (int k = 0; k < cells.Length; k++)
				entries [k % entries.GetLength (0), k / entries.GetLength (0)].Text = cells [k];
		}

		/// <summary>The cells as "a b / c d", row by row.</summary>
		static string cells (matrixinput win)
		{
			Entry[,] entries = field<Entry[,]> (win, "entries");
			string[] rows = new string[entries.GetLength (1)];
			for (int j = 0; j < rows.Length; j++) {
				string[] row = new string[entries.GetLength (0)];
				for (int i = 0; i < row.Length; i++)
					row [i] = entries [i, j].Text;
				rows [j] = string.Join (" ", row);
			}
			return string.Join (" / ", rows);
		}

		static string status (matrixinput win)
		{
			return field<Label> (win, "status").Text;
		}

		static void press (matrixinput win, string button)
		{
			Find<Button> (win, button).Click ();
		}

		[Test]
		public void Ok_or_enter_opens_a_matrix_window_of_that_size ()
		{
			Assert.AreEqual (6, field<Table> (open ("2", "3"), "t").Children.Length);
			// Pressing Enter in the columns entry is expected to open a second window, just as the
			// OK click did.
			Find<Entry> (main, "entry2").Activate ();
			Assert.AreEqual (2, matrix_windows ().Length);
			Assert.IsTrue (main.Visible);
		}

		[Test]
		public void Bad_dimensions_show_the_error_dialog_and_open_nothing ()
		{
			// The three inputs are non-numeric, zero and too large, and each must leave no new
			// window open.
			foreach (string rows in new string[] { "abc", "0", "40000" }) {
				string text = null;
				// The callback answers any MessageDialog and records its text, but it can fire
				// only while a main loop runs, such as the one a modal dialog runs.
				GLib.Timeout.Add (50, delegate {
					foreach (MessageDialog dialog in Window.ListToplevels ().OfType<MessageDialog> ()) {
						text = dialog.Text;
						dialog.Respond (ResponseType.Ok);
					}
					return false;
				});
				Assert.IsNull (open (rows, "2"));
				Assert.AreEqual ("Invalid dimensions", text, rows);
			}
		}

		[Test]
		public void Quit_ends_the_main_loop ()
		{
			bool stuck = false;
			GLib.Timeout.Add (10, delegate {
				Find<Button> (main, "button2").Click ();
				return false;
			});
			// If Quit fails to stop the loop, this guard stops it after five seconds, so the test
			// fails instead of hanging.
			uint guard = GLib.Timeout.Add (5000, delegate {
				stuck = true;
				Application.Quit ();
				return false;
			});
			Application.Run ();
			Assert.IsFalse (stuck);
			// Removing the guard keeps it from firing during a later test's main loop.
			GLib.Source.Remove (guard);
		}

		[Test]
		public void Reduce_button_and_enter_in_a_cell_reduce_the_matrix ()
		{
			matrixinput win = open ("2", "3");
			fill (win, "2", "4", "6", "3", "5", "7");
			press (win, "button2");
			Assert.AreEqual ("1 0 -1 / 0 1 2", cells (win));
			Assert.AreEqual ("Reduced", status (win));
			fill (win, "2", "4", "6", "3", "5", "7");
			field<Entry[,]> (win, "entries") [1, 1].Activate ();
			Assert.AreEqual ("1 0 -1 / 0 1 2", cells (win));
		}

		[Test]
		public void Step_applies_and_names_one_row_operation_a_press ()
		{
			matrixinput win = open ("2", "3");
			fill (win, "2", "4", "6", "3", "5", "7");
			press (win, "button3");
			Assert.AreEqual ("1 2 3 / 3 5 7", cells (win));
			Assert.AreEqual ("row 1 divided by 2", status (win));
			press (win, "button3");
			Assert.AreEqual ("1 2 3 / 0 -1 -2", cells (win));
			// The doubled spaces have to match the status text exactly.
			Assert.AreEqual ("row 2 -  3 *  row 1", status (win));
			press (win, "button3");
			// Starting from 1 2 3 / 0 -1 -2, two presses should finish the reduction and the fifth
			// press should only report it.
			press (win, "button3");
			press (win, "button3");
			Assert.AreEqual ("1 0 -1 / 0 1 2", cells (win));
			Assert.AreEqual ("(matrix reduced)", status (win));
		}

		[Test]
		public void A_cell_that_does_not_parse_is_reported_and_nothing_changes ()
		{
			matrixinput win = open ("1", "2");
			foreach (string bad in new string[] { "", "abc", "1-2" }) {
				fill (win, "2", bad);
				press (win, "button2");
				Assert.AreEqual ("Invalid cell", status (win), bad);
				// A failed parse leaves every cell as typed, including the valid first one.
				Assert.AreEqual ("2 " + bad, cells (win));
			}
		}

		[Test]
		public void Close_destroys_only_the_matrix_window ()
		{
			press (open ("1", "1"), "button4");
			Assert.IsEmpty (matrix_windows ());
			Assert.IsTrue (main.Visible);
		}

		[Test]
		public void Cells_take_integers_fractions_decimals_and_one_leading_minus ()
		{
			matrixinput win = open ("1", "5");
			fill (win, "1/2", "-3/4", "1.5", "-0.2", "3");
			press (win, "button2");
			// The row is divided by its leading 1/2, so 1/2 becomes 1, -3/4 becomes -3/2, 1.5
			// becomes 3, -0.2 becomes -2/5 and 3 becomes 6.
			Assert.AreEqual ("1 -3/2 3 -2/5 6", cells (win));
		}

		[Test]
		public void The_grid_has_rows_by_columns_cells ()
		{
			Table t = field<Table> (open ("3", "2"), "t");
			Assert.AreEqual (3, t.NRows);
			Assert.AreEqual (2, t.NColumns);
		}

		[Test]
		public void Decimal_approx_converts_the_cells_that_parse ()
		{
			matrixinput win = open ("1", "3");
			fill (win, "1/2", "-1.25", "x");
			press (win, "button5");
			Assert.AreEqual ("0.5 -1.25 x", cells (win));
			Assert.AreEqual ("Converted to decimal approx", status (win));
		}
	}
}
