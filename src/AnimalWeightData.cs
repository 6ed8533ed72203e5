/*
 * A configuration row type that adds no fields to BasicData.
 */
using UnityEngine;

namespace NORDEREN{
	public class AnimalWeightData : BasicData {
	}
}
