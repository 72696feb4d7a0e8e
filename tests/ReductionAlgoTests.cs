using System;
using System.Linq;
using NUnit.Framework;

namespace guimatrix.Tests
{
	/// <summary>
	/// Calls ReductionAlgo.reduce_matrix as the matrix window does: [row, col, 0] the numerator and
	/// [row, col, 1] the denominator of each parsed cell.
	/// </summary>
	[TestFixture]
	public class ReductionAlgoTests
	{
		[Test]
		public void Every_cell_ends_in_lowest_terms ()
		{
			// 2 1 -1 / 1/2 3 0.5
			long[,,] matrix = { { { 2, 1 }, { 1, 1 }, { -1, 1 } }, { { 1, 2 }, { 3, 1 }, { 5, 10 } } };
			long[,,] reduced = ReductionAlgo.reduce_matrix (matrix, 2, 3, false).matrix;
			CollectionAssert.AreEqual (new long[,,] { { { 1, 1 }, { 0, 1 }, { -7, 11 } }, { { 0, 1 }, { 1, 1 }, { 3, 11 } } }, reduced);
		}

		[Test]
		public void A_matrix_of_more_than_500000_cells_reduces ()
		{
			long[,,] matrix = new long[1, 600000, 2];
			for (int col = 0; col < 600000; col++) {
				matrix [0, col, 0] = 2;
				matrix [0, col, 1] = 1;
			}
			long[,,] reduced = ReductionAlgo.reduce_matrix (matrix, 1, 600000, false).matrix;
			Assert.IsTrue (Enumerable.Range (0, 600000).All (col => reduced [0, col, 0] == 1 && reduced [0, col, 1] == 1));
		}
	}
}
