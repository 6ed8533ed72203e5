/*
 * A pickable whose pick handler is empty, so picking it adds nothing here.
 */
using UnityEngine;
namespace NORDEREN
{
	public class Coin : PickableObject 
	{
		public int PointsToAdd = 10;
		protected override void ObjectPicked()
		{
		}
	}
}
