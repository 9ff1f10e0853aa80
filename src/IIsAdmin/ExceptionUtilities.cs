using System;
using System.Windows.Forms;

namespace IIsAdmin
{
	/// <summary>
	/// Helpers for displaying errors and validating input
	/// </summary>
	public class ExceptionUtilities
	{
		public static void DisplayException(Exception ex)
		{
			// Shows the full exception text, stack trace included, in a modal error box.
			MessageBox.Show("An error occurred, in most cases performing an IIsReset will correct any issues.  " +
				"Below are the details of the exception:\n\n" + ex.ToString(), "Exception Encountered", MessageBoxButtons.OK, 
				MessageBoxIcon.Error);
		}
		/// <summary>
		/// Displays a warning to the user
		/// </summary>
		/// <param name="message">Message to display</param>
		public static void DisplayValidation(string message)
		{
			MessageBox.Show(message, "Invalid Input", MessageBoxButtons.OK, 
				MessageBoxIcon.Warning);
		}
		/// <summary>
		/// Checks to see if the specified expression is a number
		/// </summary>
		/// <param name="expression">Expression to test</param>
		/// <returns>Indicator whether expression is a valid number</returns>
		public static bool IsNumeric(string expression)
		{
			// decimal indicator
			bool bolHasDecimal = false;

			// Accepts digits with at most one '.', so "8.0" and "." pass; an empty string also
			// returns true because the loop never runs.
			for(int i = 0; i < expression.Length; i++)
			{
				// A sign or a space fails on the first pass, so "-1" and " 80" are rejected.
				if(expression[i] == '.') // if current character is a decimal
				{
					// fail immediately if we've already encountered a decimal once
					if(bolHasDecimal == true)
						return false;
					
					bolHasDecimal = true; // decimal encountered
				}
				else if(!Char.IsNumber(expression[i])) // we have a non number character
					return false;
			}

			return true;
		}
	}
}
