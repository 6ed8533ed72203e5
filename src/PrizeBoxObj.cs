/*
 * Holds a prize box's open flag and the time left.
 */
namespace NORDEREN
{
	public class PrizeBoxObj : BasicData
	{
		public bool isOpen;
		public int leftTime;

	}
}
