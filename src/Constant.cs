/*
 * Names the integers zero, one and two as compile-time constants.
 */
namespace NORDEREN
{
	public class Constant
	{
		public const int ZERO = 0;
		public const int ONE = 1;
		public const int TWO = 2;
	}
}
