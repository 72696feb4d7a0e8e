/*
 * Reduces a matrix of fractions toward reduced row echelon form, each cell holding its numerator
 * at index 0 and its denominator at index 1 of the third dimension. It works on flat copies column
 * by column: the diagonal cell is scaled to one, and other nonzero cells in that column are
 * eliminated using a pivot row. After each operation every cell is put in lowest terms with a
 * positive denominator and copied to the output. With step set, the call stops after the first
 * operation and describes it; a call that changes nothing reports "(matrix reduced)".
 */
using System;

namespace guimatrix
{
	public class ReductionAlgo
	{
		/// <summary>
		/// Result pair: the matrix after reduction and text describing the last operation, left
		/// empty when none was described.
		/// </summary>
		public struct output
		{
			public long [,,] matrix;
			public string step;
		}
		public static output reduce_matrix (long [,,] matrix, uint rows, uint cols, bool step)
		{
			// Flat copies indexed row * cols + col.
			long [] numerators = new long [rows * cols];
			long [] denominators = new long [rows * cols];
			long [,,] out_matrix = new long [rows, cols, 2];
			output return_struct = new output ();
			string out_step = "";
			int index = 0;
			long steps_done = 0;
			for (long row = 0; row < rows; row++) {
				for (long col = 0; col < cols; col++) {
					out_matrix [row, col, 0] = matrix [row, col, 0];
					out_matrix [row, col, 1] = matrix [row, col, 1];
					numerators [index] = matrix [row, col, 0];
					denominators [index++] = matrix [row, col, 1];
				}
			}
			for (long col = 0, row; col < cols; col++) {
				for (row = 0; row < rows; row++) {
					long applied = 0, cell = row * cols + col;
					if (row == col) {
						// A cell with a nonzero denominator and equal numerator already equals one
						// and is left alone; a zero value cannot be divided by and is skipped.
						if (!(denominators [cell] == 0) & numerators [cell] == denominators [cell]) {
						} else if (!(numerators [cell] == 0) & denominators [cell] != 0) {
							if (step) {
								out_step = "row " + Convert.ToString (row + 1) + " divided by " + Convert.ToString (numerators [cell]);
								if (denominators [cell] != 1) {
									out_step += " / " + Convert.ToString (denominators [cell]);
								}
							}
							// Dividing by pivot num/den multiplies each numerator by den and each
							// denominator by num, so a pivot of 2/3 becomes 6/6, later reduced to
							// 1/1.
							for (long pivot_num = numerators [cell], pivot_den = denominators [cell], k = 0; k < cols; k++) {
								numerators [row * cols + k] *= pivot_den;
								denominators [row * cols + k] *= pivot_num;
							}
							applied = 1;
						}
					}
					if (row != col && numerators [cell] != 0) {
						long pivot_row = -1;
						// The pivot row is the first other row whose entry in this column is
						// nonzero and whose entries to its left are all zero.
						for (long other = 0; other < rows; other++) {
							if (!(other == row) & (numerators [other * cols + col] != 0) &
								(denominators [other * cols + col] != 0)) {
								long zeros = 0;
								for (long k = 0; k < col; k++) {
									if (numerators [other * cols + k] == 0 & denominators [other * cols + k] != 0)
										zeros++;
								}
								if (zeros == col & pivot_row == -1)
									pivot_row = other;
							}
						}
						if (pivot_row >= 0) {
							// Factor = cell / pivot; for 3/4 over 1/2 that gives
							// 6 / 4.
							long factor_num = numerators [cell] * denominators [pivot_row * cols + col];
							long factor_den = denominators [cell] * numerators [pivot_row * cols + col];
							// Moves a negative sign off the denominator so the sign tests for the
							// step text see it on the numerator.
							if (factor_num > 0 & factor_den < 0 | factor_num < 0 & factor_den < 0) {
								factor_num *= -1;
								factor_den *= -1;
							}
							if ((factor_num * factor_den != 0) & factor_num % factor_den == 0) {
								factor_num /= factor_den;
								factor_den = 1;
							}
							if (step) {
								out_step = "row " + Convert.ToString (row + 1);
								if (factor_num > 0) {
									out_step += " - ";
								}
								if (factor_num < 0) {
									out_step += " + ";
								}
								// Math.Sqrt of the square gives the factor's magnitude; when it
								// equals the denominator the factor is one and no coefficient is
								// written.
								if (Math.Sqrt (factor_num * factor_num) != factor_den) {
									out_step += " " + Convert.ToString (Math.Sqrt (factor_num * factor_num));
									if (factor_den != 1) {
										out_step += " / " + Convert.ToString (factor_den);
									}
									out_step += " * ";
								}
								out_step += " row " + Convert.ToString (pivot_row + 1);
							}
							for (long k = 0; k < cols; k++) {
								long a = numerators [row * cols + k];
								long b = denominators [row * cols + k];
								long c = numerators [pivot_row * cols + k];
								long d = denominators [pivot_row * cols + k];
								// Row minus factor times pivot row: a/b - (fn/fd)(c/d) over the
								// common denominator b*fd*d; 1/2 minus 3/2 times 1/3 gives 0/12.
								numerators [row * cols + k] = a * factor_den * d - b * factor_num * c;
								denominators [row * cols + k] = b * factor_den * d;
							}
							applied = 1;
						}
					}
					if (applied != 0) {
						steps_done++;
						// Normalizes the whole matrix, not just the changed row, and mirrors it
						// into out_matrix.
						for (long temp_row = 0, temp_col; temp_row < rows; temp_row++) {
							for (temp_col = 0; temp_col < cols; temp_col++) {
								long num = numerators [temp_row * cols + temp_col];
								long den = denominators [temp_row * cols + temp_col];
								// Euclid's algorithm leaves the greatest common divisor in gcd.
								long gcd = num;
								// For 6/4: 6%4=2, then 4%2=0, leaving gcd 2 and giving 3/2. A zero
								// numerator leaves gcd equal to the denominator, so 0/12 becomes
								// 0/1.
								for (long rest = den, prev; rest != 0; gcd = prev) {
									prev = rest;
									rest = gcd % rest;
								}
								if (gcd != 0) {
									num /= gcd;
									den /= gcd;
								}
								if ((num != 0 && den != 0) && num % den == 0) {
									num /= den;
									den = 1;
								}
								if ((num < 0 & den < 0) | (num > 0 & den < 0)) {
									num *= -1;
									den *= -1;
								}
								numerators [temp_row * cols + temp_col] = num;
								denominators [temp_row * cols + temp_col] = den;
								out_matrix [temp_row, temp_col, 0] = num;
								out_matrix [temp_row, temp_col, 1] = den;
							}
						}
						// In step mode this break and the one after the row loop end the call
						// after a single operation.
						if (step) {
							break;
						}
					}
				}
				if (step && steps_done != 0)
					break;
			}
			if (steps_done == 0)
				out_step = "(matrix reduced)";
			return_struct.matrix = out_matrix;
			return_struct.step = out_step;
			return return_struct;
		}
	}
}
