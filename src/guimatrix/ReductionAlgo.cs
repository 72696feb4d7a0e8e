using System;

namespace guimatrix
{
	public class ReductionAlgo
	{
		public struct output
		{
			public long [,,] matrix;
			public string step;
		}
		/// <summary>
		/// Cell [r, c, 0] is the numerator and [r, c, 1] the denominator; the result has the same
		/// layout. With step set, at most one row operation is applied and described in the
		/// returned text.
		/// </summary>
		public static output reduce_matrix (long [,,] matrix, uint rows, uint cols, bool step)
		{
			// Flat copies indexed row * cols + col.
			long [] his_a = new long [rows * cols];
			long [] his_b = new long [rows * cols];
			long [,,] out_matrix = new long [rows, cols, 2];
			output return_struct = new output ();
			string out_step = "";
			int step_number = 0;
			long steps_done = 0;
			for (long row = 0; row++ < rows;) {
				for (long col = 0; col++ < cols;) {
					out_matrix [row - 1, col - 1, 0] = matrix [row - 1, col - 1, 0];
					out_matrix [row - 1, col - 1, 1] = matrix [row - 1, col - 1, 1];
					his_a [step_number] = matrix [row - 1, col - 1, 0];
					his_b [step_number++] = matrix [row - 1, col - 1, 1];
				}
			}
			for (long col = 0, row; col < cols; col++) {
				for (row = 0; row < rows; row++) {
					long is_ok = 0, temp, temp2, temp3, temp4, temp5, temp6, temp7, temp8, temp9, temp0, temp1, temp_s, temp_q, temp_a, temp_ix = row * cols + col;
					if (row == col) {
						// A diagonal cell already equal to one is left alone; a zero diagonal cell
						// is not divided either.
						if (!(his_b [temp_ix] == 0) & his_a [temp_ix] == his_b [temp_ix]) {
						} else if (!(his_a [temp_ix] == 0) & his_b [temp_ix] != 0) {
							if (step) {
								out_step = "row " + Convert.ToString (row + 1) + " divided by " + Convert.ToString (his_a [temp_ix]);
								if (his_b [temp_ix] != 1) {
									out_step += " / " + Convert.ToString (his_b [temp_ix]);
								}
							}
							// Dividing a row by a / b multiplies each numerator by b and each
							// denominator by a, with both values read before the loop changes the
							// pivot cell.
							for (temp = his_a [temp_ix], temp2 = his_b [temp_ix], temp3 = 0; temp3 < cols; temp3++) {
								his_a [row * cols + temp3] *= temp2;
								his_b [row * cols + temp3] *= temp;
							}
							is_ok = 1;
						}
					}
					if (row != col && his_a [temp_ix] != 0) {
						// The pivot row is the first other row with a nonzero entry in this column
						// and zeros in every earlier column.
						for (temp = 0, temp2 = -1; temp < rows; temp++) {
							if (!((temp == row)) & (his_a [temp * cols + col] != 0) &
								(his_b [temp * cols + col] != 0)) {
								for (temp3 = 0, temp4 = 0; temp3 < col; temp3++) {
									if (his_a [temp * cols + temp3] == 0 & his_b [temp * cols + temp3] != 0)
										temp4++;
								}
								if (temp4 == col & temp2 == -1)
									temp2 = temp;
							}
						}
						if (temp2 >= 0) {
							// Factor = cell / pivot as temp3 / temp4; for 3/4 over 1/2 that gives
							// 6 / 4.
							temp3 = his_a [temp_ix] * his_b [temp2 * cols + col];
							temp4 = his_b [temp_ix] * his_a [temp2 * cols + col];
							// Keeps the factor's denominator positive where the product is not
							// zero.
							if (temp3 > 0 & temp4 < 0 | temp3 < 0 & temp4 < 0) {
								temp3 *= -1;
								temp4 *= -1;
							}
							if ((temp3 * temp4 != 0) & temp3 % temp4 == 0) {
								temp3 /= temp4;
								temp4 = 1;
							}
							if (step) {
								out_step = "row " + Convert.ToString (row + 1);
								if (temp3 > 0) {
									out_step += " - ";
								}
								if (temp3 < 0) {
									out_step += " + ";
								}
								if (Math.Sqrt (temp3 * temp3) != temp4) {
									out_step += " " + Convert.ToString (Math.Sqrt (temp3 * temp3));
									if (temp4 != 1) {
										out_step += " / " + Convert.ToString (temp4);
									}
									out_step += " * ";
								}
								out_step += " row " + Convert.ToString (temp2 + 1);
							}
							temp5 = 0;
							while (temp5 < cols) {
								temp6 = his_a [row * cols + temp5];
								temp7 = his_b [row * cols + temp5];
								temp8 = temp3;
								temp9 = temp4;
								temp0 = his_a [temp2 * cols + temp5];
								temp1 = his_b [temp2 * cols + temp5];
								// Row minus factor times pivot row as one fraction: a/b -
								// (f/g)(c/d) = (a g d - b f c) / (b g d), which can overflow long
								// for large entries.
								temp_s = temp6 * temp9 * temp1 - temp7 * temp8 * temp0;
								temp_q = temp7 * temp9 * temp1;
								his_a [row * cols + temp5] = temp_s;
								his_b [row * cols + temp5] = temp_q;
								temp5++;
							}
							is_ok = 1;
						}
					}
					if (is_ok != 0) {
						steps_done++;
						// After every applied operation, all cells are reduced by common divisors
						// and their sign is moved to the numerator.
						for (long temp_row = 0, temp_col; temp_row < rows; temp_row++) {
							for (temp_col = 0; temp_col < cols; temp_col++) {
								temp_a = his_a [temp_row * cols + temp_col];
								temp8 = his_b [temp_row * cols + temp_col];
								// Euclid's algorithm leaves the greatest common divisor in temp_r.
								var temp_r = temp_a;
								for (temp4 = temp8; temp4 != 0; temp_r = temp9) {
									temp9 = temp4;
									temp4 = temp_r % temp4;
								}
								if (temp_r != 0) {
									temp_a /= temp_r;
									temp8 /= temp_r;
								}
								if ((temp_a != 0 && temp8 != 0) && temp_a % temp8 == 0) {
									temp_a /= temp8;
									temp8 = 1;
								}
								if ((temp_a < 0 & temp8 < 0) | (temp_a > 0 & temp8 < 0)) {
									temp_a *= -1;
									temp8 *= -1;
								}
								his_a [temp_row * cols + temp_col] = temp_a;
								his_b [temp_row * cols + temp_col] = temp8;
								out_matrix [temp_row, temp_col, 0] = temp_a;
								out_matrix [temp_row, temp_col, 1] = temp8;
							}
						}
						if (step) {
							break;
						}
					}
				}
				if (step && steps_done != 0)
					break;
			}
			// No operation applied means the matrix already counts as reduced.
			if (steps_done == 0)
				out_step = "(matrix reduced)";
			return_struct.matrix = out_matrix;
			return_struct.step = out_step;
			return return_struct;
		}
	}
}
