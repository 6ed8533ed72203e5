/*
 * Describes one animal as a config record, with its size and offset arrays and its preCondition
 * list, plus a runtime level that the config does not set.
 */
using UnityEngine;

namespace NORDEREN{
	public class AnimalData : BasicData {
		/// <summary>
		/// Has no ConfigData attribute, unlike the other fields.
		/// </summary>
		public int level;
		[ConfigData]
		public int speciesID;
		[ConfigData]
		public int mapID;
		[ConfigData]
		public string display;
		[ConfigData]
		public int weight;
		[ConfigData]
		public int distance;
		[ConfigData]
		public float[] animalSize;	
		[ConfigData]
		public float[] charactorSize;	
		[ConfigData]
		public float[] uiSize;	
		[ConfigData]
		public float[] uiOffSet;	
		[ConfigData]
		public int[] preCondition;

		/// <summary>
		/// Builds a new instance field by field. Level is not copied, so a clone starts at 0. The
		/// arrays are assigned by reference, so the clone and the source share them.
		/// </summary>
		public override BasicData Clone(){
			return new AnimalData () {
				id = id,
				name = name,
				speciesID = speciesID,
				mapID = mapID,
				display = display,
				weight = weight,
				distance = distance,
				animalSize = animalSize,
				charactorSize = charactorSize,
				uiSize = uiSize,
				uiOffSet = uiOffSet,
				preCondition = preCondition,
			};
		}
	}
}
