/*
 * Holds one owned species' level, which starts at 1.
 */
namespace NORDEREN
{
	public class SpeciesObj :BasicData
	{
		public int level = 1;
	}
}
