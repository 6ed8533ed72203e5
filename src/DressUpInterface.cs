using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// The dress of a character's skeleton: which atlas (config atlasData id) each slot shows.
	/// An atlas id of 0 leaves the slot on the hero's default atlas (Discrete.HERO_DEFAULT_ATLAS).
	/// </summary>
	public class DressUpInterface : MonoBehaviour
	{
		public int headAtlas;
		public int clothAtlas;
		public int trouserAtlas;
		public int boardAtlas;

		public void ChangeHead(int atlasId)
		{
			headAtlas = atlasId;
		}

		public void ChangeCloth(int atlasId)
		{
			clothAtlas = atlasId;
		}

		public void ChangeTrouser(int atlasId)
		{
			trouserAtlas = atlasId;
		}

		public void ChangeBoard(int atlasId)
		{
			boardAtlas = atlasId;
		}
	}
}
